using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.Data.Stateless;
using Welririx.Core.Diagnostics;
using Welririx.Core.Get;
using Welririx.Core.Set;
using Welririx.Core.Sql;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.SolidWasteManagement
{
	/// <summary>
    /// Description of SolidWasteComments.
	/// </summary>
	public class SolidWasteComments : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.GroupArea gaComments;
		protected Welririx.UI.Web.Controls.EditBox ebComments;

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
			// Calls InitializeComponent before base.OnInit so Page_Load is subscribed before Load
			// is raised.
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
