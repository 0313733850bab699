/*
 * Reads and writes rows of solidwastemanagement.swrtaddr, each tying an address to a route with
 * index and sequence numbers, comments and a version. Inserts, updates, deletes and transfers all
 * go through Write. Write runs a statement that returns the row and reads it back with ReadRow, or
 * reports code 2018 when no row comes back because the version no longer matches. The related
 * route and address are lazily created components that hold only their keys. Parameters builds
 * statement values from any ISolidWasteRouteAddress, which lets TransferAddress take its new
 * values from another object.
 */
using System;
using System.Data;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Property;

namespace Welririx.SolidWasteManagement
{
	public interface ISolidWasteRouteAddress
	{
		int RouteAddressKey { get; set; }
		ISolidWasteRoute RouteKey { get; }
		IAddress AddressKey { get; }
		string Comments { get; set; }
		int IndexNumber { get; set; }
		int SequenceNumber { get; set; }
		Result Clear();
		Result LoadByKey();
		Result AddRouteAddress();
		Result UpdateRouteAddress();
		Result DeleteRouteAddress();
		Result TransferAddress(ISolidWasteRouteAddress target);
		Result GetMaxIndexNo(out int iMaxIndexNo);
		Result GetMaxSequenceNumber(out int iMaxSequenceNumber);
	}

	/// <summary>
	/// An address on a route (table swrtaddr). RouteKey and AddressKey refer to the route and the
	/// address; updates, deletes and transfers answer code 2018 when the row changed since it was loaded.
	/// </summary>
	public class SolidWasteRouteAddress : BusinessComponent, ISolidWasteRouteAddress
	{
		private const string m_Columns = "rtaddrkey, routekey, addrkey, indexno, seqno, comments, version";

		/// <summary>
		/// Created on first use of RouteKey or AddressKey with this component's User.
		/// </summary>
		private SolidWasteRoute m_Route;
		private Address m_Address;
		private int m_Version;

		public int RouteAddressKey { get; set; }
		public string Comments { get; set; }
		public int IndexNumber { get; set; }
		public int SequenceNumber { get; set; }

		public ISolidWasteRoute RouteKey
		{
			get
			{
				// ReadRow sets only the key on this route; its other fields are not loaded here.
				if (m_Route == null)
				{
					m_Route = new SolidWasteRoute();
					m_Route.User = User;
				}
				return m_Route;
			}
		}

		public IAddress AddressKey
		{
			get
			{
				if (m_Address == null)
				{
					m_Address = new Address();
					m_Address.User = User;
				}
				return m_Address;
			}
		}

		public Result Clear()
		{
			// The related route and address are dropped as well, so new instances are created on
			// their next use.
			RouteAddressKey = IndexNumber = SequenceNumber = m_Version = 0;
			Comments = null;
			m_Route = null;
			m_Address = null;
			return Result.Success;
		}

		public Result LoadByKey()
		{
			DataSet ds;
			Result res = DataServices.ExecSQL(Provider, "select " + m_Columns + " from solidwastemanagement.swrtaddr where rtaddrkey = @key",
				new DBParameterCollection { { "@key", RouteAddressKey } }, out ds);
			if (res.IsSuccess && !res.IsNoDataFound)
			{
				ReadRow(ds.Tables[0].Rows[0]);
			}
			return res;
		}

		public Result AddRouteAddress()
		{
			return Write("insert into solidwastemanagement.swrtaddr (" + m_Columns + ") values (default, @routekey, @addrkey, @indexno, @seqno, @comments, default) returning " + m_Columns, Parameters(this));
		}

		public Result UpdateRouteAddress()
		{
			// Changes only the index, sequence and comments; the row's route and address stay as
			// they are.
			return Write("update solidwastemanagement.swrtaddr set indexno = @indexno, seqno = @seqno, comments = @comments, version = version + 1 where rtaddrkey = @key and version = @version returning " + m_Columns, Parameters(this));
		}

		public Result DeleteRouteAddress()
		{
			// The returning clause lets Write tell whether a row matched the key and version.
			return Write("delete from solidwastemanagement.swrtaddr where rtaddrkey = @key and version = @version returning " + m_Columns, Parameters(this));
		}

		/// <summary>
		/// Moves this loaded route address to the target's route, with the target's index, sequence and comments.
		/// </summary>
		public Result TransferAddress(ISolidWasteRouteAddress target)
		{
			// Route, index, sequence and comments come from the target; key and version are then
			// replaced by this object's, so the update matches this row. Row 12 at version 2, with
			// a target on route 5, becomes row 12 on route 5 at version 3, read back into this
			// object.
			DBParameterCollection parameters = Parameters(target);
			parameters["@key"] = RouteAddressKey;
			parameters["@version"] = m_Version;
			return Write("update solidwastemanagement.swrtaddr set routekey = @routekey, indexno = @indexno, seqno = @seqno, comments = @comments, version = version + 1 where rtaddrkey = @key and version = @version returning " + m_Columns, parameters);
		}

		public Result GetMaxIndexNo(out int iMaxIndexNo)
		{
			return GetMax("indexno", out iMaxIndexNo);
		}

		public Result GetMaxSequenceNumber(out int iMaxSequenceNumber)
		{
			return GetMax("seqno", out iMaxSequenceNumber);
		}

		/// <summary>
		/// The largest value of the column on this address's route, 0 when the route has no addresses.
		/// </summary>
		private Result GetMax(string sColumn, out int iMax)
		{
			DataSet ds;
			// Uses the route key of this object's route, so that key must be set or loaded first;
			// the column name is placed in the SQL text, and the callers pass only indexno or
			// seqno.
			Result res = DataServices.ExecSQL(Provider, "select coalesce(max(" + sColumn + "), 0) from solidwastemanagement.swrtaddr where routekey = @routekey",
				new DBParameterCollection { { "@routekey", RouteKey.RouteKey } }, out ds);
			iMax = res.IsSuccess ? Converter.CastToInt(ds.Tables[0].Rows[0][0]) : 0;
			return res;
		}

		/// <summary>
		/// Runs an insert, update or delete that returns the row; no row means it changed since it was loaded.
		/// </summary>
		private Result Write(string sSql, DBParameterCollection parameters)
		{
			DataSet ds;
			Result res = DataServices.ExecSQL(Provider, sSql, parameters, out ds);
			// No returned row means the key and version matched nothing.
			if (res.IsSuccess && res.IsNoDataFound)
			{
				res += new Result(this, SolidWasteRoute.ResultCodes.RecordModified, ResultSeverity.Error, "Route address " + RouteAddressKey + " changed since it was loaded");
			}
			else if (res.IsSuccess)
			{
				// After an insert this stores the new key and version; after an update, the raised
				// version.
				ReadRow(ds.Tables[0].Rows[0]);
			}
			return res;
		}

		internal void ReadRow(DataRow row)
		{
			RouteAddressKey = Converter.CastToInt(row["rtaddrkey"]);
			// Goes through the getters, so the related route and address are created if needed and
			// hold only their keys.
			RouteKey.RouteKey = Converter.CastToInt(row["routekey"]);
			AddressKey.AddressKey = Converter.CastToInt(row["addrkey"]);
			IndexNumber = Converter.CastToInt(row["indexno"]);
			SequenceNumber = Converter.CastToInt(row["seqno"]);
			Comments = Converter.CastToString(row["comments"]);
			m_Version = Converter.CastToInt(row["version"]);
		}

		internal static DBParameterCollection Parameters(ISolidWasteRouteAddress routeAddress)
		{
			// Only this class carries a version; for other implementations @version is 0. Null
			// comments are sent as an empty string.
			SolidWasteRouteAddress source = routeAddress as SolidWasteRouteAddress;
			return new DBParameterCollection {
				{ "@key", routeAddress.RouteAddressKey }, { "@version", source != null ? source.m_Version : 0 },
				{ "@routekey", routeAddress.RouteKey.RouteKey }, { "@addrkey", routeAddress.AddressKey.AddressKey },
				{ "@indexno", routeAddress.IndexNumber }, { "@seqno", routeAddress.SequenceNumber },
				{ "@comments", routeAddress.Comments ?? "" } };
		}
	}
}
