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
using Welririx.UI.Web.Localization;

namespace Welririx.SolidWasteManagement

{
	/// <summary>
	///		Summary description for SolidWasteRouteIdPopup.
	/// </summary>
	public class SolidWasteRouteIdPopup : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.EditBox ebDescription;
		/// <summary>
		/// The search layout and gridRoute are filled by the base search applet; the column ids are
		/// expected to match the route search fields.
		/// </summary>
		protected Welririx.UI.Web.Controls.SearchGridLayout SearchGridLayout1;
		protected Welririx.UI.Web.Controls.GridColumn gcRouteId;
		protected Welririx.UI.Web.Controls.GridColumn gcDescription;
		protected Welririx.UI.Web.Controls.GridColumn gcCycle;
		protected Welririx.UI.Web.Controls.GridColumn gcLastCompleted;
		protected Welririx.UI.Web.Controls.GridColumn gcNextScheduled;
		protected Welririx.UI.Web.Controls.GridColumn gcRouteKey;
		protected Welririx.UI.Web.Controls.Grid gridRoute;
		protected Welririx.UI.Web.Controls.EditBox ebRouteId;

		/// <summary>
		/// There is no load logic here; searching and filling the grid are handled by
		/// SolidWasteRouteIdPopupApplet.
		/// </summary>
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
