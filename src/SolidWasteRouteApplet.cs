/*
 * Drives the page for creating or editing one solid waste route and its list of addresses.
 * InitView loads the route component by key or leaves it unloaded for a new route, and records the
 * task in state. InitialLoad and DefaultSaveRule read that task: Modify locks the route fields and
 * fills the address grid, and any other task creates the route. After a successful save the task
 * becomes Modify and a refresh flag is set. Child applets for address search, address change,
 * resequencing and transfer call back here to reload the grid, and the refresh flag decides what
 * closing returns to the parent.
 */
using System;
using System.Data;
using System.Web.UI;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

using Welririx.Search;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Localization;

using Welririx.Property;

namespace Welririx.SolidWasteManagement
{
	#region SolidWasteRouteApplet
	//-----------------------------------------------------
	//	SolidWasteRouteApplet
	//-----------------------------------------------------
	public class SolidWasteRouteApplet : ChildVisualApplet
	{
		#region Component Names

		/// <summary>
		/// ID under which SetDefaultValues registers the route component; every handler fetches the
		/// component back from CompList with this ID.
		/// </summary>
		private const string m_Route	= "SolidWasteRoute";
		private const string m_RouteAddr = "SolidWasteRouteAddress";
		private const string m_RouteAddrColl = "RouteAddressesCollection";

		#endregion //- Component Names

		#region State names
		/// <summary>
		/// State key for the SolidWasteRouteTask. Both InitView overloads write it; InitialLoad and
		/// DefaultSaveRule read it to choose between the modify and create paths.
		/// </summary>
		private const string m_STATE_SolidWasteRouteTask = "WaterMeterBillingRouteTask";
		private const string m_STATE_RouteAddrTask = "WaterMeterBillingRouteAddressTask";
		/// <summary>
		/// Set to true by OnSaveRoute after a save; OnClickClose reads it to decide whether to
		/// close with "Refresh".
		/// </summary>
		private const string m_STATE_RefreshTree = "RefreshTree";
		#endregion //- State names
		
		#region Result codes
				// Usage: use when a component is null after getting it from comp list.
		public struct ResultCodesApplet
		{
			/// <summary>
			/// Codes 0 to 3 tag the error results this applet builds: a missing list component, a
			/// query exception, a null grid value and a null new component.
			/// </summary>
			public static long ComponentIsNullFromCompList = 0;
			public static long LoadError = 1;
			public static long ObjectIsNull = 2;
			public static long ComponentIsNull = 3;
		}
		#endregion //- Result codes


		#region Construction

		/// <summary>
		/// Used as a modal window by the one-argument InitView and through SetViewPage by the
		/// two-argument one.
		/// </summary>
		protected override string PageUrl
		{ get { return PagePath + "/SolidWasteRoutePage.aspx"; } }
		#endregion //- Construction

		protected override Result SetDefaultValues()
		{
			PageValidationMode = Welririx.UI.Web.PageValidationMode.LogRow;
			Result res = base.SetDefaultValues();
			if (res.IsSuccess)
			{
				// The route component is added only when the base defaults succeed; otherwise
				// nothing is registered under m_Route.
				CompList.Add("Welririx.SolidWasteManagement.SolidWasteRoute", m_Route);
			}

			return res;
		}

		/// <summary>
		/// Clears the task, the address task and the refresh flag so they do not carry over to a
		/// later use of the applet.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			
			ClearStateValue(m_STATE_SolidWasteRouteTask);
			ClearStateValue(m_STATE_RouteAddrTask);
			ClearStateValue(m_STATE_RefreshTree);
		}

		/// <summary>
		/// Always opens an existing route for editing, in a modal window 1100 by 836.
		/// </summary>
		public Result InitView(int iRouteKey)
		{
			Result res		= Result.Success;
			ISolidWasteRoute route = (ISolidWasteRoute) CompList.GetByID(m_Route);

			if (route == null)
			{
				res +=	new Result (this, ResultCodesApplet.ComponentIsNullFromCompList, ResultSeverity.Error,
					"Route component is null in InitView");
			}

			if (res.IsSuccess)
			{
				route.RouteKey = iRouteKey;
				res += route.LoadByKey();
			}

			if (res.IsSuccess)
			{
				res += OpenModalWindow(PageUrl, 1100, 836, "Solid Waste Route");
			}

			// Runs whether or not the load and open succeeded, so the task reads Modify even after
			// a failed load.
			SaveStateValue(m_STATE_SolidWasteRouteTask, SolidWasteRouteTask.Modify);

			return res;
		}

		/// <summary>
		/// Shows the page in the current view instead of a modal window. The route is loaded only
		/// for Modify; for any other task it stays unloaded, ready for CreateRoute.
		/// </summary>
		public Result InitView(SolidWasteRouteTask rTask, int iRouteKey)
		{
			Result res		= Result.Success;
			ISolidWasteRoute route = (ISolidWasteRoute) CompList.GetByID(m_Route);
			
			if (route == null)
			{
				res +=	new Result (this, ResultCodesApplet.ComponentIsNullFromCompList, ResultSeverity.Error,
					"Route component is null in InitView");
			}

			if (res.IsSuccess && rTask == SolidWasteRouteTask.Modify)
			{
				route.RouteKey = iRouteKey;
				res += route.LoadByKey();
			}

			if (res.IsSuccess)
			{
				res += SetViewPage(PageUrl);
			}

			// Saved unconditionally; InitialLoad reads it on the page's first load.
			SaveStateValue(m_STATE_SolidWasteRouteTask, rTask);

			return res;
		}

		protected override Result InitialLoad()
		{
			Result res = base.InitialLoad();
			
			if (res.IsSuccess)
			{
				SolidWasteRouteTask rTask = (SolidWasteRouteTask) GetStateValue(m_STATE_SolidWasteRouteTask);

				// Only Modify opens with Save disabled and the route fields locked. OnTextChanged
				// enables Save again.
				if (rTask == SolidWasteRouteTask.Modify)
				{
					res += Page.AddCommand(
						new CmdSetInternalButtonDisabled("navBar", "nbSave", true));

					res += OnOpenModifyRoute();
					if (res.IsSuccess)
					{
						// Runs after OnOpenModifyRoute has swapped SolidWasteRouteGrid.ascx into
						// uccRouteGrid, because that control contains gridAddresses.
						res += LoadAddressesGrid();
					}
				}
			}

			return res;
		}

		/// <summary>
		/// A Modify task calls ModifyRoute and any other task calls CreateRoute.
		/// </summary>
		public override Result DefaultSaveRule()
		{
			Result res = Result.Success;

			ISolidWasteRoute route = (ISolidWasteRoute) CompList.GetByID(m_Route);
			SolidWasteRouteTask rTask = (SolidWasteRouteTask) GetStateValue(m_STATE_SolidWasteRouteTask);

			if (route != null)
			{
				if (rTask == SolidWasteRouteTask.Modify)
				{
					res += route.ModifyRoute();
				}
				else
				{
					res += route.CreateRoute();
				}

				if (res.IsSuccess)
				{
					IsClean = true;
					// Switching the task to Modify makes a second save modify the route that was
					// just created instead of creating it again.
					SaveStateValue(m_STATE_SolidWasteRouteTask, SolidWasteRouteTask.Modify);

					res += OnSaveRoute();

					if (res.IsSuccess)
					{
						res += Page.AddCommand(
							new CmdSetInternalButtonDisabled("navBar", "nbSave", true));
					}
				}
			}
			else
			{
				res +=	new Result (this, ResultCodesApplet.ComponentIsNullFromCompList, ResultSeverity.Error,
					"Route component is null in DefaultSaveRule");
			}

			// RecordModified and DuplicateRouteId are shown as localized messages, logged and
			// replaced with Success, so the caller treats the save as handled. Other failures are
			// returned unchanged.
			if (res.Code == SolidWasteRoute.ResultCodes.RecordModified)
			{
				res += DisplayMessage("RecordModified");
				ServerApplication.LogEntry("DefaultSaveRule", res);
				res = Result.Success;
			}
			else if (res.Code == SolidWasteRoute.ResultCodes.DuplicateRouteId)
			{
				res += DisplayMessage("DuplicateRouteId");
				ServerApplication.LogEntry("DefaultSaveRule", res);
				res = Result.Success;
			}

			return res;
		}
	
		// Enable save button when text in edit box on the nav bar changes
		public Result OnTextChanged()
		{
			Result res = Result.Success;

			res += Page.AddCommand(
				new CmdSetInternalButtonDisabled("navBar", "nbSave", false));

			return res;		
		}

		/// <summary>
		/// Passes the route ID and key to the address search applet; its close callback reloads the
		/// grid whatever it returns.
		/// </summary>
		public Result OnAddAddress()
		{
			Result res = Result.Success;

			ISolidWasteRoute route = (ISolidWasteRoute) CompList.GetByID(m_Route);

			if (route != null)
			{
				res += CallChildApplet("Welririx.SolidWasteManagement.SolidWasteAddressSearchApplet",
					new EventDelegate(OnAddressSearchPopupClose), route.RouteID, route.RouteKey);
			}
			else
			{
				res +=	new Result (this, ResultCodesApplet.ComponentIsNullFromCompList, ResultSeverity.Error,
					"Route component is null in OnAddAddress");
			}

			return res;		
		}

		/// <summary>
		/// arrInfo[0] is taken as the route-address key. A null or empty array opens nothing and
		/// returns success.
		/// </summary>
		public Result OnChangeAddress(object[] arrInfo)
		{
			Result res = Result.Success;

			if (arrInfo != null && arrInfo.Length > 0)
			{
				res += CallChildApplet("Welririx.SolidWasteManagement.SolidWasteModifyRouteAddressApplet",
					new EventDelegate(OnModifyRouteAddressAppletClose), Converter.CastToInt(arrInfo[0]));
			}
						
			return res;
		}

		public Result OnModifyRouteAddressAppletClose(params object[] arrInfo)
		{
			Result res = Result.Success;

			// The grid is reloaded only when the child applet returns "Refresh" as its first
			// element.
			if (arrInfo != null && arrInfo.Length>0 && arrInfo[0].Equals("Refresh"))
			{
				res += LoadAddressesGrid();
			}

			return res;
		}


		/// <summary>
		/// Deletes each key in the grid state's DeletedKeys, reusing one component. Keys that load
		/// with no data are skipped. The first failure stops the loop and leaves earlier deletions
		/// in place.
		/// </summary>
		public Result OnDeleteAddress()
		{
			Result res					= Result.Success;
			object objGridVal			= GetControlValue(GetDecoratedName("gridAddresses"));
			GridState gridAddresses		= null;

			if (objGridVal != null)
			{
				gridAddresses = (GridState) objGridVal;
			}
			else
			{
				res +=	new Result (this, ResultCodesApplet.ObjectIsNull, ResultSeverity.Error,
					"Grid control value is null in OnDeleteAddress");
			}

			ISolidWasteRouteAddress routeAddr = (ISolidWasteRouteAddress) 
				NewComponent("Welririx.SolidWasteManagement.SolidWasteRouteAddress", CurrentUser);
			if (routeAddr == null)
			{
				res +=	new Result (this, ResultCodesApplet.ComponentIsNull, ResultSeverity.Error,
					"RouteAddress componenet is null in OnDeleteAddress");
			}

			// The loop is skipped when the grid value is null; a null component stops it at the
			// result check.
			if (gridAddresses != null)
			{
				foreach (int deletedKey in gridAddresses.DeletedKeys)
				{
					if (!res.IsSuccess)
						break;

					// Clearing first keeps no field from the previous key in the component before
					// the next load.
					res += routeAddr.Clear();
					routeAddr.RouteAddressKey = deletedKey;
					res += routeAddr.LoadByKey();

					if (res.IsSuccess && !res.IsNoDataFound)
					{
						res += routeAddr.DeleteRouteAddress();
					}
				}
			}

			if(res.IsSuccess)
			{
				res += LoadAddressesGrid();
			}
			else if (res.Code == SolidWasteRoute.ResultCodes.RecordModified)
			{
				DisplayMessage("RecordModified");
				ServerApplication.LogEntry("OnDeleteAddress", res);
				res = Result.Success;
			}

			return res;
		}

		/// <summary>
		/// After the base rearrange handling, the grid's current indexes are written to the
		/// database. The grid is then reloaded, so what is shown comes from the stored rows.
		/// </summary>
		public Result GridRearrangeClosed(params object[] arrInfo)
		{
			Result res = Result.Success;

			res += base.GridRearrangeClosed(arrInfo);

			if (res.IsSuccess)
				res += SaveGridIndices();

			if (res.IsSuccess)
				res += LoadAddressesGrid();

			return res;
		}

		public Result OnAddressSearchPopupClose(params object[] arrGridInfo)
		{
			Result res = Result.Success;

			res += LoadAddressesGrid();

			return res;
		}

		#region OnClosePopup

		public Result OnClickClose()
		{
			Result res = Result.Success;

			bool bRefresh = false;
			// A missing state value counts as false; only a save sets the flag.
			if (GetStateValue(m_STATE_RefreshTree) != null)
				bRefresh = (bool) GetStateValue(m_STATE_RefreshTree);

			if (bRefresh)
			{
				// Passing "Refresh" lets the parent reload after a save made in this view.
				res += CloseView(true, "Refresh");
			}
			else
			{
				res += DefaultCloseRule();
			}

			return res;
		}

		#endregion  OnClosePopup

		public Result OnClickModifySeqNum()
		{
			Result res = Result.Success;

			ISolidWasteRoute route = (ISolidWasteRoute) CompList.GetByID(m_Route);

			if (route == null)
			{
				res +=	new Result (this, ResultCodesApplet.ComponentIsNullFromCompList, ResultSeverity.Error,
					"Route component is null in OnClickModifySeqNum");
			}
			else
			{
				// The resequencing applet receives only the route key; a "Refresh" reply reloads
				// the grid.
				res += CallChildApplet("Welririx.SolidWasteManagement.ModifySeqNumbersApplet", new 
					EventDelegate(OnModifySeqNumPopupClose), route.RouteKey);
			}

			return res;
		}

		public Result OnModifySeqNumPopupClose(params object[] arrInfo)
		{
			Result res = Result.Success;

			if (arrInfo != null && arrInfo.Length > 0 && arrInfo[0].ToString().Equals("Refresh"))
			{
				res += LoadAddressesGrid();
			}

			return res;
		}
		public Result OnClickTransferAddresses()
		{
			Result res = Result.Success;

			ISolidWasteRoute route	= (ISolidWasteRoute) CompList.GetByID(m_Route);

			if (route == null)
			{
				res +=	new Result (this, ResultCodesApplet.ComponentIsNullFromCompList, ResultSeverity.Error,
					"Route component is null in OnClickTransferAddresses");
			}
			else
			{
				object objGridVal			= GetControlValue(GetDecoratedName("gridAddresses"));
				GridState gridAddresses		= null;

				if (objGridVal != null)
				{
					gridAddresses = (GridState) objGridVal;
					// At least one selected row is needed. The route ID and the whole GridState go
					// to the transfer applet. When the grid value is null nothing happens and
					// success is returned.
					if (gridAddresses.SelectedRows.Count > 0)
					{
						res += CallChildApplet("Welririx.SolidWasteManagement.SolidWasteTransferAddressesApplet", new 
						EventDelegate(OnTransferAddressesPopupClose), route.RouteID, gridAddresses);
					}
					else
					{
						res += DisplayMessage("MustSelectMeterPositions");
					}
				}
			}

			return res;
		}	
	
		public Result OnTransferAddressesPopupClose(params object[] arrInfo)
		{
			Result res = Result.Success;

			if (arrInfo != null && arrInfo.Length > 0 && arrInfo[0].ToString().Equals("Refresh"))
			{
				res += LoadAddressesGrid();
			}

			return res;
		}
		#region UI Helper Functions

		/// <summary>
		/// Swaps the grid control in and fills it after a save. The refresh flag is set outside the
		/// success checks, so it is set even when the swap or the load fails.
		/// </summary>
		private Result OnSaveRoute()
		{
			Result res = Result.Success;

			if (res.IsSuccess)
			{
				res += SwapView("uccRouteGrid", PagePath + "/SolidWasteRouteGrid.ascx");
				if (res.IsSuccess)
				{
					res += LoadAddressesGrid();
				}
			}

			SaveStateValue(m_STATE_RefreshTree, true);

			return res;
		}

		/// <summary>
		/// Disables the EditBox, DropDownBox and CheckBox controls that are direct children of
		/// gaRouteFields. Nested controls are not visited.
		/// </summary>
		private Result OnOpenModifyRoute()
		{
			Result res = Result.Success;

			GroupArea ga = (GroupArea) FindControl("gaRouteFields");

			foreach (Control cntrl in ga.Controls)
			{	
				if (cntrl is EditBox)
				{
					((EditBox)cntrl).Enabled = false;
				}

				if (cntrl is DropDownBox)
				{
					((DropDownBox)cntrl).Enabled = false;
				}

				if (cntrl is CheckBox)
				{
					((CheckBox)cntrl).Enabled = false;
				}
			}		

			if (res.IsSuccess)
			{
				res += SwapView("uccRouteGrid", PagePath + "/SolidWasteRouteGrid.ascx");
			}

			return res;
		}

		/// <summary>
		/// Loads the localized text for the ID. If the string table is null or the text is empty,
		/// no message box opens and success is returned.
		/// </summary>
		private Result DisplayMessage(string sMsgID)
		{
			Result res = Result.Success;
			string sMsg = null;

			if (ServerApplication.Strings != null)
			{
				res += ServerApplication.Strings.LoadLocalString(ref sMsg, this, sMsgID, new string[0]);
			}

			if (res.IsSuccess && sMsg != null && sMsg.Length>0)
			{
				res += OpenMessageBox(sMsg);
			}
			return res;
		}

		/// <summary>
		/// Focus is set before the validation message is attached to the same control.
		/// </summary>
		private Result DisplayValidationMessage(string sMsgID, string sControlID)
		{
			Result res = Result.Success;
			string sMsg = null;

			if (ServerApplication.Strings != null)
			{
				res += ServerApplication.Strings.LoadLocalString(ref sMsg, this, sMsgID, new string[0]);
			}

			if (res.IsSuccess)
			{
				res += Page.AddCommand(new CmdSetFocus(sControlID));
				res += Page.AddCommand(new CmdSetValidationMsg	(sControlID, sMsg));
			}

			return res;
		}

		/// <summary>
		/// Builds a five-column table from the route's address rows, turning each address key into
		/// its display string. A route whose key is 0 or less, such as one not yet saved, ends with
		/// a ComponentIsNullFromCompList error.
		/// </summary>
		private Result LoadAddressesGrid()
		{
			Result res = Result.Success;
			Welririx.Property.IAddress addr = (Welririx.Property.IAddress) NewComponent("Welririx.Property.Address", CurrentUser);
			if (addr == null)
			{
				res +=	new Result (this, ResultCodesApplet.ComponentIsNull, ResultSeverity.Error,
					"Address componenet is null in LoadAddressesGrid");
			}

			if (res.IsSuccess)
			{
				ISolidWasteRoute route = (ISolidWasteRoute) CompList.GetByID(m_Route);

				if (route != null && route.RouteKey > 0)
				{		
					DataSet dsAddress	= null;
			
					//use the data set to get the address data.
					res += GetAddressRouteDataSet(route.RouteKey, out dsAddress);

					DataTable dtAddress = new System.Data.DataTable();

					// Columns are added only when data was found; with no rows the grid receives
					// an empty table with no columns.
					if (res.IsSuccess && !res.IsNoDataFound)
					{
						dtAddress.Columns.Add( new DataColumn("colRouteAddressesKey", typeof(Int32)));
						dtAddress.Columns.Add( new DataColumn("colIndexNum", typeof(Int32)));
						dtAddress.Columns.Add( new DataColumn("colSeqNumber", typeof(Int32)));
						dtAddress.Columns.Add( new DataColumn("colAddress", typeof(string)) );
						dtAddress.Columns.Add( new DataColumn("colComments", typeof(string)) );
					}

					//foreach row in result set
					//populate datatable
					DataRow[] dr = (dsAddress != null) ? dsAddress.Tables[0].Select() : new DataRow[0];
					string sAddress = "";
					foreach (DataRow row in dr)
					{
						if (!res.IsSuccess)
							break;

						sAddress = "";

						if (res.IsSuccess)
						{
							res += addr.Clear();
							// Indexes follow the select column order in GetAddressRouteDataSet.
							// For example, row (15, 2, 20, 301, "gate") becomes (15, 2, 20, the
							// text of address 301, "gate").
							addr.AddressKey = Converter.CastToInt(row[3]);
							res += addr.LoadByKey();

							if(res.IsSuccess)
							{
								res += addr.AsString(out sAddress);
							}
						}

						if (res.IsSuccess)
						{
							dtAddress.Rows.Add( new Object[] { 
								Converter.CastToInt(row[0]),
								Converter.CastToInt(row[1]),
								Converter.CastToInt(row[2]),
								sAddress,
								row[4].ToString() } );
						}
					}

					if (res.IsSuccess)
					{
						// A posted GridState has its data replaced in place; without one, the Grid
						// control is found and filled directly.
						object objGridVal = GetControlValue(GetDecoratedName("gridAddresses"));

						if (objGridVal != null)
						{
							GridState gridState = (GridState)objGridVal;

							res += gridState.ClearData();
							
							if (res.IsSuccess)
								res += gridState.AddData(dtAddress, false);
						}
						else
						{
							Grid gridAddresses = (Grid) FindControl("gridAddresses");
							if (gridAddresses != null)
							{
								res += gridAddresses.AddData(dtAddress);
							}
							else
							{
								res +=	new Result (this, ResultCodesApplet.ObjectIsNull, ResultSeverity.Error,
									"Grid control value is null in LoadAddressesGrid");
							}
						}
					}
							
					// The modify and transfer labels are shown only when at least one row loaded;
					// otherwise a blank control fills uccShowHideLabels.
					if (res.IsSuccess && dtAddress != null && dtAddress.Rows.Count > 0)
					{
						ShowHideModifyTransferLabels(true);
					}
					else
					{
						ShowHideModifyTransferLabels(false);
					}
				}
				else
				{
					res +=	new Result (this, ResultCodesApplet.ComponentIsNullFromCompList, ResultSeverity.Error,
						"Route component is null in LoadAddressesGrid");
				}
			}
			else
			{
				res +=	new Result (this, ResultCodesApplet.ComponentIsNull, ResultSeverity.Error,
					"RouteAddressCollection component is null in LoadAddressesGrid");
			}

			return res;
		}

		/// <summary>
		/// Returns ds as null when the key is 0 or less. An exception from the query is returned as
		/// a load error.
		/// </summary>
		public Result GetAddressRouteDataSet(int iRouteKey, out DataSet ds)
		{
			Result res = Result.Success;
			ds = null;

			string sSQL = "";
			if (iRouteKey > 0)
			{
				// LoadAddressesGrid reads these five columns by position, so their order must stay
				// the same. The key is appended as integer text; for example, 42 gives "where
				// routekey =42".
				sSQL =	"select A.RTADDRKEY, A.INDEXNO, A.SEQNO, A.ADDRKEY, A.COMMENTS " + 
						"from solidwastemanagement.SWRTADDR A " + 
						"where routekey =" + iRouteKey;

			    try
				{
					res += DataServices.ExecSQL(CurrentUser.GetProvider(), sSQL, 
						null, out ds);
				}
				catch (System.Exception ex)
				{ 
					res += new Result(this, ResultCodesApplet.LoadError, ResultSeverity.Error, ex.Message);
				}
		   }
			return res;
		}

		/// <summary>
		/// Writes each grid row's current index back through one collection update, so all indexes
		/// are saved together or the update reports failure. Column 0 holds the route-address key.
		/// </summary>
		private Result SaveGridIndices()
		{
			Result res = Result.Success;

			int iRouteAddrKey	= 0;
			int iIndexNum	= 0;

			ISolidWasteRouteAddressCollection collRouteAddr = (ISolidWasteRouteAddressCollection) 
				NewComponent("Welririx.SolidWasteManagement.SolidWasteRouteAddressCollection", CurrentUser);
			if (collRouteAddr != null)
			{
				object objGridVal = GetControlValue(GetDecoratedName("gridAddresses"));

				if (objGridVal != null)
				{
					GridState gridAddresses = (GridState)objGridVal;

					// Rows are read in the grid's current order, and each one gets its own new
					// component.
					foreach (DataRow row in gridAddresses.Data.Table.Rows)
					{
						if (!res.IsSuccess)
							break;

						// Column 1 holds the index the grid shows after rearranging; that index
						// replaces the stored one.
						iRouteAddrKey	= Converter.CastToInt(row[0]);
						iIndexNum	= Converter.CastToInt(row[1]);

						ISolidWasteRouteAddress routeAddr = (ISolidWasteRouteAddress) 
							NewComponent("Welririx.SolidWasteManagement.SolidWasteRouteAddress", CurrentUser);
						if (routeAddr != null)
						{
							routeAddr.RouteAddressKey = iRouteAddrKey;
							res += routeAddr.LoadByKey();

							if (res.IsSuccess)
							{
								routeAddr.IndexNumber = iIndexNum;							
								res += collRouteAddr.Add(routeAddr);	
							}
						}
						else
						{
							res += new Result(this, ResultCodesApplet.ComponentIsNull,
								ResultSeverity.Error, "RouteAddress component is null in SaveIndices");
						}
					}
				
					if (res.IsSuccess)
					{				 
						// Runs only when every row loaded and was added, so no partial set of
						// indexes is sent.
						res += collRouteAddr.UpdateRouteIndexes();
					}
				}
				else
				{
					res +=	new Result (this, ResultCodesApplet.ObjectIsNull, ResultSeverity.Error,
						"Grid control value is null in SaveGridIndices");
				}
			}
			else
			{
				res +=	new Result (this, ResultCodesApplet.ComponentIsNull, ResultSeverity.Error,
					"RouteAddressCollection component is null in SaveIndices");
			}			
			
			// RecordModified is shown to the user, logged and returned as success.
			if (res.Code == SolidWasteRoute.ResultCodes.RecordModified)
			{
				res += DisplayMessage("RecordModified");
				ServerApplication.LogEntry("SaveGridIndices", res);
				res = Result.Success;
			}

			return res;
		}


		/// <summary>
		/// True swaps in the modify labels control and false swaps in a blank control, both in
		/// uccShowHideLabels.
		/// </summary>
		private Result ShowHideModifyTransferLabels(bool bShow)
		{
			Result res = Result.Success;

			if (bShow)
			{
				res += SwapView("uccShowHideLabels", PagePath + "/SolidWasteModifyLabels.ascx");
			}
			else
			{
				res += SwapView("uccShowHideLabels", PagePath + "/SolidWasteBlank.ascx");
			}

			return res;
		}
		#endregion

	}
	#endregion
}
