// Stand-in for the application server's framework (Welririx.Core.Data): common IDs resolved
// through each module's plain metadata file, and parameterised SQL run on PostgreSQL.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text;
using Welririx.Core;

namespace Welririx.Core.Data
{
	public enum ComparisonOperator { Equals, EqualsTo, Like, Contains, StartsWith }
	public enum OrderByDirection { Ascending, Descending }

	public class IDOperativeByCommonID
	{
		public IDOperativeByCommonID(string module, string commonId) { Module = module; CommonID = commonId; }

		public IDOperativeByCommonID(string module, string commonId, OrderByDirection direction) : this(module, commonId)
		{
			Direction = direction;
		}

		public IDOperativeByCommonID(string module, string commonId, ComparisonOperator op, object value) : this(module, commonId)
		{
			Operator = op;
			Value = value;
		}

		public string Module { get; private set; }
		public string CommonID { get; private set; }
		public OrderByDirection Direction { get; private set; }
		public ComparisonOperator Operator { get; private set; }
		public object Value { get; private set; }
	}

	public class DBOperativeCollection : List<IDOperativeByCommonID> { }

	public class DBParameterCollection : Dictionary<string, object> { }

	/// <summary>Entity and joined references a query starts from.</summary>
	public class CDBSchema
	{
		internal string Module, Entity;
		internal List<string[]> Joins = new List<string[]>();
	}

	/// <summary>"Module.metadata": "Entity = table keycolumn", "Entity.Field = column [-> Module:Entity]".</summary>
	internal static class CommonIds
	{
		// Each entry, by module and common ID in any case: { the common ID as written, its definition }.
		static readonly Dictionary<string, string[]> s_Map = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
		static readonly HashSet<string> s_Loaded = new HashSet<string>();

		/// <summary>The common ID as the metadata writes it.</summary>
		internal static string Name(string module, string id)
		{
			string[] entry = Entry(module, id);
			return entry != null ? entry[0] : id;
		}

		internal static string Get(string module, string id)
		{
			string[] entry = Entry(module, id);
			return entry != null ? entry[1] : null;
		}

		static string[] Entry(string module, string id)
		{
			lock (s_Map)
			{
				if (s_Loaded.Add(module))
				{
					string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, module + ".metadata");
					foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
					{
						int eq = line.IndexOf('=');
						if (eq > 0 && !line.StartsWith("#"))
							s_Map[module + ":" + line.Substring(0, eq).Trim()] = new[] { line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim() };
					}
				}
				string[] entry;
				return s_Map.TryGetValue(module + ":" + id, out entry) ? entry : null;
			}
		}
	}

	/// <summary>Builds one SELECT over an entity and the references its common IDs walk through.</summary>
	internal class SqlQuery
	{
		readonly StringBuilder m_From = new StringBuilder();
		readonly Dictionary<string, string> m_Aliases = new Dictionary<string, string>();
		readonly DBParameterCollection m_Params = new DBParameterCollection();
		string m_RootEntity;

		internal Result SetRoot(string module, string entity)
		{
			string table = CommonIds.Get(module, entity);
			if (table == null)
				return new Result(this, 1, ResultSeverity.Error, "Unknown common ID " + module + ":" + entity);
			m_RootEntity = entity;
			m_Aliases[module + ":" + entity] = "t0";
			m_From.Append(table.Split(' ')[0]).Append(" t0");
			return Result.Success;
		}

		// Resolves "Entity.Ref.Field" to alias.column, joining each reference on the way.
		internal string Column(string module, string commonId, bool joinLast = false)
		{
			string[] parts = commonId.Split('.');
			string path = module + ":" + parts[0];
			if (!m_Aliases.ContainsKey(path) || parts.Length < 2)
				return null;
			string entModule = module, entity = parts[0], column = null;
			for (int i = 1; i < parts.Length; i++)
			{
				string def = CommonIds.Get(entModule, entity + "." + parts[i]);
				if (def == null)
					return null;
				string[] d = def.Split(new[] { "->" }, StringSplitOptions.None);
				column = m_Aliases[path] + "." + d[0].Trim();
				if (i == parts.Length - 1 && !joinLast)
					break;
				if (d.Length < 2)
					return null;
				string[] target = d[1].Trim().Split(':');
				string next = path + "." + parts[i];
				if (!m_Aliases.ContainsKey(next))
				{
					string alias = "t" + m_Aliases.Count;
					string[] table = CommonIds.Get(target[0], target[1]).Split(' ');
					m_From.AppendFormat(" left join {0} {1} on {1}.{2} = {3}", table[0], alias, table[1], column);
					m_Aliases[next] = alias;
				}
				path = next;
				entModule = target[0];
				entity = target[1];
			}
			return column;
		}

		internal Result Join(string module, string commonId)
		{
			string root = commonId.Split('.')[0];
			if (m_RootEntity == null)
				return SetRoot(module, root);
			if (commonId.IndexOf('.') < 0)
				return Result.Success;
			return Column(module, commonId, true) != null ? Result.Success : new Result(this, 1, ResultSeverity.Error, "Unknown common ID " + commonId);
		}

		internal Result Select(IEnumerable<IDOperativeByCommonID> select, IEnumerable<IDOperativeByCommonID> where,
			IEnumerable<IDOperativeByCommonID> order, DbConnection connection, out DataTable table)
		{
			table = null;
			List<string> columns = new List<string>();
			foreach (IDOperativeByCommonID op in select ?? new IDOperativeByCommonID[0])
			{
				if (op.CommonID.IndexOf('.') < 0)
					continue;
				string col = Column(op.Module, op.CommonID);
				if (col == null)
					return new Result(this, 1, ResultSeverity.Error, "Unknown common ID " + op.CommonID);
				string name = CommonIds.Name(op.Module, op.CommonID);
				columns.Add(col + " as \"" + name.Substring(name.IndexOf('.') + 1) + "\"");
			}
			if (columns.Count == 0)
				columns.Add("t0.*");
			List<string> filters = new List<string>();
			foreach (IDOperativeByCommonID op in where ?? new IDOperativeByCommonID[0])
			{
				string col = Column(op.Module, op.CommonID);
				if (col == null)
					return new Result(this, 1, ResultSeverity.Error, "Unknown common ID " + op.CommonID);
				string name = "@p" + m_Params.Count;
				object value = op.Value;
				switch (op.Operator)
				{
					case ComparisonOperator.StartsWith: filters.Add(col + "::text like " + name); value = value + "%"; break;
					case ComparisonOperator.Contains: filters.Add(col + "::text like " + name); value = "%" + value + "%"; break;
					case ComparisonOperator.Like: filters.Add(col + "::text similar to " + name); break;
					default: filters.Add(col + " = " + name); break;
				}
				m_Params[name] = value;
			}
			List<string> orders = new List<string>();
			foreach (IDOperativeByCommonID op in order ?? new IDOperativeByCommonID[0])
				orders.Add(Column(op.Module, op.CommonID) + (op.Direction == OrderByDirection.Descending ? " desc" : " asc"));
			string sql = "select " + string.Join(", ", columns) + " from " + m_From
				+ (filters.Count > 0 ? " where " + string.Join(" and ", filters) : "")
				+ (orders.Count > 0 ? " order by " + string.Join(", ", orders) : "");
			return DataServices.Run(connection, null, sql, m_Params, out table);
		}
	}

	public class SchemaLoader
	{
		public SchemaLoader(DataProvider provider) { }

		public Result GenerateSchemaByCommonID(string module, string entity, ref CDBSchema schema)
		{
			schema = new CDBSchema { Module = module, Entity = entity };
			return CommonIds.Get(module, entity) != null ? Result.Success
				: new Result(this, 1, ResultSeverity.Error, "Unknown common ID " + entity);
		}

		public Result AddToSchemaByCommonID(string module, string commonId, ref CDBSchema schema)
		{
			schema.Joins.Add(new[] { module, commonId });
			return CommonIds.Get(module, commonId) != null ? Result.Success
				: new Result(this, 1, ResultSeverity.Error, "Unknown common ID " + commonId);
		}
	}

	public class DataSource
	{
		CDBSchema m_Schema;
		DataProvider m_Provider;

		public Result Init(CDBSchema schema, DataProvider provider)
		{
			m_Schema = schema;
			m_Provider = provider;
			return Result.Success;
		}

		public Result Select(DBOperativeCollection select, DBOperativeCollection where, out DataSet data)
		{
			return Select(select, where, null, out data);
		}

		public Result Select(DBOperativeCollection select, DBOperativeCollection where, DBOperativeCollection order, out DataSet data)
		{
			SqlQuery query = new SqlQuery();
			Result result = query.SetRoot(m_Schema.Module, m_Schema.Entity);
			foreach (string[] join in m_Schema.Joins)
				result += query.Join(join[0], join[1]);
			DataTable table = null;
			if (result.IsSuccess)
			{
				using (DbConnection connection = m_Provider.Open())
					result += query.Select(select, where, order, connection, out table);
			}
			data = DataServices.AsDataSet(table);
			return result;
		}
	}

	public static class DataServices
	{
		public static Result ExecSQL(DataProvider provider, string sql, DBParameterCollection parameters, out DataSet data)
		{
			DataTable table;
			Result result;
			using (DbConnection connection = provider.Open())
				result = Run(connection, null, sql, parameters, out table);
			data = AsDataSet(table);
			return result;
		}

		internal static DataSet AsDataSet(DataTable table)
		{
			if (table == null)
				return null;
			DataSet data = new DataSet();
			data.Tables.Add(table);
			return data;
		}

		/// <summary>Runs one statement; a query that returns no rows gives NoDataFound.</summary>
		public static Result Run(DbConnection connection, DbTransaction transaction, string sql,
			DBParameterCollection parameters, out DataTable table)
		{
			table = null;
			try
			{
				using (DbCommand command = connection.CreateCommand())
				{
					command.CommandText = sql;
					command.Transaction = transaction;
					foreach (KeyValuePair<string, object> p in parameters ?? new DBParameterCollection())
					{
						DbParameter parameter = command.CreateParameter();
						parameter.ParameterName = p.Key;
						parameter.Value = p.Value ?? DBNull.Value;
						command.Parameters.Add(parameter);
					}
					using (DbDataReader reader = command.ExecuteReader())
					{
						table = new DataTable();
						table.Load(reader);
						if (table.Columns.Count > 0 ? table.Rows.Count == 0 : reader.RecordsAffected == 0)
							return Result.NoDataFound(sql);
					}
				}
				return Result.Success;
			}
			catch (DbException ex)
			{
				return new Result(sql, 3, ResultSeverity.Error, ex.Message);
			}
		}
	}
}

namespace Welririx.Core.Data.Paging
{
	public class DataTablePager : DataTable { }

	public class DataSetPager
	{
		public List<DataTablePager> Tables = new List<DataTablePager>();
	}
}

namespace Welririx.Core.Data
{
	using Welririx.Core.Data.Paging;

	public class SqlBuilder
	{
		readonly DataProvider m_Provider;
		SqlQuery m_Query;
		DBOperativeCollection m_Select, m_Where;

		public SqlBuilder(DataProvider provider) { m_Provider = provider; }

		public void InitializeQuery()
		{
			m_Query = new SqlQuery();
			m_Select = m_Where = null;
		}

		public Result AddTableToQuery(string module, string commonId) { return m_Query.Join(module, commonId); }
		public void SetAllSelectColumns(DBOperativeCollection select) { m_Select = select; }
		public void SetAllWhereOperatives(DBOperativeCollection where) { m_Where = where; }

		public Result ExecuteSql(out DataSetPager data)
		{
			data = null;
			DataTable table;
			Result result;
			using (DbConnection connection = m_Provider.Open())
				result = m_Query.Select(m_Select, m_Where, null, connection, out table);
			if (table != null)
			{
				DataTablePager page = new DataTablePager();
				page.Merge(table);
				data = new DataSetPager();
				data.Tables.Add(page);
			}
			return result;
		}
	}
}
