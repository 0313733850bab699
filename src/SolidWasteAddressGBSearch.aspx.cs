using System;

using Welririx.UI.Web.Controls;

namespace Welririx.SolidWasteManagement
{
	/// <summary>
	/// Page hosting the Solid Waste address search for GB addresses (by area and subdivision).
	/// </summary>
	public class SolidWasteAddressGBSearch : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar navBar;
		protected Welririx.UI.Web.Controls.GroupArea GroupArea1;
		protected Welririx.UI.Web.Controls.EditBox ebArea;
		protected Welririx.UI.Web.Controls.EditBox ebSubDivisionCode;
		protected Welririx.UI.Web.Controls.UserControlContainer uccAddressSearchGrid;
		protected Welririx.UI.Web.Controls.Button btnAppendToRoute;
		protected Welririx.UI.Web.Controls.Label lblSelectAll;
		protected Welririx.UI.Web.Controls.Label lblClearAll;
		protected Welririx.UI.Web.Controls.UserControlContainer AddressSearchControl;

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
