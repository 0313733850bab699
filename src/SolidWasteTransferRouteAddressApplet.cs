/*
 * A modal dialog tells the user that an address already belongs to another route and lets them
 * transfer it, skip it or stop. InitView stores the existing route-address key and the target
 * route key, then opens the page. InitialLoad fills two labels by loading the route address, the
 * address text and both route IDs. Each button closes the window and hands a
 * SolidWasteRouteAddressTask value back to the caller; closing the window counts as Stop.
 */
using System;
using System.Text;
using Welririx.Core;
using Welririx.Core.Exceptions;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Property;
using Welririx.Config;
using Welririx.ServerApp.Admin;
using Welririx.ServerApp.AutoNumber;
using Welririx.Security;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Commands;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Layout;
using Welririx.UI.Web.Applets;

namespace Welririx.SolidWasteManagement 
{
	/// <summary>
	/// This dialog returns only Transfer, Skip or Stop through CloseModalView.
	/// </summary>
	public enum SolidWasteRouteAddressTask	{None = 1, Transfer = 2, Skip = 3, Stop = 4, Add = 5}
	
	public class SolidWasteTransferRouteAddressApplet : ChildVisualApplet
	{

		#region variables
		/// <summary>
		/// State keys holding the two ints passed to InitView and read back in SetLabels.
		/// </summary>
		private const string m_STATE_ExistRouteAddrKey = "ExistRouteAddrKey";
		private const string m_STATE_RouteKey = "RouteKey";
		#endregion


		#region properties
		protected override string PageUrl
		{
			get
			{
				return this.PagePath + "/SolidWasteTransferRouteAddress.aspx";
			}
		}

		public SolidWasteTransferRouteAddressApplet() 
		{	
		}

		#endregion

		#region core methods
		protected override Result SetDefaultValues() 
		{
			Result result = base.SetDefaultValues();
			return result;
		}
	
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			// Clears both keys so a later opening does not show labels for the previous address.
			this.ClearStateValue(m_STATE_ExistRouteAddrKey);
			this.ClearStateValue(m_STATE_RouteKey);
		}

		#endregion

		#region rules

		public Result InitView(int iExistRouteAddrKey, int iRouteKey)
		{
			Result result = Result.Success;
			// Both keys are saved before the window opens, because InitialLoad calls SetLabels,
			// which reads them.
			this.SaveStateValue(m_STATE_ExistRouteAddrKey, iExistRouteAddrKey);
			this.SaveStateValue(m_STATE_RouteKey, iRouteKey);
			result += OpenModalWindow(PageUrl, 475, 386, "Problem Inserting Address");

			return result;
		}

		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();

			// A failed label load is added to InitialLoad's result, so the caller sees it.
			result += SetLabels();
			return result;
		}

		public Result OnClickTransfer()
		{
			Result result = Result.Success;
			result += CloseModalView(true, SolidWasteRouteAddressTask.Transfer);
			return result;
		}

		public Result OnClickSkip()
		{
			Result result = Result.Success;
			result += CloseModalView(true, SolidWasteRouteAddressTask.Skip);
			return result;
		}

		public Result OnClickStop()
		{
			Result result = Result.Success;
			result += CloseModalView(true, SolidWasteRouteAddressTask.Stop);
			return result;
		}
	
		/// <summary>
		/// Dismissing the window has the same effect as the Stop button.
		/// </summary>
		public Result OnCloseRule()
		{
			Result result = Result.Success;
			result += CloseModalView(true, SolidWasteRouteAddressTask.Stop);
			return result;
		}
		
		// set the labels with the address and route info
		private Result SetLabels()
		{
			Result result = Result.Success;
			int nAddressKey = 0;
			int nExistingRouteKey = 0;
			string sAddress = string.Empty;
			string sExistingRouteId = string.Empty;
			string sNewRouteId = string.Empty;

			Label lblMeterExists = (Label) FindControl("lblMeterExists");
			Label lblTransferMeter = (Label) FindControl("lblTransferMeter");
			ISolidWasteRouteAddress objExistingRtAddress = (ISolidWasteRouteAddress)this.NewComponent("Welririx.SolidWasteManagement.SolidWasteRouteAddress", this.CurrentUser);
			if (objExistingRtAddress != null)
			{
				// The key passed to InitView picks the route address whose address and current
				// route are shown.
				objExistingRtAddress.RouteAddressKey = Converter.CastToInt(this.GetStateValue(m_STATE_ExistRouteAddrKey));
				result += objExistingRtAddress.LoadByKey();
			}
			else
			{
				result += new Result(this, ResultCodesApplet.ComponentIsNull, ResultSeverity.Error, "RouteAddress component is null in SetLabels");
			}

			// Each stage runs only while result succeeds, so one failed load leaves both labels
			// unset.
			if (result.IsSuccess)
			{
				nAddressKey = objExistingRtAddress.AddressKey.AddressKey;
				nExistingRouteKey = objExistingRtAddress.RouteKey.RouteKey;
			}
			
			if (result.IsSuccess)
			{
				IAddress objAddress = (IAddress) this.NewComponent("Welririx.Property.Address", this.CurrentUser);
				if (objAddress != null)
				{
					objAddress.AddressKey = nAddressKey;
					result += objAddress.LoadByKey();
				}
				else
				{
					result += new Result(this, ResultCodesApplet.ComponentIsNull, ResultSeverity.Error, "Address component is null in SetLabels");
				}
				
				if (result.IsSuccess)
				{
					// AsString writes the address as display text into sAddress.
					result += objAddress.AsString(out sAddress);
				}
			}
			
			if (result.IsSuccess)
			{
				ISolidWasteRoute objRoute = (ISolidWasteRoute)this.NewComponent("Welririx.SolidWasteManagement.SolidWasteRoute", this.CurrentUser);
				if (objRoute != null)
				{
					objRoute.RouteKey = nExistingRouteKey;
					result += objRoute.LoadByKey();
					if (result.IsSuccess)
					{
						sExistingRouteId = objRoute.RouteID;
					}
					
					// One route object is cleared and reused for the target route. Because result
					// accumulates, a failed first load also leaves sNewRouteId unset, even though
					// the second load runs.
					result += objRoute.Clear();
					objRoute.RouteKey = Converter.CastToInt(this.GetStateValue(m_STATE_RouteKey));
					result += objRoute.LoadByKey();
					if (result.IsSuccess)
					{
						sNewRouteId = objRoute.RouteID;
	
					}

				}
				else
				{
					result += new Result(this, ResultCodesApplet.ComponentIsNull, ResultSeverity.Error, "Route component is null in SetLabels");
				}
			}
			
			if (result.IsSuccess)
			{
				///////////////////////////////////////////////////////////////
				//Set the first label with address and route info in it
				StringBuilder sb = new StringBuilder();
				sb.Append("Address ");
				// The address and route IDs are encoded, as the label renders its text as HTML.
				sb.Append("<font color=\"red\"><b>");
				sb.Append(System.Web.HttpUtility.HtmlEncode(sAddress));
				sb.Append("</b></font>");

				sb.Append(" is currently a member of ");
				sb.Append(System.Web.HttpUtility.HtmlEncode(sExistingRouteId));
				sb.Append(".");

				// With address A, existing route R1 and target R2, the labels read "Address A is
				// currently a member of R1." and "Transfer this address from R1 to R2."
				lblMeterExists.Text = sb.ToString();

				StringBuilder sb2 = new StringBuilder();
				sb2.Append("Transfer this address from ");
				sb2.Append(System.Web.HttpUtility.HtmlEncode(sExistingRouteId));
				sb2.Append(" to ");
				sb2.Append(System.Web.HttpUtility.HtmlEncode(sNewRouteId));
				sb2.Append(".");

				lblTransferMeter.Text = sb2.ToString();
			}
			return result;
		}


		/// <summary>
		/// Codes attached to Results created here; only ComponentIsNull is used in this applet.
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
