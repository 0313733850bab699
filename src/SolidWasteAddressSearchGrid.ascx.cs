using System;
using Welririx.Core;
using Welririx.Core.UserMetadata;
using Welririx.Core.UserMetadata.Client.Web;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.SolidWasteManagement
{
	/// <summary>
	/// User control swapped into uccAddressSearchGrid by the applet's InitialLoad. It holds the
	/// gridAddr control, which the applet reads as GridState by that name.
	/// </summary>
	public class SolidWasteAddressSearchGrid : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.GroupArea GroupArea1;
		protected Welririx.UI.Web.Controls.GridColumn gcAddressKeyPosition;
		protected Welririx.UI.Web.Controls.Grid gridAddr;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		protected override void OnInit(EventArgs e)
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
	}
}
