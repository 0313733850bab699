/*
 * Reads and writes rows of solidwastemanagement.swroute as a business component with optimistic
 * concurrency. Every read, insert and update fetches the full column list, and ReadRow copies it
 * into the properties, including a private version number. Update and delete match on that
 * version, so a row changed since loading returns no row and gives code 2018. CreateRoute and
 * ModifyRoute first check that no other row has the same route ID (code 6011). Load finds a route
 * key through a schema-driven query and then reads the row with LoadByKey, while DeleteRoute
 * removes the route's address rows and the route in one transaction.
 */
using System;
using System.Data;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.SolidWasteManagement
{
	public interface ISolidWasteRoute
	{
		int RouteKey { get; set; }
		string RouteID { get; set; }
		Result Clear();
		Result LoadByKey();
		Result Load(DBOperativeCollection joins, DBOperativeCollection filters);
		Result CreateRoute();
		Result ModifyRoute();
	}

	/// <summary>
	/// A solid waste route (table swroute). Create and modify answer code 6011 when another route has
	/// the route ID; modify answers 2018 when the row changed since it was loaded.
	/// </summary>
	public class SolidWasteRoute : BusinessComponent, ISolidWasteRoute
	{
		/// <summary>
		/// Result codes returned by this class; SolidWasteRouteAddress and ModifySeqNumbersApplet
		/// test or return RecordModified too.
		/// </summary>
		public struct ResultCodes
		{
			public static long RecordModified = 2018;
			public static long DuplicateRouteId = 6011;
		}

		/// <summary>
		/// Column order shared by every select and returning clause, so ReadRow can read any of
		/// these results by name.
		/// </summary>
		private const string m_Columns = "routekey, routeid, description, routetime, sunday, monday, tuesday, wednesday, thursday, friday, saturday, version";

		/// <summary>
		/// Version read with the row; updates and deletes require the stored row to still carry it.
		/// </summary>
		private int m_Version;

		public int RouteKey { get; set; }
		public string RouteID { get; set; }
		public string Description { get; set; }
		public string RouteTime { get; set; }
		public bool Sunday { get; set; }
		public bool Monday { get; set; }
		public bool Tuesday { get; set; }
		public bool Wednesday { get; set; }
		public bool Thursday { get; set; }
		public bool Friday { get; set; }
		public bool Saturday { get; set; }

		public Result Clear()
		{
			// Resets the key and version too, so a following LoadByKey or CreateRoute starts from
			// an empty record.
			RouteKey = m_Version = 0;
			RouteID = Description = RouteTime = null;
			Sunday = Monday = Tuesday = Wednesday = Thursday = Friday = Saturday = false;
			return Result.Success;
		}

		public Result LoadByKey()
		{
			DataSet ds;
			Result res = DataServices.ExecSQL(Provider, "select " + m_Columns + " from solidwastemanagement.swroute where routekey = @key",
				new DBParameterCollection { { "@key", RouteKey } }, out ds);
			// With no row for the key, the properties are left as they were and the NoDataFound
			// result is returned.
			if (res.IsSuccess && !res.IsNoDataFound)
			{
				ReadRow(ds.Tables[0].Rows[0]);
			}
			return res;
		}

		/// <summary>
		/// Loads the first route that the filters find; no route found gives success with NoDataFound.
		/// </summary>
		public Result Load(DBOperativeCollection joins, DBOperativeCollection filters)
		{
			CDBSchema schema = null;
			DataSource source = new DataSource();
			DataSet ds = null;
			DBOperativeCollection select = new DBOperativeCollection();
			// Only the route key is selected; LoadByKey then reads the full row.
			select.Add(new IDOperativeByCommonID("SolidWasteManagement", "SolidWasteRoute.RouteKey"));

			SchemaLoader loader = new SchemaLoader(Provider);
			Result res = loader.GenerateSchemaByCommonID("SolidWasteManagement", "SolidWasteRoute", ref schema);
			// Each join must be an IDOperativeByCommonID, because the foreach casts every element;
			// joins widen the schema so the filters can refer to joined tables. After a failure
			// the remaining joins are skipped.
			foreach (IDOperativeByCommonID join in joins)
			{
				if (res.IsSuccess)
					res += loader.AddToSchemaByCommonID(join.Module, join.CommonID, ref schema);
			}
			if (res.IsSuccess)
				res += source.Init(schema, Provider);
			if (res.IsSuccess)
				res += source.Select(select, filters, out ds);
			if (res.IsSuccess && !res.IsNoDataFound)
			{
				// Only the first matching row is used when the filters find several.
				RouteKey = Converter.CastToInt(ds.Tables[0].Rows[0][0]);
				res += LoadByKey();
			}
			return res;
		}

		public Result CreateRoute()
		{
			Result res = CheckDuplicateRouteId();
			DataSet ds = null;
			if (res.IsSuccess)
			{
				// The key and version come from column defaults, and the returning clause hands
				// them back so ReadRow stores the new key and version.
				res += DataServices.ExecSQL(Provider, "insert into solidwastemanagement.swroute (" + m_Columns + ") values (default, @routeid, @description, @routetime, @sunday, @monday, @tuesday, @wednesday, @thursday, @friday, @saturday, default) returning " + m_Columns,
					Parameters(), out ds);
			}
			if (res.IsSuccess)
			{
				ReadRow(ds.Tables[0].Rows[0]);
			}
			return res;
		}

		public Result ModifyRoute()
		{
			Result res = CheckDuplicateRouteId();
			DataSet ds = null;
			if (res.IsSuccess)
			{
				// Optimistic update: it matches only while the stored version equals the loaded
				// one, and it raises that version by one. A route loaded at version 3 is updated
				// and read back at 4; if another save already made it 4, no row returns.
				res += DataServices.ExecSQL(Provider, "update solidwastemanagement.swroute set routeid = @routeid, description = @description, routetime = @routetime, sunday = @sunday, monday = @monday, tuesday = @tuesday, wednesday = @wednesday, thursday = @thursday, friday = @friday, saturday = @saturday, version = version + 1 where routekey = @key and version = @version returning " + m_Columns,
					Parameters(), out ds);
			}
			// No returned row means the version no longer matched, which is reported as
			// RecordModified.
			if (res.IsSuccess && res.IsNoDataFound)
			{
				res += new Result(this, ResultCodes.RecordModified, ResultSeverity.Error, "Route " + RouteKey + " changed since it was loaded");
			}
			else if (res.IsSuccess)
			{
				ReadRow(ds.Tables[0].Rows[0]);
			}
			return res;
		}

		/// <summary>
		/// Deletes the loaded route and its route addresses in one transaction.
		/// </summary>
		public Result DeleteRoute()
		{
			Result res = Result.Success;
			DataTable dt;
			using (System.Data.Common.DbConnection conn = Provider.Open())
			using (System.Data.Common.DbTransaction tran = conn.BeginTransaction())
			{
				// Both statements share these parameters; the address delete uses only the key.
				DBParameterCollection parameters = new DBParameterCollection { { "@key", RouteKey }, { "@version", m_Version } };
				res += DataServices.Run(conn, tran, "delete from solidwastemanagement.swrtaddr where routekey = @key", parameters, out dt);
				// The route delete matches on the loaded version, so a route changed since loading
				// is not deleted.
				res += DataServices.Run(conn, tran, "delete from solidwastemanagement.swroute where routekey = @key and version = @version", parameters, out dt);
				if (res.IsSuccess && res.IsNoDataFound)
				{
					res += new Result(this, ResultCodes.RecordModified, ResultSeverity.Error, "Route " + RouteKey + " changed since it was loaded");
				}
				// The transaction is committed only on success; otherwise it is disposed
				// uncommitted and both deletes are rolled back.
				if (res.IsSuccess)
				{
					tran.Commit();
				}
			}
			return res;
		}

		/// <summary>
		/// Copies a row in m_Columns form into the properties; the day columns are cast straight to
		/// bool, so they must not be DBNull.
		/// </summary>
		internal void ReadRow(DataRow row)
		{
			RouteKey = Converter.CastToInt(row["routekey"]);
			RouteID = Converter.CastToString(row["routeid"]);
			Description = Converter.CastToString(row["description"]);
			RouteTime = Converter.CastToString(row["routetime"]);
			Sunday = (bool) row["sunday"];
			Monday = (bool) row["monday"];
			Tuesday = (bool) row["tuesday"];
			Wednesday = (bool) row["wednesday"];
			Thursday = (bool) row["thursday"];
			Friday = (bool) row["friday"];
			Saturday = (bool) row["saturday"];
			m_Version = Converter.CastToInt(row["version"]);
		}

		private Result CheckDuplicateRouteId()
		{
			DataSet ds;
			// Finds any other route with the same ID; excluding the current key lets a route keep
			// its own ID when modified.
			Result res = DataServices.ExecSQL(Provider, "select routekey from solidwastemanagement.swroute where routeid = @routeid and routekey <> @key",
				Parameters(), out ds);
			if (res.IsSuccess && !res.IsNoDataFound)
			{
				res += new Result(this, ResultCodes.DuplicateRouteId, ResultSeverity.Error, "Another route has route ID " + RouteID);
			}
			// On success a plain Success is returned, so this query's usual no-row answer does not
			// reach the caller's later IsNoDataFound test.
			return res.IsSuccess ? Result.Success : res;
		}

		private DBParameterCollection Parameters()
		{
			// Every statement gets the full set; a null route ID is sent as an empty string, while
			// an empty description or route time is sent as database null.
			return new DBParameterCollection {
				{ "@key", RouteKey }, { "@version", m_Version }, { "@routeid", RouteID ?? "" },
				{ "@description", NullIfEmpty(Description) }, { "@routetime", NullIfEmpty(RouteTime) },
				{ "@sunday", Sunday }, { "@monday", Monday }, { "@tuesday", Tuesday }, { "@wednesday", Wednesday },
				{ "@thursday", Thursday }, { "@friday", Friday }, { "@saturday", Saturday } };
		}

		private static object NullIfEmpty(string value)
		{
			return string.IsNullOrEmpty(value) ? (object) DBNull.Value : value;
		}
	}
}
