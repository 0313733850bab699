/*
 * Holds route addresses in memory and writes their index numbers back as one unit. Add only
 * appends to the list, and UpdateRouteIndexes runs one versioned update per item, in list order,
 * inside a single transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.SolidWasteManagement
{
	public interface ISolidWasteRouteAddressCollection
	{
		Result Add(ISolidWasteRouteAddress routeAddress);
		Result UpdateRouteIndexes();
	}

	/// <summary>
	/// Loaded route addresses whose indexes are written together.
	/// </summary>
	public class SolidWasteRouteAddressCollection : BusinessComponent, ISolidWasteRouteAddressCollection
	{
		private readonly List<ISolidWasteRouteAddress> m_Items = new List<ISolidWasteRouteAddress>();

		public Result Add(ISolidWasteRouteAddress routeAddress)
		{
			m_Items.Add(routeAddress);
			return Result.Success;
		}

		/// <summary>
		/// Writes every index in one transaction: all are stored, or none when one row changed since
		/// it was loaded (code 2018).
		/// </summary>
		public Result UpdateRouteIndexes()
		{
			Result res = Result.Success;
			DataTable dt;
			using (DbConnection conn = Provider.Open())
			using (DbTransaction tran = conn.BeginTransaction())
			{
				foreach (ISolidWasteRouteAddress routeAddress in m_Items)
				{
					// The row matches only while its stored version equals @version, and the
					// increment makes any later write from the same stale values match nothing.
					res += DataServices.Run(conn, tran, "update solidwastemanagement.swrtaddr set indexno = @indexno, version = version + 1 where rtaddrkey = @key and version = @version",
						SolidWasteRouteAddress.Parameters(routeAddress), out dt);
					// An update that touched no row means the row changed or was removed since it
					// was loaded.
					if (res.IsSuccess && res.IsNoDataFound)
					{
						res += new Result(this, SolidWasteRoute.ResultCodes.RecordModified, ResultSeverity.Error, "Route address " + routeAddress.RouteAddressKey + " changed since it was loaded");
					}
					if (!res.IsSuccess)
						break;
				}
				if (res.IsSuccess)
				{
					// A transaction that is not committed is rolled back when it is disposed, so
					// one failed item also undoes the updates made for earlier items.
					tran.Commit();
				}
			}
			return res;
		}
	}
}
