using System;

using Welririx.UI.Web.Controls;

namespace Welririx.SolidWasteManagement
{
	/// <summary>
	/// Links under a route's address grid: modify sequence numbers and transfer addresses.
	/// </summary>
	public class SolidWasteModifyLabels : System.Web.UI.UserControl
	{
		protected Welririx.UI.Web.Controls.Label lblModifySeqNum;
		protected Welririx.UI.Web.Controls.Label lblTransferAddresses;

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
			this.lblModifySeqNum.Text = "Modify Sequence Numbers";
			this.lblTransferAddresses.Text = "Transfer Addresses";
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
