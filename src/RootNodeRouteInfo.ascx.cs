using System;

using Welririx.UI.Web.Controls;

namespace Welririx.SolidWasteManagement
{
	/// <summary>
	/// Lists every route of the loaded route collection, keyed by RouteKey, when the root node is selected.
	/// </summary>
	public class RootNodeRouteInfo : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Grid grSolidWasteRoutes;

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
			this.grSolidWasteRoutes.DataMember = "SolidWasteRouteCollection";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
