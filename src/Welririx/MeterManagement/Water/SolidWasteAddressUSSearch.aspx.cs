/*
 * Code-behind for the address search page. It declares the controls that the search applet reads
 * by name: the area and subdivision boxes, the street-number drop-down, the address grid columns,
 * the append button, the select-all and clear-all labels, and the containers for the address
 * search control and the results grid. Page_Load does nothing.
 */
using System;
using System.ComponentModel;
using System.Web;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.UserMetadata;
using Welririx.Core.UserMetadata.PresentationLogic;
using Welririx.Core.UserMetadata.Client.Web;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.MeterManagement.Water
{
	public class SolidWasteAddressUSSearch : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar navBar;
		protected Welririx.UI.Web.Controls.GroupArea  GroupArea1;
		protected Welririx.UI.Web.Controls.DropDownItem dropDownItem1;
		protected Welririx.UI.Web.Controls.DropDownItem dropDownItem2;
		protected Welririx.UI.Web.Controls.DropDownItem dropDownItem3;
		protected Welririx.UI.Web.Controls.Label Label1;
		protected Welririx.UI.Web.Controls.GridColumn gcAddress;
		protected Welririx.UI.Web.Controls.GridColumn gcPosition;
		protected Welririx.UI.Web.Controls.GridColumn gcArea;
		protected Welririx.UI.Web.Controls.GridColumn gcSubDiv;
		/// <summary>
		/// Its selected value is compared with "Even" and "Odd" in LoadSearchGrid.
		/// </summary>
		protected Welririx.UI.Web.Controls.DropDownBox ddLoadStreetNo;
		protected Welririx.UI.Web.Controls.EditBox ebSubDivisionCode;
		protected Welririx.UI.Web.Controls.EditBox ebArea;
		protected Welririx.UI.Web.Controls.GridColumn gcAddressKey;
		/// <summary>
		/// InitialLoad swaps the results grid user control into this container.
		/// </summary>
		protected Welririx.UI.Web.Controls.UserControlContainer uccAddressSearchGrid;
		protected Welririx.UI.Web.Controls.Button btnAppendToRoute;
		protected Welririx.UI.Web.Controls.Label lblSelectAll;
		protected Welririx.UI.Web.Controls.Label lblClearAll;
		protected Welririx.UI.Web.Controls.UserControlContainer AddressSearchControl;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs first so the Load handler is attached before base
			// initialization.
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
	}
}
