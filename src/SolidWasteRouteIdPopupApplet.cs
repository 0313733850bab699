/*
 * Search applet for choosing a solid waste route on the page SolidWasteRouteIdPopup.ascx. When a
 * route ID is given, InitView starts the search filtered to routes whose ID starts with that text;
 * otherwise it opens without that filter.
 */
using System;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Search;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.SolidWasteManagement
{
	#region SolidWasteRouteIdPopupApplet
	//-----------------------------------------------------
	//	SolidWasteRouteIdPopupApplet
	//-----------------------------------------------------
	public class SolidWasteRouteIdPopupApplet : SearchApplet
	{
		#region Result codes
		// Usage: use when a component is null after getting it from comp list.
		public struct ResultCodesApplet
		{
			public static long ComponentIsNull;
		}
		#endregion Result codes

		#region Construction
		protected override string PageUrl
		{ get { return PagePath + "/SolidWasteRouteIdPopup.ascx"; } }
		#endregion Construction

		protected override Result SetDefaultValues()
		{
			Result res = base.SetDefaultValues();

			// Registered as "Route" whatever the base defaults return.
			CompList.Add("Welririx.SolidWasteManagement.SolidWasteRoute", "Route");

			return res;
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
		}

		public Result InitView(string sRouteId)
		{
			Result res = Result.Success;

			// For example, "R1" matches routes R1, R10 and R1A through the StartsWith comparison
			// on SolidWasteRoute.RouteID. A null or empty ID takes the unfiltered call.
			if (sRouteId != null && sRouteId.Length > 0)
			{
				DBOperativeCollection opCol = new DBOperativeCollection();
				opCol.Add(new IDOperativeByCommonID("SolidWasteManagement", 
					"SolidWasteRoute.RouteID", ComparisonOperator.StartsWith, sRouteId));
				res += base.InitView(true, true, PageUrl, opCol);
			}
			else
			{
				res += base.InitView(true, false, PageUrl);
			}

			return res;
		}

		#region Search handlers
		//---------------------------------------------------------------

		protected override Result InitialLoad()
		{
			Result res = base.InitialLoad();

			return res;
		}

		#endregion Search handlers
	}
	#endregion
}
