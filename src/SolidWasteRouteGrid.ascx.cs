using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Abstract;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI;
using Welririx.UI.ClientControls;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Localization;

namespace Welririx.SolidWasteManagement

{
	/// <summary>
	///		Summary description for SolidWasteRouteGrid.
	/// </summary>
	public class SolidWasteRouteGrid : System.Web.UI.UserControl
	{
	

		#region Web Form Designer generated code
		protected Welririx.UI.Web.Controls.GridColumn colWaterMeterKey;
		protected Welririx.UI.Web.Controls.GridColumn colHighRegister;
		protected Welririx.UI.Web.Controls.GridColumn colLowRegisterKey;
		protected Welririx.UI.Web.Controls.GridColumn colHighRegisterKey;
		/// <summary>
		/// This id is looked up by name as "gridAddresses" through FindControl and
		/// GetDecoratedName, so renaming it breaks loading the grid.
		/// </summary>
		protected Welririx.UI.Web.Controls.Grid gridAddresses;
		protected Welririx.UI.Web.Controls.GroupArea gaRouteAddresses;

		/// <summary>
		/// InitializeComponent must run before base.OnInit so that Page_Load is already wired when
		/// the framework starts the load events.
		/// </summary>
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

		private void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
