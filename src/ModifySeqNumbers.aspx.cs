using System;

using Welririx.UI.Web.Controls;

namespace Welririx.SolidWasteManagement
{
	/// <summary>
	/// Page listing a route's addresses with their sequence numbers for editing.
	/// </summary>
	public class ModifySeqNumbers : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.NavigationBar navBar;
		protected Welririx.UI.Web.Controls.Grid gridSeqNumbers;
		protected Welririx.UI.Web.Controls.GridColumn colRouteAddressesKey;
		protected Welririx.UI.Web.Controls.GridColumn colAddress;
		protected Welririx.UI.Web.Controls.GridColumn colSeqNumber;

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
