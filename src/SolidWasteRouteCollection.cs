/*
 * Loads the routes into one DataTable through a schema built from common IDs, with route key, ID,
 * description and time as columns and no filters. Sort fields added with SetOrderBy accumulate
 * until Clear. DeleteByKey deletes one route by loading it first, which gives the delete the
 * version it matches on.
 */
using System;
using System.Data;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.SolidWasteManagement
{
	public interface ISolidWasteRouteCollection
	{
		int MaxCollectionRecords { get; set; }
		Result Clear();
		void SetOrderBy(string sField, OrderByDirection direction);
		Result Load();
	}

	/// <summary>
	/// The routes, one row each keyed by RouteKey, in the order set; the root grid shows them and
	/// deletes its deleted keys through DeleteByKey.
	/// </summary>
	public class SolidWasteRouteCollection : BusinessCollection, ISolidWasteRouteCollection
	{
		private DataTable m_Routes = new DataTable();
		private DBOperativeCollection m_OrderBy = new DBOperativeCollection();

		/// <summary>
		/// The most routes Load keeps; 0 keeps them all.
		/// </summary>
		public int MaxCollectionRecords { get; set; }

		public override DataTable Table
		{
			get { return m_Routes; }
		}

		public Result Clear()
		{
			m_Routes = new DataTable();
			m_OrderBy = new DBOperativeCollection();
			return Result.Success;
		}

		public void SetOrderBy(string sField, OrderByDirection direction)
		{
			// Each call adds another sort field after those already set.
			m_OrderBy.Add(new IDOperativeByCommonID("SolidWasteManagement", "SolidWasteRoute." + sField, direction));
		}

		public Result Load()
		{
			CDBSchema schema = null;
			DataSource source = new DataSource();
			DataSet ds = null;
			DBOperativeCollection select = new DBOperativeCollection();
			foreach (string sField in new string[] { "RouteKey", "RouteID", "Description", "RouteTime" })
			{
				select.Add(new IDOperativeByCommonID("SolidWasteManagement", "SolidWasteRoute." + sField));
			}

			Result res = new SchemaLoader(Provider).GenerateSchemaByCommonID("SolidWasteManagement", "SolidWasteRoute", ref schema);
			if (res.IsSuccess)
				res += source.Init(schema, Provider);
			if (res.IsSuccess)
				res += source.Select(select, new DBOperativeCollection(), m_OrderBy, out ds);
			if (res.IsSuccess)
			{
				m_Routes = ds.Tables[0];
				// Rows past the limit are dropped from the end, keeping the first ones in sort
				// order: with 10 routes and a limit of 3, the last 7 are removed.
				while (MaxCollectionRecords > 0 && m_Routes.Rows.Count > MaxCollectionRecords)
				{
					m_Routes.Rows.RemoveAt(m_Routes.Rows.Count - 1);
				}
			}
			return res;
		}

		public override Result DeleteByKey(int key)
		{
			SolidWasteRoute route = new SolidWasteRoute();
			route.User = User;
			route.RouteKey = key;
			// Loading first reads the version that DeleteRoute matches on; a key with no route
			// returns NoDataFound and deletes nothing.
			Result res = route.LoadByKey();
			if (res.IsSuccess && !res.IsNoDataFound)
			{
				res += route.DeleteRoute();
			}
			return res;
		}
	}
}
