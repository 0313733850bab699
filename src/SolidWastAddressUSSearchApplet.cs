/*
 * Lets the user search addresses and append the chosen ones to one route, whose key InitView
 * stores in state. OnClickSearch runs LoadSearchGrid, which takes the search columns and
 * conditions from the child address-search applet, adds area, subdivision and even/odd filters,
 * runs the query and fills the grid with one loaded address per result row. OnClickAppendToRoute
 * calls CheckRouteAddressExists once per selected row, and each call appends an entry to two
 * parallel state lists: the address key, and the route-address key that already holds it, or 0.
 * InitiateAddUpdate then walks those lists from a saved index, adding new addresses directly and
 * pausing at any address that sits on another route to open a transfer child applet.
 * OnTransferRouteAddressAppletClose applies the user's choice, moves the index on and resumes the
 * walk, so the index in state is the only thing linking the pause to the resume.
 */
using System;
using System.Collections;
using System.Data;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core.Data.Paging;

using Welririx.Property;

namespace Welririx.SolidWasteManagement
{
	public class SolidWastAddressUSSearchApplet : ChildVisualApplet
	{
		#region Private Data Members

		/// <summary>
		/// Constants for state
		/// </summary>
		private const string m_Address											= "Address";
		private const string m_STATE_RouteKey									= "RouteKey";
        /// <summary>
        /// State key for the list of address keys collected from the selected grid rows, in
        /// selection order.
        /// </summary>
        private const string m_STATE_AL_AddrKey                                 = "ArrayListAddressKey";
        /// <summary>
        /// State key for the list of route-address keys that parallels the address-key list index
        /// by index, with 0 for an address that is on no route yet.
        /// </summary>
        private const string m_STATE_AL_ExistRouteAddrKey                       = "ArrayListExistRouteAddrKey";
        /// <summary>
        /// State key for the position in both lists that the walk has reached; it must survive the
        /// round trip through the transfer child applet.
        /// </summary>
        private const string m_STATE_AL_Index                                   = "ArrayListIndex";

		#endregion

		#region Public Methods
		/// <summary>
		/// The modal window that InitView opens points at this page under the applet's page path.
		/// </summary>
		protected override string PageUrl
		{
			get { return PagePath + "/SolidWasteAddressUSSearch.aspx"; }
		}

		/// <summary>
		/// Result codes this applet raises. ComponentIsNullFromCompList and LoadError are not
		/// raised here.
		/// </summary>
		public struct ResultCodesApplet
		{
			public static long ComponentIsNullFromCompList = 0L;
			public static long LoadError                   = 1L;
			/// <summary>
			/// ObjectIsNull is raised when the grid value is missing on append, and ComponentIsNull
			/// whenever NewComponent returns null.
			/// </summary>
			public static long ObjectIsNull                = 2L;
            public static long ComponentIsNull             = 3L;
		}

		#endregion

		#region Public Methods

		public SolidWastAddressUSSearchApplet()
            : base()
		{}
	
		protected override Result SetDefaultValues()
		{
			Result result = base.SetDefaultValues();
			// The same m_Address value is the key of this component entry and the table name that
			// LoadSearchGrid adds to its query, so changing it affects both.
			CompList.Add("Welririx.Property.USAddress",m_Address);			
			return result;
		}

		protected override void CleanUpStateSettings()
		{
			// All four applet state values are cleared along with the base state, so a new session
			// starts with no route key and no pending walk.
			base.CleanUpStateSettings();
			ClearStateValue (m_STATE_RouteKey);
            ClearStateValue (m_STATE_AL_AddrKey);
            ClearStateValue (m_STATE_AL_ExistRouteAddrKey);
            ClearStateValue (m_STATE_AL_Index);
		}

        /// <summary>
        /// Entry point called by the parent with the display id and numeric key of the target
        /// route; the id only builds the window title, and the key is kept in state for the later
        /// add and transfer steps.
        /// </summary>
        public Result InitView(string sRouteId,int iRouteKey)
		{
			Result result = Result.Success;
			result += OpenModalWindow (PageUrl, 680, 661, "Insert Addresses to " + sRouteId);			
            // Every later add, transfer and route comparison reads this key back from state, so
            // append has nothing valid to compare against until InitView has run.
            SaveStateValue(m_STATE_RouteKey,iRouteKey);
			return result;
		}

		protected override Result InitialLoad()
		{
			Result actionStatus = base.InitialLoad();						
			// Loads the search-grid user control into its container on the first load of the page.
			actionStatus += SwapView("uccAddressSearchGrid",PagePath + "/SolidWasteAddressSearchGrid.ascx");            
			return actionStatus;
		}

        public Result OnClickSearch()
        {
            Result result = Result.Success;
            result += LoadSearchGrid();
            return result;                            
        }

        /// <summary>
        /// Gathers the selected rows into the parallel state lists and then starts the add/transfer
        /// walk; nothing is written to a route unless every selected row was checked without error.
        /// </summary>
        public Result OnClickAppendToRoute()
        {           
            Result actionStatus = Result.Success;            
            int iAddrKey = 0;
            int iPosition = 0;
            // The three lists are cleared first because CheckRouteAddressExists appends to
            // whatever is in state, and leftovers from an earlier append would shift the indexes.
            ClearStateValue(m_STATE_AL_AddrKey);
            ClearStateValue(m_STATE_AL_ExistRouteAddrKey);
            ClearStateValue(m_STATE_AL_Index);
            object gridObj = GetControlValue(GetDecoratedName("gridAddr"));
            if (gridObj != null)
            {
                GridState grid = ((GridState)gridObj);
                foreach (GridState.GridRow row in grid.SelectedRows)
                {
                    // Stops at the first row whose check failed, so the lists hold only the rows
                    // checked before the failure.
                    if (!actionStatus.IsSuccess)
                        break;
                    foreach (GridState.GridCell cell in row.Cells)
                    {
                        // Only the gcAddressKey cell feeds the check; gcPosition is read but not
                        // passed on.
                        if (cell.Column.ID.Equals("gcAddressKey"))
                        {
                            iAddrKey = Converter.CastToInt(cell.Value);
                        }
                        else if (cell.Column.ID.Equals("gcPosition"))
                        {
                            iPosition = Converter.CastToInt(cell.Value);
                        }
                    }
                    actionStatus += CheckRouteAddressExists(iAddrKey);
                }
            }
            else
            {
                actionStatus += new Result(this, ResultCodesApplet.ObjectIsNull, ResultSeverity.Error, "Grid control value is null in OnClickAppendToRoute");
            }
            if (actionStatus.IsSuccess)
            {
                // Runs only after all selections succeeded; the walk starts at index 0 because the
                // index state was cleared above.
                actionStatus += InitiateAddUpdate();
            }
            return actionStatus;
        }

        /// <summary>
        /// Callback from the transfer child applet, with the user's choice passed as the first
        /// argument; an empty or null argument array leaves the task as None.
        /// </summary>
        public Result OnTransferRouteAddressAppletClose(params object[] arrInfo)
        {
            Result actionStatus = Result.Success;
            SolidWasteRouteAddressTask task = SolidWasteRouteAddressTask.None;
            if (arrInfo != null && arrInfo.Length > 0)
            {
                task = (SolidWasteRouteAddressTask)arrInfo[0];
            }

            // The saved index still points at the entry the dialog was opened for, because
            // InitiateAddUpdate breaks before incrementing it, so both keys are read from that
            // entry before the index moves.
            int iIndex = Converter.CastToInt(GetStateValue(m_STATE_AL_Index));
            ArrayList arrlstAddressKey = (ArrayList)(GetStateValue(m_STATE_AL_AddrKey));
            ArrayList arrlstExistRouteAddrKey = (ArrayList)(GetStateValue(m_STATE_AL_ExistRouteAddrKey));
            int iAddrKey = Converter.CastToInt(arrlstAddressKey[iIndex]);
            int iExistRAKey = Converter.CastToInt(arrlstExistRouteAddrKey[iIndex]);
            if (task == SolidWasteRouteAddressTask.Skip)
            {
                // Skip moves to the next entry and leaves the address where it is.
                iIndex++;
                SaveStateValue(m_STATE_AL_Index, iIndex);
            }
            else if (task == SolidWasteRouteAddressTask.Transfer)
            {
                // The incremented index is saved before the transfer so that the walk resumes
                // after this entry, while the transfer still uses the keys read at the old index.
                iIndex++;
                SaveStateValue(m_STATE_AL_Index, iIndex);
                actionStatus += AddUpdateRouteAddress(iAddrKey, SolidWasteRouteAddressTask.Transfer, iExistRAKey);
            }
            else if (task == SolidWasteRouteAddressTask.Stop)
            {
                // Setting the index to the list length makes the while loop in InitiateAddUpdate
                // end at once; for example, with 3 entries the index becomes 3 and nothing more is
                // processed.
                SaveStateValue(m_STATE_AL_Index, 
                    arrlstExistRouteAddrKey.Count);
            }
            if (actionStatus.IsSuccess)
            {
                // Resumes the walk from the saved index; any task other than Skip, Transfer or
                // Stop leaves the index unchanged, so the walk starts again at the same entry.
                actionStatus += InitiateAddUpdate();
            }
            return actionStatus;
        }

        public Result OnClickSelectAll()
        {
            Result actionStatus = Result.Success;
            GridState grid = GetControlValue(GetDecoratedName("gridAddr")) as GridState;
            if (grid != null && grid.Data != null && grid.Data.Table != null)
            {
                for (int i = 0; i < grid.Data.Count; i++)
                {
                    // Column 0 of each data row is passed as the row key, so this depends on
                    // LoadSearchGrid putting gcAddressKey first.
                    actionStatus += grid.SelectRowByKey(grid.Data[i][0], true);
                }
            }
            return actionStatus;
        }

        public Result OnClickClearAll()
        {
            Result actionStatus = Result.Success;
            GridState grid = GetControlValue(GetDecoratedName("gridAddr")) as GridState;
            if (grid != null)
            {
                actionStatus += grid.ClearSelections();
            }
            return actionStatus;
        }

		#endregion Public Methods

		#region Private Methods

        /// <summary>
        /// Looks up any route-address record for the address and appends one entry to each parallel
        /// list, keeping them the same length so one index addresses both.
        /// </summary>
        private Result CheckRouteAddressExists(int iAddrKey)
        {
            Result actionStatus = Result.Success;
            int iRouteAddrKey = 0;
            DBOperativeCollection attributes = new DBOperativeCollection();
            DBOperativeCollection conditions = new DBOperativeCollection();
            CDBSchema schema = null;           
            DataSource dataSource = new DataSource();
            SchemaLoader schemaLoader = null;
            // The query returns the route-address key and its route key for records whose address
            // key equals iAddrKey.
            attributes.Add(new IDOperativeByCommonID("SolidWasteManagement", "SolidWasteRouteAddress.RouteAddressKey"));
            attributes.Add(new IDOperativeByCommonID("SolidWasteManagement", "SolidWasteRouteAddress.RouteKey.RouteKey"));
            conditions.Add(new IDOperativeByCommonID("SolidWasteManagement", "SolidWasteRouteAddress.AddressKey.AddressKey", ComparisonOperator.Equals, iAddrKey));
            schemaLoader = new SchemaLoader(CurrentUser.GetProvider());
            // The schema starts from the route-address entity and is extended with the AddressKey
            // and RouteKey entries that the attribute and condition paths go through; each step
            // runs only if the previous one succeeded.
            actionStatus += schemaLoader.GenerateSchemaByCommonID("SolidWasteManagement", "SolidWasteRouteAddress", ref schema);
            if (actionStatus.IsSuccess)
                actionStatus += schemaLoader.AddToSchemaByCommonID("SolidWasteManagement","SolidWasteRouteAddress.AddressKey", ref schema);
            if (actionStatus.IsSuccess)
                actionStatus += schemaLoader.AddToSchemaByCommonID("SolidWasteManagement", "SolidWasteRouteAddress.RouteKey", ref schema);
            if (actionStatus.IsSuccess)
                actionStatus += dataSource.Init(schema, CurrentUser.GetProvider());            
            DataSet dsAttributes = null;
            if (actionStatus.IsSuccess)
                actionStatus += dataSource.Select(attributes, conditions, out dsAttributes);
            if (actionStatus.IsSuccess && dsAttributes != null && dsAttributes.Tables.Count > 0 && dsAttributes.Tables[0].Rows.Count > 0)
            {
                // Whether the address is on another route is decided later in InitiateAddUpdate by
                // loading the record.
                iRouteAddrKey = Converter.CastToInt(dsAttributes.Tables[0].Rows[0][0]);
            }
            // On failure neither list is touched, which keeps them aligned; OnClickAppendToRoute
            // then stops at this row.
            if (actionStatus.IsSuccess)
            {
                // Get-or-create, append and save back; the same pattern repeats below for the
                // other list.
                if (GetStateValue(m_STATE_AL_AddrKey) != null)
                {
                    ArrayList arrAddr = (ArrayList)(GetStateValue(m_STATE_AL_AddrKey));
                    arrAddr.Add(iAddrKey);
                    SaveStateValue(m_STATE_AL_AddrKey, arrAddr);
                }
                else
                {
                    ArrayList arrAddr = new ArrayList();
                    arrAddr.Add(iAddrKey);
                    SaveStateValue(m_STATE_AL_AddrKey, arrAddr);
                }
                // Example: address 101 on no route and address 205 held by route-address 33 give
                // address keys [101, 205] and existing keys [0, 33].
                if (iRouteAddrKey > 0)
                {
                    if (GetStateValue(m_STATE_AL_ExistRouteAddrKey) != null)
                    {
                        ArrayList arrRouteAddr = (ArrayList)(GetStateValue(m_STATE_AL_ExistRouteAddrKey));
                        arrRouteAddr.Add(iRouteAddrKey);
                        SaveStateValue(m_STATE_AL_ExistRouteAddrKey, arrRouteAddr);
                    }
                    else
                    {
                        ArrayList arrRouteAddr = new ArrayList();
                        arrRouteAddr.Add(iRouteAddrKey);
                        SaveStateValue(m_STATE_AL_ExistRouteAddrKey, arrRouteAddr);
                    }
                }
                else
                {
                    if (GetStateValue(m_STATE_AL_ExistRouteAddrKey) != null)
                    {
                        ArrayList arrRouteAddr = (ArrayList)(GetStateValue(m_STATE_AL_ExistRouteAddrKey));
                        arrRouteAddr.Add(0);
                        SaveStateValue(m_STATE_AL_ExistRouteAddrKey, arrRouteAddr);
                    }
                    else
                    {
                        ArrayList arrRouteAddr = new ArrayList();
                        arrRouteAddr.Add(0);
                        SaveStateValue(m_STATE_AL_ExistRouteAddrKey, arrRouteAddr);
                    }
                }
            }
            return actionStatus;
        }

        /// <summary>
        /// Writes one address to the route in state, either as a new record (Add) or by moving an
        /// existing record from another route (Transfer); any other task sets the fields but writes
        /// nothing.
        /// </summary>
        private Result AddUpdateRouteAddress(int iAddrKey, SolidWasteRouteAddressTask raTask,int iExistRouteAddrKey)
        {
            Result actionStatus = Result.Success;
            ISolidWasteRouteAddress routeAddress = (ISolidWasteRouteAddress)(NewComponent("Welririx.SolidWasteManagement.SolidWasteRouteAddress", CurrentUser));
            if (routeAddress == null)
            {
                actionStatus += new Result(this, ResultCodesApplet.ComponentIsNull, ResultSeverity.Error, "RouteAddress component is null in AddUpdateRouteAddress");
            }
            if (actionStatus.IsSuccess)
            {
                routeAddress.RouteKey.RouteKey = Converter.CastToInt(GetStateValue(m_STATE_RouteKey));
                // Comments start empty for an add; a transfer overwrites them with the moved
                // record's comments.
                routeAddress.Comments = string.Empty;
                routeAddress.AddressKey.AddressKey = iAddrKey;
                if (raTask == SolidWasteRouteAddressTask.Transfer)
                {
                    // TransferAddress moves the existing record on the other route, and
                    // routeAddress carries the destination values.
                    ISolidWasteRouteAddress existingRouteAddress = (ISolidWasteRouteAddress)(NewComponent("Welririx.SolidWasteManagement.SolidWasteRouteAddress", CurrentUser));
                    if (existingRouteAddress != null)
                    {
                        existingRouteAddress.RouteAddressKey = iExistRouteAddrKey;
                        actionStatus += existingRouteAddress.LoadByKey();
                        routeAddress.Comments = existingRouteAddress.Comments;
                        // The maxima start from the library's null default and are filled by the
                        // calls below.
                        int iMaxIndex = NullDefault.IntDefault;
                        int iMaxSeq = NullDefault.IntDefault;
                        actionStatus += routeAddress.GetMaxIndexNo(out iMaxIndex);
                        if (actionStatus.IsSuccess)
                            actionStatus += routeAddress.GetMaxSequenceNumber(out iMaxSeq);
                        if (actionStatus.IsSuccess)
                        {
                            // The moved address goes after the highest index and sequence numbers
                            // found, for example maxima 7 and 12 give 8 and 13.
                            routeAddress.IndexNumber = iMaxIndex + 1;
                            routeAddress.SequenceNumber = iMaxSeq + 1;
                            actionStatus += existingRouteAddress.TransferAddress(routeAddress);
                        }
                    }
                    else
                    {
                        actionStatus += new Result(this, ResultCodesApplet.ComponentIsNull, ResultSeverity.Error, "RouteAddresses Componenet is null in AddUpdateRouteAddress");
                    }
                }
                else if (raTask == SolidWasteRouteAddressTask.Add)
                {
                    int iMaxIndex = NullDefault.IntDefault;
                    int iMaxSeq = NullDefault.IntDefault;
                    actionStatus += routeAddress.GetMaxIndexNo(out iMaxIndex);
                    if (actionStatus.IsSuccess)
                        actionStatus += routeAddress.GetMaxSequenceNumber(out iMaxSeq);
                    if (actionStatus.IsSuccess)
                    {
                        // Same numbering as a transfer: a new address is appended after the
                        // current highest index and sequence numbers.
                        routeAddress.IndexNumber = iMaxIndex + 1;
                        routeAddress.SequenceNumber = iMaxSeq + 1;
                        actionStatus += routeAddress.AddRouteAddress();
                    }
                }
            }
            // A RecordModified result shows the localized "RecordModified" message, is logged, and
            // is then turned into success, so the walk in InitiateAddUpdate carries on with the
            // next entry.
            if (actionStatus.Code == SolidWasteRoute.ResultCodes.RecordModified)
            {
                DisplayMessage("RecordModified");
                ServerApplication.LogEntry("AddUpdateRouteAddress", actionStatus);
                actionStatus = Result.Success;
            }
            return actionStatus;
        }

        /// <summary>
        /// Walks the parallel lists from the saved index, adding each new address at once and
        /// stopping at the first address held by a different route to let the user decide in a
        /// child applet.
        /// </summary>
        private Result InitiateAddUpdate()
        {
            Result actionStatus = Result.Success;
            int iIndex = 0;
            ArrayList arrlstExistRouteAddrKey = new ArrayList();
            // If no existing-key list is in state, nothing has been collected and the method does
            // nothing.
            if (GetStateValue(m_STATE_AL_ExistRouteAddrKey) != null)
            {
                arrlstExistRouteAddrKey = (ArrayList)GetStateValue(m_STATE_AL_ExistRouteAddrKey);
                if (GetStateValue(m_STATE_AL_Index) != null)
                {
                    iIndex = Converter.CastToInt(GetStateValue(m_STATE_AL_Index));
                }
                else
                    iIndex = 0;
                while (iIndex < arrlstExistRouteAddrKey.Count)
                {
                    if (!actionStatus.IsSuccess)
                        break;
                    // The index is saved before each entry so that, if the loop breaks here, the
                    // close handler knows which entry the dialog is about.
                    SaveStateValue(m_STATE_AL_Index, iIndex);
                    // A positive key means the address already has a route-address record; 0 means
                    // it can be added directly.
                    if (Converter.CastToInt(arrlstExistRouteAddrKey[iIndex]) > 0)
                    {
                        ISolidWasteRouteAddress routeAddress = (ISolidWasteRouteAddress)(NewComponent("Welririx.SolidWasteManagement.SolidWasteRouteAddress", CurrentUser));
                        if (routeAddress != null)
                        {
                            routeAddress.RouteAddressKey = Converter.CastToInt(arrlstExistRouteAddrKey[iIndex]);
                            actionStatus += routeAddress.LoadByKey();
                            if (actionStatus.IsSuccess)
                            {
                                int iCurrRouteKey = Converter.CastToInt(GetStateValue(m_STATE_RouteKey));
                                int iExistRouteKey = routeAddress.RouteKey.RouteKey;
                                // An address already on the current route is left alone and the
                                // walk continues; only a different route triggers the dialog.
                                if (iCurrRouteKey != iExistRouteKey)
                                {
                                    // The child gets the existing route-address key and the target
                                    // route key; the break leaves the rest of the walk to
                                    // OnTransferRouteAddressAppletClose.
                                    actionStatus += CallChildApplet("Welririx.SolidWasteManagement.SolidWasteTransferRouteAddressApplet", new EventDelegate(OnTransferRouteAddressAppletClose), Converter.CastToInt(arrlstExistRouteAddrKey[iIndex]), Converter.CastToInt(GetStateValue(m_STATE_RouteKey)));
                                    break;
                                }
                            }
                        }
                        else
                            actionStatus += new Result(this, ResultCodesApplet.ComponentIsNull, ResultSeverity.Error, "RouteAddresses component is null in InitiateUpdate");
                    }
                    else
                    {
                        ArrayList arrlstAddrKey = (ArrayList)(GetStateValue(m_STATE_AL_AddrKey));
                        // New addresses need no user decision, so they are added in this loop, and
                        // a failure ends the loop at the next check.
                        actionStatus += AddUpdateRouteAddress (Converter.CastToInt (arrlstAddrKey [iIndex]), SolidWasteRouteAddressTask.Add, 0);
                    }
                    iIndex++;
                }
            }
            return actionStatus;
        }

        /// <summary>
        /// Builds and runs the address query, then turns each result into a grid row by loading the
        /// full address, replacing whatever the grid held before.
        /// </summary>
        private Result LoadSearchGrid()
        {
            Result actionStatus = Result.Success;
            DBOperativeCollection attributes = new DBOperativeCollection();
            DBOperativeCollection conditions = new DBOperativeCollection();
            VisualDelegate searchApplet = FindChild("Welririx.Property.AddressSearchApplet");
            if (searchApplet != null)
            {
                // The child search applet fills the attribute and condition collections passed to
                // it; if the child is not found, the method does nothing and returns success.
                actionStatus += CallChildApplet(searchApplet, "GetSearchParams", attributes, conditions, true);
                SqlBuilder sqlBuilder = new SqlBuilder(Context.CurrentUser.GetProvider());
                DataSetPager searchResults = null;
                DataTablePager dPager = null;
                if (actionStatus.IsSuccess && sqlBuilder != null)
                {
                    sqlBuilder.InitializeQuery();
                    actionStatus += sqlBuilder.AddTableToQuery("Property", m_Address);
                    actionStatus += sqlBuilder.AddTableToQuery("Property", "Address.PreDirection");
                    actionStatus += sqlBuilder.AddTableToQuery("Property", "Address.Suffix");
                }
                if (actionStatus.IsSuccess)
                {
                    if (attributes != null)
                    {
                        sqlBuilder.SetAllSelectColumns(attributes);
                    }
                    if (conditions != null)
                    {
                        // The area and subdivision filters are added only when their edit boxes
                        // hold non-empty text.
                        object aValue = GetControlValue(GetDecoratedName("ebArea"));
                        if (aValue != null && aValue.ToString().Length > 0)
                            conditions.Add(new IDOperativeByCommonID("Property", "Address.Area", ComparisonOperator.Equals, aValue.ToString()));
                        aValue = GetControlValue(GetDecoratedName("ebSubDivisionCode"));
                        if (aValue != null && aValue.ToString().Length > 0)
                            conditions.Add(new IDOperativeByCommonID("Property", "Address.SubDivisionCode", ComparisonOperator.Equals, aValue.ToString()));
                        aValue = GetControlValue(GetDecoratedName("ddLoadStreetNo"));
                        if (aValue != null)
                        {
                            string strValue = aValue.ToString();
                            // These LIKE patterns test the last character of the street number
                            // against a bracketed set of digits; any other dropdown value adds no
                            // filter.
                            if(strValue.Equals("Even"))
                                conditions.Add(new IDOperativeByCommonID("Property", "Address.StreetNumber", ComparisonOperator.Like, "%[0,2,4,6,8]"));
                            else if (strValue.Equals("Odd"))
                                conditions.Add(new IDOperativeByCommonID("Property", "Address.StreetNumber", ComparisonOperator.Like, "%[1,3,5,7,9]"));
                        }
                        sqlBuilder.SetAllWhereOperatives(conditions);
                    }
                    actionStatus += sqlBuilder.ExecuteSql(out searchResults);
                }
                if (actionStatus.IsSuccess && searchResults != null && searchResults.Tables.Count > 0)
                {
                    dPager = searchResults.Tables[0];
                }
                if (actionStatus.IsSuccess && dPager != null)
                {
                    DataTable dTableAddress = new DataTable();
                    dTableAddress.Columns.Add(new DataColumn("gcAddressKey", typeof(Int32)));
                    dTableAddress.Columns.Add(new DataColumn("gcAddress", typeof(string)));
                    dTableAddress.Columns.Add(new DataColumn("gcArea", typeof(string)));
                    dTableAddress.Columns.Add(new DataColumn("gcSubDiv", typeof(string)));
                    // If the component is null, the error stops the loop below on its first check,
                    // so Clear is never called on a null address.
                    IAddress address = (IAddress)(NewComponent("Welririx.Property.Address", CurrentUser));                    
                    if (address == null)                        
                        actionStatus += new Result(this, ResultCodesApplet.ComponentIsNull, ResultSeverity.Error, "Address componenet is null in LoadSearchGrid");
                    foreach (DataRow row in dPager.Rows)
                    {
                        if (!actionStatus.IsSuccess)
                            break;
                        // One component is reused for every row, so it is cleared before each key
                        // is set and loaded.
                        actionStatus += address.Clear();
                        address.AddressKey = Converter.CastToInt(row[0]);
                        actionStatus += address.LoadByKey();
                        string sAddress = NullDefault.StringDefault;
                        // If loading fails, the row is still added with the default address text,
                        // and the loop then stops on its next check.
                        if (actionStatus.IsSuccess)
                            actionStatus += address.AsString(out sAddress);
                        // Column order must match dTableAddress. The first column is the key
                        // that select-all reads by index 0.
                        dTableAddress.Rows.Add(new object[] { address.AddressKey,sAddress,address.Area.Code,address.SubDivisionCode.Code});
                    }                    
                    // If the grid control has no value, the built table is dropped and the result
                    // is still success.
                    object gridObj = GetControlValue(GetDecoratedName("gridAddr"));
                    if (gridObj != null)
                    {
                        GridState grid = ((GridState)gridObj);
                        // Existing rows are removed first; the new table is added only if clearing
                        // succeeded.
                        actionStatus += grid.ClearData();
                        if (actionStatus.IsSuccess)
                        {
                            actionStatus += grid.AddData(dTableAddress, false);
                        }
                    }
                }
            }
            return actionStatus;
        }

        /// <summary>
        /// Looks up a localized message by its id and shows it in a message box only when a
        /// non-empty string was found; with no string table nothing is shown.
        /// </summary>
        private Result DisplayMessage(string sMsgID)
        {
            Result result = Result.Success;
            string sMessage = null;
            if (ServerApplication.Strings != null)
                result += ServerApplication.Strings.LoadLocalString(ref sMessage, this, sMsgID);
            if (result.IsSuccess && sMessage != null && sMessage.Length > 0)
                result += OpenMessageBox(sMessage);
            return result;
        }

		#endregion 
    }
}
