/*
 * Moves route addresses picked in a grid onto another solid-waste route, chosen by its route ID.
 * InitView stores the current route ID and the selected route-address keys in applet state, then
 * opens the modal page. The ID box can be filled from a popup child applet; its close handler
 * reads the first selected row. DefaultOKRule resolves the typed ID to a route key and loads each
 * stored route address. It gives each one the next index and sequence numbers on the target route
 * and transfers it, then closes with "Refresh" on success.
 */
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Exceptions;
using Welririx.ServerApp.Admin;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Applets;
using Welririx.UI.Web.Commands;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Layout;
using System.Collections;

namespace Welririx.SolidWasteManagement
{
	public class SolidWasteTransferAddressesApplet : ChildVisualApplet
	{
		#region variables

		private const string m_STATE_CurrRouteId = "CurrentRouteId";
        /// <summary>
        /// State key for the ArrayList that SaveAddrKeyList writes and DefaultOKRule reads; both
        /// uses go through this constant, so only the constant's text matters.
        /// </summary>
        private const string m_STATE_RouteAddrKeyList = "RouteAdderssKeyArrayList";

		#endregion
		#region properties

		protected override string PageUrl
		{
			get
			{
				return this.PagePath + "/SolidWasteTransferAddresses.aspx";
			}
		}

		public SolidWasteTransferAddressesApplet() 
		{	
		}

		#endregion
		#region core methods

		protected override Result SetDefaultValues() 
		{
			Result result = base.SetDefaultValues();

			this.CompList.Add("Welririx.SolidWasteManagement.SolidWasteRoute", "Route");

			return result;

		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			// Clearing both keys keeps a later opening from reading a previous route ID or
			// selection.
			this.ClearStateValue(m_STATE_CurrRouteId);
			this.ClearStateValue(m_STATE_RouteAddrKeyList);
		}

		#endregion
		#region rules

		public Result InitView(string sCurrRouteId, GridState gState)
		{
			Result result = Result.Success;
			// State is written before the modal opens so the page's rules, such as DefaultOKRule,
			// can read it.
			this.SaveStateValue(m_STATE_CurrRouteId, sCurrRouteId);
            SaveAddrKeyList(gState);
			result += OpenModalWindow(PageUrl, 300, 146, "Transfer Route Addresses");

			return result;
		}

		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();

			return result;
		}

		public Result OnSelectRouteIdPopup()
		{
			Result result = Result.Success;
			string sCurrRouteId = System.Convert.ToString(this.GetControlValue("ebRouteId"));
			// The typed ID is passed to the popup as its argument; OnRouteIdPopupClose runs when
			// the popup closes.
			result += CallChildApplet("Welririx.SolidWasteManagement.SolidWasteRouteIdPopupApplet", new EventDelegate(OnRouteIdPopupClose), sCurrRouteId);
	
			return result;
		}

		public Result OnRouteIdPopupClose(params object[] arrInfo)
		{
			Result result = Result.Success;
			string sSelectedRouteId = NullDefault.StringDefault;
			// The popup hands back a GridState first; with no selected row the box is set to
			// NullDefault.StringDefault, which replaces any typed ID.
			if (arrInfo != null && arrInfo.Length > 0)
			{
				GridState objGridState = (GridState) arrInfo[0];
				if (objGridState.SelectedRows.Count > 0)
				{
					sSelectedRouteId = Converter.CastToString(objGridState.SelectedRows[0].Cells.GetByInternalColumnID("RouteID").Value);
				}
				result += SetControlValue("ebRouteId", sSelectedRouteId);
			}
			return result;

		}

		public override Result DefaultOKRule()
		{
			Result result = Result.Success;
			object objRouteId = this.GetControlValue("ebRouteId");
			string sNewRouteId = NullDefault.StringDefault;
			int nNewRouteKey = NullDefault.IntDefault;
			bool bShouldLoad = false;
			
			ISolidWasteRouteAddress objExistingRtAddress = (ISolidWasteRouteAddress) this.NewComponent("Welririx.SolidWasteManagement.SolidWasteRouteAddress", this.CurrentUser);
			ISolidWasteRouteAddress objNewRtAddress = (ISolidWasteRouteAddress) this.NewComponent("Welririx.SolidWasteManagement.SolidWasteRouteAddress", this.CurrentUser);
			
			// An error here makes result fail, and every later step is gated on result.IsSuccess,
			// so nothing is transferred.
			if (objExistingRtAddress == null || objNewRtAddress == null)
			{
				result += new Result(this, ResultCodesApplet.ComponentIsNull, ResultSeverity.Error, "RouteAddress component is null in DefaultOKRule");
			}

			if (result.IsSuccess && objRouteId != null)
			{
				sNewRouteId = objRouteId.ToString();
				string sCurrRouteId = this.GetStateValue(m_STATE_CurrRouteId).ToString();
				// Choosing the current route transfers nothing but still sets bShouldLoad, so the
				// window closes after the message.
				if (sCurrRouteId.Equals(sNewRouteId))
				{
					result += DisplayMessage("SameRouteId");
					bShouldLoad = true;
				}
				else
				{
					// GetRouteKey returns NullDefault.IntDefault when the ID cannot be loaded,
					// which the next check rejects.
					nNewRouteKey = GetRouteKey(sNewRouteId);
				}
			}

			// An unknown ID leaves the key at its default, bShouldLoad stays false, and
			// "InvalidRouteId" is shown instead of closing.
			if (result.IsSuccess && nNewRouteKey != NullDefault.IntDefault && nNewRouteKey > 0)
			{
				ArrayList arrRtAddrKeys = (ArrayList) this.GetStateValue(m_STATE_RouteAddrKeyList);
				bShouldLoad = true;
				// The cast in foreach unboxes each stored value as int, so the saved cell values
				// must be boxed ints. Both components are reused for every key, and Clear runs
				// before each load.
				foreach (int existingRouteAddressKey in arrRtAddrKeys)
				{
					result += objExistingRtAddress.Clear();
					objExistingRtAddress.RouteAddressKey = existingRouteAddressKey;
					result += objExistingRtAddress.LoadByKey();

					if (result.IsSuccess)
					{
						objNewRtAddress.AddressKey.AddressKey = objExistingRtAddress.AddressKey.AddressKey;
						objNewRtAddress.RouteKey.RouteKey = nNewRouteKey;
						objNewRtAddress.Comments = objExistingRtAddress.Comments;
						int nNextIndexNo = NullDefault.IntDefault;
						int nNextSequenceNo = NullDefault.IntDefault;

						// After one failure result stays failed, so later iterations still load
						// but skip the transfer branch.
						result += objNewRtAddress.GetMaxIndexNo(out nNextIndexNo);
						if (result.IsSuccess)
						{
							result += objNewRtAddress.GetMaxSequenceNumber(out nNextSequenceNo);
						}
						
						if (result.IsSuccess)
						{
							// Numbers follow the current maximum, so a maximum index of 7 and a
							// maximum sequence of 12 give 8 and 13.
							objNewRtAddress.IndexNumber = nNextIndexNo + 1;
							objNewRtAddress.SequenceNumber = nNextSequenceNo + 1;
							result += objExistingRtAddress.TransferAddress(objNewRtAddress);
						}
					}
				}
			}

			if (!bShouldLoad)
			{
				// The message's Result is not added, so it cannot turn a success into a failure.
				DisplayMessage("InvalidRouteId");
			}

			if (result.IsSuccess)
			{
				if (bShouldLoad)
				{
					// The window closes with "Refresh" only when result succeeded and a target was
					// valid or the same route was chosen.
					result += CloseModalView(true, "Refresh");
				}
			}

			return result;

		}

		/// <summary>
		/// Loads the route whose RouteID equals the given text through a join and filter. On error
		/// it logs, opens an error box and returns NullDefault.IntDefault.
		/// </summary>
		private int GetRouteKey(string sRouteId)
		{
			Result result = Result.Success;
			int nRouteKey = NullDefault.IntDefault;
			ISolidWasteRoute objRoute = (ISolidWasteRoute)this.NewComponent("Welririx.SolidWasteManagement.SolidWasteRoute", this.CurrentUser);

			if (objRoute != null)
			{
				DBOperativeCollection objJoins = new DBOperativeCollection();
				DBOperativeCollection objFilters = new DBOperativeCollection();
				objJoins.Add(new IDOperativeByCommonID("SolidWasteManagement", "SolidWasteRoute"));
				objFilters.Add(new IDOperativeByCommonID("SolidWasteManagement", "SolidWasteRoute.RouteID", ComparisonOperator.EqualsTo, sRouteId));

				result += objRoute.Load(objJoins, objFilters);
				if (result.IsSuccess)
				{
					nRouteKey = objRoute.RouteKey;
				}
			}
			else
			{
				result += new Result(this, ResultCodesApplet.ComponentIsNull, ResultSeverity.Error, "Route component is null in GetRouteKey");
			}			
			
			if (!result.IsSuccess)
			{
				ServerApplication.LogEntry("GetRouteKey", result);
				this.OpenErrorBox(result);
			}

			return nRouteKey;

		}

        /// <summary>
        /// Collects the colRouteAddressesKey cell value from each selected row. A null grid saves
        /// an empty list, so DefaultOKRule then loops zero times.
        /// </summary>
        public void SaveAddrKeyList(GridState gState)
        {
            ArrayList arrRtAddrKeys = new ArrayList();
            if (gState != null)
            {
                foreach (GridState.GridRow row in gState.SelectedRows)
                {
                    foreach (GridState.GridCell cell in row.Cells)
                    {
                        if (cell.Column.ID.Equals("colRouteAddressesKey"))
                        {
                            arrRtAddrKeys.Add(cell.Value);
                            // Only the first matching cell in a row is taken.
                            break;
                        }
                    }
                }
            }
            this.SaveStateValue(m_STATE_RouteAddrKeyList, arrRtAddrKeys);
        }

		// add a message to the message box
		private Result DisplayMessage(string sMsgID)
		{
			Result result = Result.Success;
			string sMessage = null;
			// Without a string table nothing is loaded and no box is shown, yet success is
			// returned.
			if (ServerApplication.Strings != null)
			{
				result += ServerApplication.Strings.LoadLocalString(ref sMessage, this, sMsgID, new string[0]);
			}
			// An empty or missing local string opens no message box.
			if (result.IsSuccess && sMessage != null && sMessage.Length > 0)
			{
				result += this.OpenMessageBox(sMessage);
			}
			return result;
		}

		/// <summary>
		/// Codes attached to Results created by this applet; ComponentIsNull is the one used here.
		/// </summary>
		public struct ResultCodesApplet
		{
			public static long ComponentIsNullFromCompList   = 0;
			public static long LoadError                     = 1;
			public static long ObjectIsNull                  = 2;
			public static long ComponentIsNull               = 3;
		}

		#endregion

	}
}
