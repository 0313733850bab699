using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.UI.Web.Controls;

namespace Welririx.SolidWasteManagement
{
	/// <summary>
	/// Description of SolidWasteMain.
	/// </summary>
	public class SolidWasteMain : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.Splitter spWaterMeterRoute;
		protected Welririx.UI.Web.Controls.GroupBox gbCycle;
		protected Welririx.UI.Web.Controls.GroupBox gbRoute;
		protected Welririx.UI.Web.Controls.UserControlContainer uccRoute;
		protected Welririx.UI.Web.Controls.MenuCommand menuCommand1;
		protected Welririx.UI.Web.Controls.Tree trRoutes;
		protected Welririx.UI.Web.Controls.NavigationBar navBar;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
            // Set on every load, including postbacks, so the header title stays fixed.
            HeaderTitle = "Solid Waste Routes";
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
