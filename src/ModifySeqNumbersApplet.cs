/*
 * Shows one route's addresses with their sequence numbers in a modal window and saves the numbers
 * that changed. InitView opens the window and stores the route key in applet state. InitialLoad
 * then calls LoadSeqNumbersGrid, which reads that key, queries the route's address rows, turns
 * each address key into text through an Address component and fills the grid. DefaultSaveRule
 * reads the grid back by column position, writes the changed numbers through a
 * SolidWasteRouteAddress component, and on success closes the window with Refresh.
 * CleanUpStateSettings removes the stored route key.
 */
using System;
using System.Data;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Property;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.SolidWasteManagement
{
	/// <summary>
	/// Modal window listing a route's addresses with their sequence numbers; saving writes the edited
	/// numbers and closes with "Refresh" so the caller reloads its grid.
	/// </summary>
	public class ModifySeqNumbersApplet : ChildVisualApplet
	{
		/// <summary>
		/// State key under which InitView stores the route key for LoadSeqNumbersGrid to read on
		/// the first load.
		/// </summary>
		private const string m_STATE_RouteKey = "RouteKey";

		/// <summary>
		/// Error codes this applet attaches to its own results when a control or component cannot
		/// be obtained.
		/// </summary>
		public struct ResultCodesApplet
		{
			public static long ObjectIsNull = 2;
			public static long ComponentIsNull = 3;
		}

		protected override string PageUrl
		{
			get { return PagePath + "/ModifySeqNumbers.aspx"; }
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			// The route key is removed together with the base state settings.
			ClearStateValue(m_STATE_RouteKey);
		}

		public Result InitView(int iRouteKey)
		{
			Result res = Result.Success;

			// The route key is saved after the window is opened; InitialLoad depends on it being
			// there.
			res += OpenModalWindow(PageUrl, 500, 400, "Modify Sequence Numbers");
			SaveStateValue(m_STATE_RouteKey, iRouteKey);

			return res;
		}

		protected override Result InitialLoad()
		{
			Result res = base.InitialLoad();

			if (res.IsSuccess)
			{
				// The grid is loaded only when the base load succeeded.
				res += LoadSeqNumbersGrid();
			}
			return res;
		}

		/// <summary>
		/// Writes each sequence number that was changed; a row changed by someone else (2018) shows the
		/// RecordModified message and leaves the window open.
		/// </summary>
		public override Result DefaultSaveRule()
		{
			Result res = Result.Success;
			// The grid's value is read by its decorated name, and its rows keep the column order
			// LoadSeqNumbersGrid built: key at index 0, address text at 1, sequence number at 2.
			GridState gridSeqNumbers = GetControlValue(GetDecoratedName("gridSeqNumbers")) as GridState;

			if (gridSeqNumbers == null)
			{
				res += new Result(this, ResultCodesApplet.ObjectIsNull, ResultSeverity.Error, "Grid control value is null in DefaultSaveRule");
			}

			ISolidWasteRouteAddress routeAddr = (ISolidWasteRouteAddress) NewComponent("Welririx.SolidWasteManagement.SolidWasteRouteAddress", CurrentUser);
			if (routeAddr == null)
			{
				res += new Result(this, ResultCodesApplet.ComponentIsNull, ResultSeverity.Error, "RouteAddress component is null in DefaultSaveRule");
			}

			if (res.IsSuccess)
			{
				foreach (DataRow row in gridSeqNumbers.Data.Table.Rows)
				{
					// The component is cleared before each row so no key, version or related
					// object from the previous row carries over.
					res += routeAddr.Clear();
					routeAddr.RouteAddressKey = Converter.CastToInt(row[0]);
					res += routeAddr.LoadByKey();

					// Only rows whose number differs from the stored one are written, so unchanged
					// rows keep their version. A row stored as 3 and still 3 is skipped, while one
					// changed to 5 is updated. A key with no stored row is skipped.
					if (res.IsSuccess && !res.IsNoDataFound && routeAddr.SequenceNumber != Converter.CastToInt(row[2]))
					{
						routeAddr.SequenceNumber = Converter.CastToInt(row[2]);
						res += routeAddr.UpdateRouteAddress();
					}
					// The first failure stops the loop, and the remaining rows are not written.
					if (!res.IsSuccess)
						break;
				}
			}

			if (res.IsSuccess)
			{
				// The window closes with Refresh only when every row was handled without failure.
				res += CloseModalView(true, "Refresh");
			}
			else if (res.Code == SolidWasteRoute.ResultCodes.RecordModified)
			{
				// On a concurrent change the error is logged and replaced by the result of loading
				// the RecordModified text and showing it, so the window stays open for another
				// try; any other failure is returned as it is.
				string sMsg = null;
				ServerApplication.LogEntry("DefaultSaveRule", res);
				res = ServerApplication.Strings.LoadLocalString(ref sMsg, this, "RecordModified");
				if (res.IsSuccess)
				{
					res += OpenMessageBox(sMsg);
				}
			}

			return res;
		}

		/// <summary>
		/// Fills the grid with the route's addresses in sequence order: key, address text, sequence number.
		/// </summary>
		private Result LoadSeqNumbersGrid()
		{
			DataSet ds = null;
			// Reads the address rows of the route stored in state, ordered by sequence number.
			Result res = DataServices.ExecSQL(CurrentUser.GetProvider(),
				"select rtaddrkey, addrkey, seqno from solidwastemanagement.swrtaddr where routekey = @routekey order by seqno",
				new DBParameterCollection { { "@routekey", Converter.CastToInt(GetStateValue(m_STATE_RouteKey)) } }, out ds);

			// The grid table's columns share the names of the page's GridColumn fields and the
			// order that DefaultSaveRule reads back by index.
			DataTable dtSeqNumbers = new DataTable();
			dtSeqNumbers.Columns.Add(new DataColumn("colRouteAddressesKey", typeof(int)));
			dtSeqNumbers.Columns.Add(new DataColumn("colAddress", typeof(string)));
			dtSeqNumbers.Columns.Add(new DataColumn("colSeqNumber", typeof(int)));

			IAddress addr = (IAddress) NewComponent("Welririx.Property.Address", CurrentUser);
			if (addr == null)
			{
				res += new Result(this, ResultCodesApplet.ComponentIsNull, ResultSeverity.Error, "Address component is null in LoadSeqNumbersGrid");
			}

			// When the query or the Address component failed, an empty row array keeps the loop
			// from running.
			foreach (DataRow row in (res.IsSuccess && ds != null) ? ds.Tables[0].Select() : new DataRow[0])
			{
				string sAddress = "";
				// Each address key is loaded afresh and turned into its display text; a failure
				// stops the loop before that row is added.
				res += addr.Clear();
				addr.AddressKey = Converter.CastToInt(row[1]);
				res += addr.LoadByKey();
				if (res.IsSuccess)
					res += addr.AsString(out sAddress);
				if (!res.IsSuccess)
					break;
				dtSeqNumbers.Rows.Add(Converter.CastToInt(row[0]), sAddress, Converter.CastToInt(row[2]));
			}

			Grid gridSeqNumbers = FindControl("gridSeqNumbers") as Grid;
			// Data reaches the grid only when every step before succeeded; a missing grid control
			// adds its own error.
			if (res.IsSuccess && gridSeqNumbers != null)
			{
				res += gridSeqNumbers.AddData(dtSeqNumbers);
			}
			else if (gridSeqNumbers == null)
			{
				res += new Result(this, ResultCodesApplet.ObjectIsNull, ResultSeverity.Error, "Grid control is null in LoadSeqNumbersGrid");
			}
			return res;
		}
	}
}
