using System;
using System.Linq;
using Npgsql;
using RoutesConsole;
using Welririx.UI.Web;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.SolidWasteManagement.Tests
{
	/// <summary>A fresh routes database and a host session driven with typed commands, as the start program is.</summary>
	public abstract class Routes
	{
		protected readonly HostSession Session = new HostSession();

		protected Routes()
		{
			Sql("truncate solidwastemanagement.swrtaddr, solidwastemanagement.swroute restart identity");
		}

		protected static object Sql(string sql)
		{
			using (NpgsqlConnection connection = new NpgsqlConnection(Welririx.Core.DataProvider.ConnectionString))
			{
				connection.Open();
				using (NpgsqlCommand command = new NpgsqlCommand(sql, connection))
					return command.ExecuteScalar();
			}
		}

		protected static int Route(string routeId)
		{
			return (int) Sql("insert into solidwastemanagement.swroute (routeid, description) values ('" + routeId + "', 'about " + routeId + "') returning routekey");
		}

		protected static int OnRoute(int route, int address, int index, int seq, string comments = "")
		{
			return (int) Sql(string.Format("insert into solidwastemanagement.swrtaddr (routekey, addrkey, indexno, seqno, comments) values ({0}, {1}, {2}, {3}, '{4}') returning rtaddrkey", route, address, index, seq, comments));
		}

		/// <summary>The addresses on a route as "address:index:seq" in index order.</summary>
		protected static string Addresses(int route)
		{
			return Convert.ToString(Sql("select string_agg(addrkey || ':' || indexno || ':' || seqno, ' ' order by indexno) from solidwastemanagement.swrtaddr where routekey = " + route));
		}

		/// <summary>Runs each typed command; returns the page printed after the last.</summary>
		protected string Type(params string[] lines)
		{
			string page = null;
			foreach (string line in lines)
				System.Console.Error.WriteLine(page = Program.Execute(Session, line));
			return page;
		}
	}
}
