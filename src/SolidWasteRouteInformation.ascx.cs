/*
 * Declares the controls of the route information user control: route ID, description and time
 * boxes, seven day check boxes, a field group and two containers that the route applet fills at
 * run time.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Search;
using Welririx.UI;
using Welririx.UI.ClientControls;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Localization;

namespace Welririx.SolidWasteManagement

{
	/// <summary>
	///		Summary description for SolidWasteRouteInformation.
	/// </summary>
	public class SolidWasteRouteInformation : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		protected Welririx.UI.Web.Controls.Label label1;
		protected Welririx.UI.Web.Controls.EditBox ebRouteTime;
		/// <summary>
		/// The route applet fills this container with the modify labels control when the address
		/// grid has rows, and with a blank control otherwise.
		/// </summary>
		protected Welririx.UI.Web.Controls.UserControlContainer uccShowHideLabels;
		/// <summary>
		/// When a route opens for modification, the route applet finds this group by name and
		/// disables its direct EditBox, DropDownBox and CheckBox children.
		/// </summary>
		protected Welririx.UI.Web.Controls.GroupArea gaRouteFields;
		/// <summary>
		/// Receives SolidWasteRouteGrid.ascx through SwapView; the address grid exists only after
		/// that swap.
		/// </summary>
		protected Welririx.UI.Web.Controls.UserControlContainer uccRouteGrid;
		protected Welririx.UI.Web.Controls.CheckBox cbSunday;
		protected Welririx.UI.Web.Controls.CheckBox cbMonday;
		protected Welririx.UI.Web.Controls.CheckBox cbTuesday;
		protected Welririx.UI.Web.Controls.CheckBox cbWednesday;
		protected Welririx.UI.Web.Controls.CheckBox cbThursday;
		protected Welririx.UI.Web.Controls.CheckBox cbFriday;
		protected Welririx.UI.Web.Controls.CheckBox cbSaturday;
		protected Welririx.UI.Web.Controls.TextTemplate ttDaysofWeek;
		protected Welririx.UI.Web.Controls.EditBox ebRouteId;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
