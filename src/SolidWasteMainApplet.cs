/*
 * Shows solid waste routes in the "trRoutes" tree and swaps detail views into "uccRoute" when a
 * node is clicked. Clicking the root loads the route collection into a grid view. Clicking a
 * "Route_<key>" node loads that route into the shared CompList route component, swaps in the route
 * information view and fills the addresses grid from a direct SQL query plus a per-row address
 * lookup. Create, address search, sequence-number, modify-address and transfer actions open child
 * applets, and their close callbacks rebuild the tree or reload the grid. Save and the address
 * handlers work on whichever route the last node click loaded. The "nbSave" button is disabled
 * after loads and saves, and enabled after text changes.
 */
using System;
using System.Data;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

using Welririx.Property;

namespace Welririx.SolidWasteManagement
{
        /// <summary>
        /// Applet for the route tree page; its public Result methods are handlers called by name,
        /// for example "OnSelectCreateRoute" from the root context menu.
        /// </summary>
        public class SolidWasteMainApplet : VisualApplet
    {
        /// <summary>
        /// CompList IDs under which SetDefaultValues registers the route and route collection
        /// components; handlers fetch those instances back by these IDs.
        /// </summary>
        const string m_Route						= "SolidWasteRoute";
        const string m_RouteCollection				= "SolidWasteRouteCollection";
        const string m_RootNodeID					= "Root";
        /// <summary>
        /// A route node ID is this prefix plus the route key, so key 42 gives "Route_42";
        /// OnClickNode parses the key back from the text after the first underscore.
        /// </summary>
        const string m_RouteNodeIDPrefix			= "Route_";
        const string m_RouteAddr					= "RouteAddresses";
        const string m_RouteAddrColl				= "RouteAddressesCollection";
		/// <summary>
		/// State keys removed in CleanUpStateSettings; of the three, only RefreshTree is written in
		/// this class, by OnSaveRoute.
		/// </summary>
		const string m_STATE_SolidWasteRouteTask	= "SolidWasteRouteTask";
		const string m_STATE_RouteAddrTask			= "SolidWasteRouteAddressTask";
		const string m_STATE_RefreshTree			= "RefreshTree";

		/// <summary>
		/// Codes for Results that this applet raises itself, numbered 0 to 3; they are static
		/// fields, not constants.
		/// </summary>
		public struct ResultCodesApplet
		{
			public static long ComponentIsNullFromCompList = 0;
			public static long LoadError = 1;
			public static long ObjectIsNull = 2;
			public static long ComponentIsNull = 3;
		}

		protected override string PageUrl
		{
			get
			{
				return this.PagePath + "/SolidWasteMain.aspx";
			}
		}

		public SolidWasteMainApplet() : base() {}

		protected override Result SetDefaultValues()
		{
			// The validation mode is set before the base defaults run, and the two components are
			// registered only if the base call succeeded.
			this.PageValidationMode = PageValidationMode.IgnoreCtrlsWithEditParKey;
			Result oResult = base.SetDefaultValues();
			if (oResult.IsSuccess)
			{
				this.CompList.Add("Welririx.SolidWasteManagement.SolidWasteRoute", m_Route);
				this.CompList.Add("Welririx.SolidWasteManagement.SolidWasteRouteCollection", m_RouteCollection);
			}
			return oResult;
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
            this.ClearStateValue(m_STATE_SolidWasteRouteTask);
            this.ClearStateValue(m_STATE_RouteAddrTask);
            this.ClearStateValue(m_STATE_RefreshTree);
		}

		public override Result InitView()
		{
			Result oResult;

			oResult = this.SetViewPage(this.PageUrl);

			return oResult;
		}

		protected override Result InitialLoad()
		{
			// Tree building runs only after a successful base load, and the route nodes only after
			// the root menu succeeded; the save button is disabled whatever the outcome.
			Result oResult = base.InitialLoad();

			if (oResult.IsSuccess)
			{
                // Add context menu to root
                oResult += AddContextMenu(m_RootNodeID);

                if (oResult.IsSuccess)
                {
                    // Add Route nodes
                    oResult += AddRouteNodes(m_RootNodeID);
                }
			}

            oResult += this.Page.AddCommand(new CmdSetInternalButtonDisabled("navBar", "nbSave", true));
			return oResult;
		}

		protected override Result InitialLoad(string id)
		{
			Result oResult = base.InitialLoad(id);
			oResult += this.Page.AddCommand(new CmdSetInternalButtonDisabled("navBar", "nbSave", true));

			return oResult;
		}

		public Result OnClickNode()
		{
			Result oResult = Result.Success;
			// If the tree control posted no selection state, nothing runs and success is returned.
			TreeSelectionState oTreeStorage = GetControlValue("trRoutes") as TreeSelectionState;

			if (oTreeStorage != null){
				string strParentNodeId = oTreeStorage.ActionNodeId;
				ISolidWasteRouteCollection oSolidWasteRouteColl = this.CompList.GetByID(m_RouteCollection) as ISolidWasteRouteCollection;
				if (oSolidWasteRouteColl != null)
				{
					// The collection is cleared on every click, for the root and for route nodes
					// alike, before the branch is chosen.
					oResult += oSolidWasteRouteColl.Clear();
				}
				else
				{
					oResult += new Result(this, ResultCodesApplet.ComponentIsNullFromCompList, ResultSeverity.Error, "RouteCollection Component is null in OnClickNode");
				}

				if (oResult.IsSuccess && strParentNodeId.Equals(m_RootNodeID))
				{
					// display route information 
					oSolidWasteRouteColl.SetOrderBy("RouteID", OrderByDirection.Ascending);
					oSolidWasteRouteColl.MaxCollectionRecords = 0;
					oResult += oSolidWasteRouteColl.Load();
					
					// load the data into a information view with a grid
					if (oResult.IsSuccess)
					{
						oResult += this.SwapView("uccRoute", this.PagePath + "/RootNodeRouteInfo.ascx");
						oResult += this.Page.AddCommand(new CmdSetInternalButtonDisabled("navBar", "nbSave", true));
					}
				}
				else if (oResult.IsSuccess && strParentNodeId.StartsWith(m_RouteNodeIDPrefix))
				{
					// Worked example: for "Route_42", IndexOf("_") is 5, Substring(6) is "42", and
					// CastToInt yields 42.
					int iRouteKey = Converter.CastToInt(strParentNodeId.Substring(strParentNodeId.IndexOf("_") + 1));

					ISolidWasteRoute oSolidWasteRoute = this.CompList.GetByID(m_Route) as ISolidWasteRoute;
					if (oSolidWasteRoute != null)
					{
						// Setting the key and then calling LoadByKey leaves this shared component
						// holding the clicked route, which DefaultSaveRule and the address
						// handlers later read.
						oSolidWasteRoute.RouteKey = iRouteKey;
						oResult += oSolidWasteRoute.LoadByKey();
					}
					else
					{
						oResult += new Result(this, ResultCodesApplet.ComponentIsNullFromCompList, ResultSeverity.Error, "Route Component is null in OnClickNode");
					}

					if (oResult.IsSuccess)
					{
						oResult += this.SwapView("uccRoute", this.PagePath + "/SolidWasteRouteInformation.ascx");
						oResult += this.Page.AddCommand(new CmdSetInternalButtonDisabled("navBar", "nbSave", true));

						if (oResult.IsSuccess)
						{
							// This runs only once the route information view is in place, because
							// it swaps a grid view into that view and then fills its addresses
							// grid.
							oResult += LoadRouteInformationForModify();
						}
					}
					else
					{
						// If the route could not be loaded, a blank view replaces the detail area
						// and save stays disabled.
						oResult += this.SwapView("uccRoute", this.PagePath + "/SolidWasteBlank.ascx");
						oResult += this.Page.AddCommand(new CmdSetInternalButtonDisabled("navBar", "nbSave", true));
					}
				}
			}
			return oResult;
		}

		public Result OnTextChanged()
		{
			Result oResult = Result.Success;

			// Marks the page dirty; ShowHideModifyTransferLabels re-enables save after a grid
			// reload only while this flag is false.
			this.IsClean = false;
			oResult += this.Page.AddCommand(new CmdSetInternalButtonDisabled("navBar", "nbSave", false));

			return oResult;
		}

		public Result AddChildNodes()
		{
			Result oResult = Result.Success;
			TreeSelectionState oTreeStorage = GetControlValue("trRoutes") as TreeSelectionState;

			if (oTreeStorage != null){
				string strParentNodeId = oTreeStorage.ActionNodeId;
				// Only expanding the root adds children; route nodes are created with
				// MightHaveChildren false.
				if (strParentNodeId.Equals(m_RootNodeID))
				{
					oResult += AddRouteNodes(strParentNodeId);
				}
			}
			return oResult;
		}

		public Result OnRouteRowDeleted()
		{
			Result oResult = Result.Success;

			object oSWGrid = GetControlValue(GetDecoratedName("grSolidWasteRoutes"));
			if(oSWGrid != null)
			{
				GridState oGridState	= (GridState) oSWGrid;
                // Rows deleted in the routes grid are removed through the route collection
                // component, and the tree is then rebuilt from the database.
                oResult += DeleteGridRows(oGridState, m_RouteCollection);
				
				if (oResult.IsSuccess)
				{
					//Refresh the solid waste route tree
					oResult += AddRouteNodes(m_RootNodeID);
				}
			}
			return oResult;
		}

		public Result OnSelectCreateRoute()
		{
			Result oResult = Result.Success;
			TreeSelectionState oTreeStorage = GetControlValue("trRoutes") as TreeSelectionState;

			if (oTreeStorage != null){
				// Opens the route applet in Create mode with key 0, because no route exists yet;
				// OnRouteAppletClose handles the close.
				oResult += CallChildApplet("Welririx.SolidWasteManagement.SolidWasteRouteApplet", new EventDelegate(OnRouteAppletClose), SolidWasteRouteTask.Create, 0);
			}
			return oResult;
		}

		public Result OnRouteAppletClose(params object[] arrInfo)
		{
			Result oResult = Result.Success;

			// The tree is rebuilt only when the child returns "Refresh" as its first value; any
			// other close leaves the tree as it is.
			if (arrInfo != null && arrInfo.Length > 0 && arrInfo[0].ToString().Equals("Refresh"))
			{
				// Update the tree node
				oResult += AddRouteNodes(m_RootNodeID);

				if (oResult.IsSuccess)
				{
					oResult += this.Page.AddCommand(new CmdSetInternalButtonDisabled("navBar", "nbSave", true));
				}
			}
			return oResult;
		}

		private Result AddRouteNodes(string sParentNodeId)
		{
			Result oResult = Result.Success;
			int iRouteKey = 0;

			DBOperativeCollection oKeysList							= new DBOperativeCollection();
			DBOperativeCollection oFilterList						= new DBOperativeCollection();
			DBOperativeCollection oOrderList						= new DBOperativeCollection();
			// Selects only the RouteKey column for every route, with an empty filter list, ordered
			// by RouteID ascending.
			oKeysList.Add(new IDOperativeByCommonID("SolidWasteManagement", "SolidWasteRoute.RouteKey"));
			oOrderList.Add(new IDOperativeByCommonID("SolidWasteManagement", "SolidWasteRoute.RouteID", OrderByDirection.Ascending));

			CDBSchema oRSchema						= null;
			DataSource oRDataSource					= new DataSource();
			SchemaLoader oRLoader					= new SchemaLoader(this.CurrentUser.GetProvider());
			// The schema comes from the common ID "SolidWasteRoute", and the data source runs its
			// select only if schema generation and Init both succeeded.
			oResult += oRLoader.GenerateSchemaByCommonID("SolidWasteManagement", m_Route, ref oRSchema);
			if (oResult.IsSuccess)
			{
				oResult += oRDataSource.Init(oRSchema, this.CurrentUser.GetProvider());
			}

			DataSet oRouteSet						= null;
			if (oResult.IsSuccess)
			{
				oResult += oRDataSource.Select(oKeysList, oFilterList, oOrderList, out oRouteSet);
			}


			// A single route component is reused for every row, and it is cleared before each
			// load.
			ISolidWasteRoute oRoute					= (ISolidWasteRoute) NewComponent("Welririx.SolidWasteManagement.SolidWasteRoute", this.CurrentUser);
			if (oRoute == null)
			{
				oResult += new Result(this, ResultCodesApplet.ComponentIsNull, ResultSeverity.Error, "Route Component is null in AddRouteNodes");
			}

			if (oResult.IsSuccess)
			{
				// The parent node is reset before any child is added, so repeated calls after a
				// create, delete or refresh rebuild the list.
				oResult += this.Page.AddCommand(new CmdResetNode("trRoutes", sParentNodeId));
			}

			// When no routes are found, the parent is still reset and stays without children.
			if (oResult.IsSuccess && oRouteSet != null && oRouteSet.Tables.Count > 0 && oRouteSet.Tables[0].Rows.Count > 0)
			{
				string strRouteID;
				string strKey;
				string strRouteNodeId;
				TreeNodeWeb nodeWeb;

				foreach (DataRow oRow in oRouteSet.Tables[0].Rows)
				{
					oResult += oRoute.Clear();
					
					// Column 0 is RouteKey, the only selected column; the full load supplies the
					// RouteID that is shown as the node text.
					oRoute.RouteKey		= Converter.CastToInt(oRow[0]);
					oResult += oRoute.LoadByKey();
					// The first failed load stops the loop, and the nodes added before it stay in
					// the tree.
					if (!oResult.IsSuccess)
						break;

					strRouteID			= oRoute.RouteID;
                    iRouteKey           = oRoute.RouteKey;

					strRouteNodeId		= m_RouteNodeIDPrefix + iRouteKey.ToString();
					nodeWeb				= new TreeNodeWeb(strRouteNodeId, strRouteID);
					nodeWeb.MightHaveChildren		= false;
					nodeWeb.IconUrl					= "none";

					oResult += this.Page.AddCommand(new CmdAddTreeNode("trRoutes", sParentNodeId, nodeWeb));

					// Context menu for each node
					if (oResult.IsSuccess)
					{
						oResult += AddContextMenu(strRouteNodeId);

					}
				}
			}
			return oResult;
		}

		private Result AddContextMenu(string sNodeId)
		{
			Result oResult = Result.Success;
			MenuCommandCollection items		= new MenuCommandCollection();
			
			// This is a StartsWith test, so any ID that begins with "Root" gets the create menu;
			// route node IDs begin with "Route_" and get no items.
			if (sNodeId.StartsWith(m_RootNodeID))
			{
				//New Route menu option
				items.Add(new MenuCommand("Create a Route", "OnSelectCreateRoute"));
				oResult += Page.AddCommand(new CmdAddTreeContextMenuCommands("trRoutes", sNodeId, true, items));

			}	//If root node
			return oResult;
		}

		private Result DisplayMessage(string sMsgID)
		{
			Result oResult = Result.Success;
			string strMsg = null;

			if (ServerApplication.Strings != null)
			{
				// If there is no string table, or the message text is null or empty, no message
				// box opens and the result stays a success.
				oResult += ServerApplication.Strings.LoadLocalString(ref strMsg, this, sMsgID);
			}

			if (oResult.IsSuccess && strMsg != null && strMsg.Length > 0)
			{
				oResult += this.OpenMessageBox(strMsg);
			}

			return oResult;
		}

		public Result LoadRouteInformationForModify()
		{
			Result oResult = Result.Success;
			// load the grid control

			if (oResult.IsSuccess)
			{
				// The route grid view is swapped in first, because LoadAddressesGrid fills a
				// control inside that view.
				oResult += OnOpenModifyRoute();

				if (oResult.IsSuccess)
				{
					oResult += LoadAddressesGrid();

				}
			}
			return oResult;
		}

        public override Result DefaultSaveRule()
		{
			Result oResult = Result.Success;

			ISolidWasteRoute oRoute = (ISolidWasteRoute) this.CompList.GetByID(m_Route);
			if (oRoute != null)
			{
				// ModifyRoute runs on the shared route component; on success OnSaveRoute reloads
				// the grid and sets the tree-refresh state, and the page is then marked clean.
				oResult += oRoute.ModifyRoute();

				if (oResult.IsSuccess)
				{
					oResult += OnSaveRoute();
					if (oResult.IsSuccess)
					{
						this.IsClean = true;
						oResult += this.Page.AddCommand(new CmdSetInternalButtonDisabled("navBar", "nbSave", true));
					}
				}

			}
			else
			{
				oResult += new Result(this, ResultCodesApplet.ComponentIsNullFromCompList, ResultSeverity.Error, "Route component is null in DefaultSaveRule");
			}

			// RecordModified and DuplicateRouteId are shown to the user and logged, and the
			// returned result is replaced with success; IsClean stays false, so save remains
			// enabled.
			if (oResult.Code == SolidWasteRoute.ResultCodes.RecordModified)
			{
				oResult += DisplayMessage("RecordModified");
				ServerApplication.LogEntry("DefaultSaveRule", oResult);
				oResult = Result.Success;
			}
			else if (oResult.Code == SolidWasteRoute.ResultCodes.DuplicateRouteId)
			{
				oResult += DisplayMessage("DuplicateRouteId");
				ServerApplication.LogEntry("DefaultSaveRule", oResult);
				oResult = Result.Success;
			}

			return oResult;
		}

		public Result OnAddAddress()
		{
			Result oResult = Result.Success;

			ISolidWasteRoute oRoute = (ISolidWasteRoute) this.CompList.GetByID(m_Route);
			if (oRoute != null)
			{
				// Passes the route ID and key to the search applet; its close callback reloads the
				// grid whatever values it receives.
				oResult += CallChildApplet("Welririx.SolidWasteManagement.SolidWasteAddressSearchApplet",
					new EventDelegate(OnTrashAddressSearchPopupClose), oRoute.RouteID, oRoute.RouteKey);

			}
			else
			{
				oResult += new Result(this, ResultCodesApplet.ComponentIsNullFromCompList, ResultSeverity.Error, "Route component is null in OnAddAddress");
			}

			return oResult;
		}

		public Result OnChangeAddress(object[] arrInfo)
		{
			Result oResult = Result.Success;

			if (arrInfo != null && arrInfo.Length > 0)
			{
				// The first argument is converted to int and passed as the only parameter to the
				// modify-address applet.
				oResult += CallChildApplet("Welririx.SolidWasteManagement.SolidWasteModifyRouteAddressApplet",
					new EventDelegate(OnModifyRouteAddressAppletClose), Converter.CastToInt(arrInfo[0]));

			}
			return oResult;
		}

		public Result OnModifyRouteAddressAppletClose(params object[] arrInfo)
		{
			Result oResult = Result.Success;

			if (arrInfo != null && arrInfo.Length > 0 && arrInfo[0].Equals("Refresh"))
			{
				oResult += LoadAddressesGrid();
			}

			return oResult;
		}
		
		public Result OnDeleteAddress()
		{
			Result oResult				= Result.Success;

			object oAddresses			= GetControlValue(GetDecoratedName("gridAddresses"));
			GridState oGridState		= null;
			if (oAddresses != null)
			{
				oGridState				= (GridState) oAddresses;
			}
			else
			{
				oResult += new Result(this, ResultCodesApplet.ObjectIsNull, ResultSeverity.Error, "Grid control value is null in OnDeleteAddress");
			}

			ISolidWasteRouteAddress oRouteAddress = (ISolidWasteRouteAddress) this.NewComponent("Welririx.SolidWasteManagement.SolidWasteRouteAddress", this.CurrentUser);
			if (oRouteAddress == null)
			{
				oResult += new Result(this, ResultCodesApplet.ComponentIsNull, ResultSeverity.Error, "RouteAddress componenet is null in OnDeleteAddress");
			}

			if (oGridState != null)
			{
				// Each deleted key is loaded and then deleted; keys with no matching record are
				// skipped, and the first failure ends the loop.
				foreach (int iRouteAddressKey in oGridState.DeletedKeys)
				{
					if (!oResult.IsSuccess) 
						break;

					oResult += oRouteAddress.Clear();
					oRouteAddress.RouteAddressKey		= iRouteAddressKey;
					oResult += oRouteAddress.LoadByKey();
					if (oResult.IsSuccess && !oResult.IsNoDataFound)
					{
						oResult += oRouteAddress.DeleteRouteAddress();
					}
				}
			}

			// On success the grid is reloaded. A RecordModified result is instead shown, logged
			// and turned into success, without a reload.
			if (oResult.IsSuccess)
			{
				oResult += LoadAddressesGrid();
			}
			else if (oResult.Code == SolidWasteRoute.ResultCodes.RecordModified)
			{
				DisplayMessage("RecordModified");
				ServerApplication.LogEntry("OnDeleteAddress", oResult);
				oResult = Result.Success;
			}

			return oResult;
		}

		public Result GridRearrangeClosed(params object[] arrInfo)
		{
			Result oResult				= Result.Success;

			// The base rearrange runs first, then the new row order is written back as index
			// numbers, and the grid is reloaded from the database.
			oResult += base.GridRearrangeClosed(arrInfo);
			if (oResult.IsSuccess)
			{
				oResult					+= SaveGridIndices();
			}
			if (oResult.IsSuccess)
			{
				oResult					+= LoadAddressesGrid();
			}

			return oResult;
		}

		public Result OnTrashAddressSearchPopupClose(params object[] arrGridInfo)
		{
			Result oResult = Result.Success;

			oResult += LoadAddressesGrid();

			return oResult;
		}

		public Result OnClickModifySeqNum()
		{
			Result oResult = Result.Success;

			ISolidWasteRoute oRoute = (ISolidWasteRoute) this.CompList.GetByID(m_Route);
			if (oRoute == null)
			{
				oResult += new Result(this, ResultCodesApplet.ComponentIsNullFromCompList, ResultSeverity.Error, "Route component is null in OnClickModifySeqNum");
			}
			else
			{
				oResult += CallChildApplet("Welririx.SolidWasteManagement.ModifySeqNumbersApplet",
					new EventDelegate(OnModifySeqNumPopupClose), oRoute.RouteKey);
			}

			return oResult;
		}

		public Result OnModifySeqNumPopupClose(params object[] arrInfo)
		{
			Result oResult = Result.Success;

			// As with the other child applets, only a "Refresh" first value triggers a grid
			// reload.
			if (arrInfo != null && arrInfo.Length > 0 && arrInfo[0].ToString().Equals("Refresh"))
			{
				oResult += LoadAddressesGrid();
			}
			return oResult;
		}

		public Result OnClickTransferAddresses()
		{
			Result oResult = Result.Success;

			ISolidWasteRoute oRoute = (ISolidWasteRoute) this.CompList.GetByID(m_Route);
			if (oRoute == null)
			{
				oResult += new Result(this, ResultCodesApplet.ComponentIsNullFromCompList, ResultSeverity.Error, "Route component is null in OnClickTransferAddresses");
			}
			else
			{
				object oAddresses					= GetControlValue(GetDecoratedName("gridAddresses"));
				if (oAddresses != null)
				{
					GridState oGridState	= (GridState) oAddresses;
					// Transfer needs at least one selected row; the whole grid state is passed to
					// the child along with the route ID.
					if (oGridState.SelectedRows.Count > 0)
					{
						oResult	+= CallChildApplet("Welririx.SolidWasteManagement.SolidWasteTransferAddressesApplet",
							new EventDelegate(OnTransferAddressesPopupClose), oRoute.RouteID, oGridState);
					}
					else
					{
						// With nothing selected, only a message is shown and no child applet
						// opens.
						oResult += DisplayMessage("MustSelectAddresses");
					}
				}

			}

			return oResult;
		}

		public Result OnTransferAddressesPopupClose(params object[] arrInfo)
		{
			Result oResult = Result.Success;

			if (arrInfo != null && arrInfo.Length > 0 && arrInfo[0].ToString().Equals("Refresh"))
			{
				oResult += LoadAddressesGrid();
			}

			return oResult;
		}

		private Result OnSaveRoute()
		{
			Result oResult = Result.Success;

			if (oResult.IsSuccess)
			{
				oResult += LoadAddressesGrid();
			}

			// The refresh flag is set even if the grid reload failed; CleanUpStateSettings removes
			// it.
			SaveStateValue(m_STATE_RefreshTree, true);

			return oResult;
		}

		private Result OnOpenModifyRoute()
		{
			Result oResult = Result.Success;


			if (oResult.IsSuccess)
			{
				// The name is decorated because this control sits inside the swapped route
				// information view.
				oResult += this.SwapView(GetDecoratedName("uccRouteGrid"), this.PagePath + "/SolidWasteRouteGrid.ascx");
			}
			
			return oResult;
		}

		private Result DisplayValidationMessage(string sMsgID, string sControlID)
		{
			Result oResult = Result.Success;
			string strMsg = null;

			if (ServerApplication.Strings != null)
			{
				oResult += ServerApplication.Strings.LoadLocalString(ref strMsg, this, sMsgID);
			}
			if (oResult.IsSuccess)
			{
				// Moves focus to the named control and then attaches the loaded message to it as a
				// validation message.
				oResult += this.Page.AddCommand(new CmdSetFocus(sControlID));
				oResult += this.Page.AddCommand(new CmdSetValidationMsg(sControlID, strMsg));
			}
			return oResult;
		}

		private Result LoadAddressesGrid()
		{
			Result oResult								= Result.Success;

			// A single Address component is reused for every row to build the address text.
			IAddress oAddress							= (IAddress) NewComponent("Welririx.Property.Address", this.CurrentUser);
			if (oAddress == null)
			{
				oResult									+= new Result(this, ResultCodesApplet.ComponentIsNull, ResultSeverity.Error, "Address componenet is null in LoadAddressesGrid");
			}

			if (oResult.IsSuccess)
			{
				ISolidWasteRoute oRoute = (ISolidWasteRoute) this.CompList.GetByID(m_Route);
				// A route key of 0 or less is treated like a missing route and produces the same
				// error.
				if (oRoute != null && oRoute.RouteKey > 0)
				{
					DataSet oDataSet						= null;
					oResult									+= GetAddressRouteDataSet(oRoute.RouteKey, out oDataSet);
					DataTable oDataTable					= new DataTable();

					// Columns are added only when the query found data; otherwise an empty table
					// without columns goes to the grid and the labels are hidden.
					if (oResult.IsSuccess && !oResult.IsNoDataFound)
					{
						oDataTable.Columns.Add(new DataColumn("colRouteAddressesKey", typeof(int)));
						oDataTable.Columns.Add(new DataColumn("colIndexNum", typeof(int)));
						oDataTable.Columns.Add(new DataColumn("colSeqNumber", typeof(int)));
						oDataTable.Columns.Add(new DataColumn("colAddress", typeof(string)));
						oDataTable.Columns.Add(new DataColumn("colComments", typeof(string)));
					}

					// A null data set, or one with no tables, gives an empty row array, so the
					// loop is skipped.
					DataRow[] rows					= (oDataSet != null && oDataSet.Tables.Count > 0) ? oDataSet.Tables[0].Select() : new DataRow[0];
					string strAddressDescr			= "";

					foreach (DataRow oRow in rows)
					{
						if (!oResult.IsSuccess)
							break;

						strAddressDescr				= "";
						if (oResult.IsSuccess)
						{
							oResult					+= oAddress.Clear();
							// Column 3 is ADDRKEY; the loaded address is turned into the display
							// text with AsString.
							oAddress.AddressKey		= Converter.CastToInt(oRow[3]);
							oResult					+= oAddress.LoadByKey();
							if (oResult.IsSuccess)
							{
								oResult				+= oAddress.AsString(out strAddressDescr);
							}
						}

						if (oResult.IsSuccess)
						{
							// Values map by position from RTADDRKEY, INDEXNO and SEQNO, then the
							// address text, then COMMENTS, matching the order of the columns added
							// above.
							oDataTable.Rows.Add(
								Converter.CastToInt(oRow[0]),
								Converter.CastToInt(oRow[1]),
								Converter.CastToInt(oRow[2]),
								strAddressDescr,
								oRow[4].ToString()
								);
						}
					}
						
					if (oResult.IsSuccess)
					{
						// A posted grid state is cleared and refilled; if none was posted, the
						// control is found by its undecorated name and the data is added to it
						// directly.
						object oGridObject	= GetControlValue(GetDecoratedName("gridAddresses"));
						if(oGridObject != null)
						{
							GridState oGridState = (GridState) oGridObject;
							oResult += oGridState.ClearData();
							if (oResult.IsSuccess)
							{
								oResult += oGridState.AddData(oDataTable);
							}
						}
						else
						{
							Grid oGrid	= (Grid) this.FindControl("gridAddresses");
							if (oGrid != null)
							{
								oResult	+= oGrid.AddData(oDataTable);
							}
							else
							{
								oResult += new Result(this, ResultCodesApplet.ObjectIsNull, ResultSeverity.Error, "Grid control value is null in LoadAddressesGrid");
							}
						}
					}

					// The modify and transfer labels are shown only when the grid holds at least
					// one row.
					if (oResult.IsSuccess && oDataTable != null && oDataTable.Rows.Count > 0)
					{
						ShowHideModifyTransferLabels(true);
					}
					else
					{
						ShowHideModifyTransferLabels(false);
					}
				}
				else	// no route, error message.
				{
					oResult += new Result(this, ResultCodesApplet.ComponentIsNullFromCompList, ResultSeverity.Error, "Route component is null in LoadAddressesGrid");
				}
			}
			else
			{
				oResult += new Result(this, ResultCodesApplet.ComponentIsNull, ResultSeverity.Error, "RouteAddressCollection component is null in LoadAddressesGrid");
			}

			return oResult;
		}

		public Result GetAddressRouteDataSet(int iRouteKey, out DataSet ds)
		{
			Result oResult	= Result.Success;
			ds				= null;
			string strSql	= "";

			// Keys of 0 or less (no route) run no query, leaving ds null and the result a success; callers
			// must handle a null data set.
			if (iRouteKey > 0)
			{
				// Columns are read by position in LoadAddressesGrid (0 key, 1 index, 2
				// sequence, 3 address key, 4 comments), so this select list's order must not
				// change.
				strSql		= "select A.RTADDRKEY, A.INDEXNO, A.SEQNO, A.ADDRKEY, A.COMMENTS from solidwastemanagement.SWRTADDR A where routekey =" + iRouteKey;

				try 
				{
					// An exception from the query becomes a LoadError result that carries the
					// exception message, instead of propagating.
					oResult	+= DataServices.ExecSQL(this.CurrentUser.GetProvider(), strSql, null, out ds);
				}
				catch (Exception ex)
				{
					oResult	+= new Result(this, ResultCodesApplet.LoadError, ResultSeverity.Error, ex.Message);
				}
			}
			
			return oResult;
		}

		private Result SaveGridIndices()
		{
			Result oResult							= Result.Success;
			int iAddrKey							= 0;
			int iIndex								= 0;

			// Each row's address is added to this collection with its new index, and
			// UpdateRouteIndexes then writes them all in one call.
			ISolidWasteRouteAddressCollection oRouteAddrColl = (ISolidWasteRouteAddressCollection) NewComponent("Welririx.SolidWasteManagement.SolidWasteRouteAddressCollection", this.CurrentUser);
			if (oRouteAddrColl != null)
			{
				object oCollControl						= GetControlValue(GetDecoratedName("gridAddresses"));
				if(oCollControl != null)
				{
					GridState oGridState				= (GridState) oCollControl;
					
					// Columns 0 and 1 of the grid rows are the route address key and index number,
					// as laid out by LoadAddressesGrid.
					foreach(DataRow oRow in oGridState.Data.Table.Rows)
					{
						if (!oResult.IsSuccess)
							break;

						iAddrKey						= Converter.CastToInt(oRow[0]);
						iIndex							= Converter.CastToInt(oRow[1]);

						// A new component is created for each row, because each one is kept in the
						// collection.
						ISolidWasteRouteAddress oRouteAddress = (ISolidWasteRouteAddress) NewComponent("Welririx.SolidWasteManagement.SolidWasteRouteAddress", this.CurrentUser);
						if (oRouteAddress != null)
						{
							oRouteAddress.RouteAddressKey = iAddrKey;
							oResult += oRouteAddress.LoadByKey();
							if (oResult.IsSuccess)
							{
								oRouteAddress.IndexNumber		= iIndex;
								oResult							+= oRouteAddrColl.Add(oRouteAddress);
							}
						}
						else
						{
							oResult += new Result(this, ResultCodesApplet.ComponentIsNull, ResultSeverity.Error, "RouteAddress component is null in SaveIndices");
						}
					}

					if (oResult.IsSuccess)
					{
						oResult						+= oRouteAddrColl.UpdateRouteIndexes();
					}
				}
				else
				{
					oResult += new Result(this, ResultCodesApplet.ObjectIsNull, ResultSeverity.Error, "Grid control value is null in SaveGridIndices");
				}
			}
			else
			{
				oResult += new Result(this, ResultCodesApplet.ComponentIsNull, ResultSeverity.Error, "RouteAddressCollection component is null in SaveIndices");
			}

			// RecordModified is handled as in DefaultSaveRule: a message, a log entry, then
			// success.
			if (oResult.Code == SolidWasteRoute.ResultCodes.RecordModified)
			{
				oResult += DisplayMessage("RecordModified");
				ServerApplication.LogEntry("SaveGridIndices", oResult);
				oResult = Result.Success;
			}

			return oResult;
		}

		private Result ShowHideModifyTransferLabels(bool bShow)
		{
			Result oResult = Result.Success;

			// The label panel switches between the modify-labels view and a blank view.
			string sNoPanel							= "uccShowHideLabels";
			if (bShow)
			{
				oResult += SwapView(sNoPanel , this.PagePath + "/SolidWasteModifyLabels.ascx");

				// Re-enables save after the panel swap when there are unsaved edits, so a grid
				// reload does not hide pending changes.
				if (!this.IsClean)
				{
					oResult += this.Page.AddCommand(new CmdSetInternalButtonDisabled("navBar", "nbSave", false));
				}
			}
			else
			{
				oResult += SwapView(sNoPanel , this.PagePath + "/SolidWasteBlank.ascx");
			}
			return oResult;
		}
	}
}
