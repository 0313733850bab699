namespace Welririx.SolidWasteManagement
{
	using System;

	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using ASP = System.Web.UI.WebControls;

	/// <summary>
	/// Page hosting the Solid Waste address search.
	/// </summary>
	public class SolidWasteAddressSearch : Welririx.UI.Web.Controls.Page
	{
		/// <summary>
		/// Control fields bound by ID to the markup; the applet reads ebArea, ebSubDivisionCode and
		/// gridAddr through decorated names, so IDs must stay in step with it.
		/// </summary>
		protected Welririx.UI.Web.Controls.NavigationBar navBar;
		protected Welririx.UI.Web.Controls.GroupArea GroupArea1;
		protected Welririx.UI.Web.Controls.DropDownItem dropDownItem1;
		protected Welririx.UI.Web.Controls.DropDownItem dropDownItem2;
		protected Welririx.UI.Web.Controls.DropDownItem dropDownItem3;
		protected Welririx.UI.Web.Controls.Label Label1;
		protected Welririx.UI.Web.Controls.GridColumn gcAddress;
		protected Welririx.UI.Web.Controls.GridColumn gcPosition;
		protected Welririx.UI.Web.Controls.GridColumn gcArea;
		protected Welririx.UI.Web.Controls.GridColumn gcSubDiv;
		protected Welririx.UI.Web.Controls.DropDownBox ddLoadStreetNo;
		protected Welririx.UI.Web.Controls.EditBox ebSubDivisionCode;
		protected Welririx.UI.Web.Controls.EditBox ebArea;
		protected Welririx.UI.Web.Controls.GridColumn gcAddressKey;
		protected Welririx.UI.Web.Controls.UserControlContainer uccAddressSearchGrid;
		protected Welririx.UI.Web.Controls.Button btnAppendToRoute;
		protected Welririx.UI.Web.Controls.Label lblSelectAll;
		protected Welririx.UI.Web.Controls.Label lblClearAll;
		protected Welririx.UI.Web.Controls.UserControlContainer AddressSearchControl;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// InitializeComponent runs before base.OnInit so the Load handler is attached before the
		/// page lifecycle continues.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
