// Stand-in for the application server's framework (Welririx.Core): results, conversions,
// the server's message strings and log, the signed-in user and the database provider.
using System;
using System.Data.Common;
using System.IO;

namespace Welririx.Core
{
	public enum ResultSeverity { Success, Information, Error, Major }

	public class Result
	{
		public static readonly Result Success = new Result(null, 0, ResultSeverity.Success, null);

		public Result(object source, long code, ResultSeverity severity, string message)
		{
			Source = source;
			Code = code;
			Severity = severity;
			Message = message;
		}

		public object Source { get; private set; }
		public long Code { get; private set; }
		public ResultSeverity Severity { get; private set; }
		public string Message { get; private set; }
		public bool IsSuccess { get { return Severity != ResultSeverity.Error && Severity != ResultSeverity.Major; } }
		public bool IsNoDataFound { get; private set; }

		public static Result NoDataFound(object source)
		{
			return new Result(source, 0, ResultSeverity.Information, "No data found") { IsNoDataFound = true };
		}

		// A failure wins and keeps the first failure's code; IsNoDataFound follows the last result added.
		public static Result operator +(Result a, Result b)
		{
			Result first = !a.IsSuccess ? a : b;
			return new Result(first.Source, first.Code, first.Severity, first.Message) { IsNoDataFound = b.IsNoDataFound };
		}

		public override string ToString()
		{
			return Severity + " " + Code + ": " + Message;
		}
	}

	public static class Converter
	{
		public static int CastToInt(object value)
		{
			if (value == null || value is DBNull) return 0;
			try { return Convert.ToInt32(value); }
			catch (Exception) { return 0; }
		}

		public static string CastToString(object value)
		{
			return value == null || value is DBNull ? "" : value.ToString();
		}
	}

	public static class NullDefault
	{
		public const int IntDefault = int.MinValue;
		public const string StringDefault = "";
	}

	/// <summary>Message strings of the modules: one "Module.strings" file of "Id=text" lines each.</summary>
	public class LocalStrings
	{
		public Result LoadLocalString(ref string text, object source, string id, params string[] args)
		{
			string module = source.GetType().Namespace.Substring(source.GetType().Namespace.LastIndexOf('.') + 1);
			string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, module + ".strings");
			if (File.Exists(path))
			{
				foreach (string line in File.ReadAllLines(path))
				{
					if (line.StartsWith(id + "="))
					{
						text = string.Format(line.Substring(id.Length + 1), args);
						return Result.Success;
					}
				}
			}
			return new Result(source, 1, ResultSeverity.Error, "No string " + id + " for " + module);
		}
	}

	public static class ServerApplication
	{
		public static LocalStrings Strings = new LocalStrings();
		public static void LogEntry(string where, Result result)
		{
			Console.Error.WriteLine("log " + where + ": " + result);
		}
	}

	/// <summary>The database the server reaches: PostgreSQL, from the SWM_CONNECTION setting.</summary>
	public class DataProvider
	{
		public static string ConnectionString =
			Environment.GetEnvironmentVariable("SWM_CONNECTION") ?? "Host=localhost;Username=swm;Password=swm;Database=swm";

		public DbConnection Open()
		{
			DbConnection connection = new Npgsql.NpgsqlConnection(ConnectionString);
			connection.Open();
			return connection;
		}
	}

	public class ServerUser
	{
		readonly DataProvider m_Provider = new DataProvider();

		public DataProvider GetProvider()
		{
			return m_Provider;
		}
	}
}

namespace Welririx.Core.Business
{
	using System.Collections;
	using Welririx.Core;

	/// <summary>Base of the business components that NewComponent creates for a user.</summary>
	public abstract class BusinessComponent
	{
		public ServerUser User { get; set; }
		protected DataProvider Provider { get { return User.GetProvider(); } }
	}

	/// <summary>A collection component: the rows a grid shows (first column the key) and delete by key.</summary>
	public abstract class BusinessCollection : BusinessComponent, System.ComponentModel.IListSource
	{
		public abstract System.Data.DataTable Table { get; }
		public abstract Result DeleteByKey(int key);
		public bool ContainsListCollection { get { return false; } }
		public IList GetList() { return Table.DefaultView; }
	}
}
