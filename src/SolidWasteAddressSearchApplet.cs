/*
 * Runs a modal search-and-append screen that adds chosen addresses to one solid waste route.
 * InitView opens the window and stores the target route key, InitialLoad swaps the result grid
 * into place, and OnClickSearch fills that grid from the child address search applet's criteria
 * plus local area, subdivision and odd/even filters. OnClickAppendToRoute turns the selected rows
 * into two parallel ArrayLists kept in applet state: address keys, and any route-address key each
 * address already has (0 when none). InitiateAddUpdate walks these lists from a saved cursor,
 * adding new addresses at once and pausing at an address held by another route to open a transfer
 * applet. OnTransferRouteAddressAppletClose applies the user's choice and resumes the walk.
 */
using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.Sql;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Core.Business;
using Welririx.Property;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Utility;



namespace Welririx.SolidWasteManagement
{
    public class SolidWasteAddressSearchApplet : ChildVisualApplet
    {
        /// <summary>
        /// Serves both as the name under which SetDefaultValues registers the US address component
        /// and as the table common ID that LoadSearchGrid adds to its query.
        /// </summary>
        private const string m_Address = "Address";

        /// <summary>
        /// State keys that must outlive a request, because the append walk stops while the transfer
        /// applet is open and resumes in its close handler.
        /// </summary>
        private const string m_STATE_RouteKey = "RouteKey";
        private const string m_STATE_AL_AddrKey = "ArrayListAddressKey";
        private const string m_STATE_AL_ExistRouteAddrKey = "ArrayListExistRouteAddrKey";
        /// <summary>
        /// Cursor shared by both lists; a value equal to the list count means the walk is finished.
        /// </summary>
        private const string m_STATE_AL_Index = "ArrayListIndex";


        #region Error code map

        /// <summary>
        /// Codes attached to the Major results this applet raises; they are static fields rather
        /// than constants.
        /// </summary>
        public struct ResultCodesApplet
        {
            public static long ComponentIsNullFromCompList = 0;
            public static long LoadError = 1;
            public static long ObjectIsNull = 2;
            public static long ComponentIsNull = 3;
        }

        #endregion

        /// <summary>
        /// Resolved under PagePath; InitView opens this page in the modal window.
        /// </summary>
        protected override string PageUrl
        {
            get { return base.PagePath + @"/SolidWasteAddressSearch.aspx"; }
        }

        public SolidWasteAddressSearchApplet()
        {
        }

        protected override Result SetDefaultValues()
        {
            Result rsltReturn = base.SetDefaultValues();

            // Runs after the base defaults, so the base component list already exists when the
            // address component is added.
            base.CompList.Add("Welririx.Property.USAddress", SolidWasteAddressSearchApplet.m_Address);

            return rsltReturn;
        }
        /// <summary>
        /// Clears the route key and all walk state so a later use of the applet does not resume an
        /// old append run.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();

            this.ClearStateValue(SolidWasteAddressSearchApplet.m_STATE_RouteKey);
            this.ClearStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_AddrKey);
            this.ClearStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_ExistRouteAddrKey);
            this.ClearStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_Index);
        }

        /// <summary>
        /// The route key is saved even if opening the window failed; AddUpdateRouteAddress writes
        /// it to each new route address, and InitiateAddUpdate compares it with an existing
        /// record's route.
        /// </summary>
        public Result InitView(string sRouteId, int iRouteKey)
        {
            Result rsltReturn = Result.Success;

            rsltReturn += base.OpenModalWindow( this.PageUrl,
                                                680,
                                                661,
                                                "Insert Addresses to " + sRouteId
                                                );

            this.SaveStateValue(SolidWasteAddressSearchApplet.m_STATE_RouteKey, iRouteKey);

            return rsltReturn;
        }
        protected override Result InitialLoad()
        {
            Result rsltReturn = base.InitialLoad();

            // Places the grid user control in the uccAddressSearchGrid container; the grid it
            // holds is read later as "gridAddr".
            rsltReturn += this.SwapView("uccAddressSearchGrid", this.PagePath + "/SolidWasteAddressSearchGrid.ascx");

            return rsltReturn;
        }
        public Result OnClickSearch()
        {
            Result rsltReturn = Result.Success;

            rsltReturn += LoadSearchGrid();

            return rsltReturn;
        }

        /// <summary>
        /// Clears the lists and cursor first, so keys from an earlier append run cannot be mixed
        /// into this one.
        /// </summary>
        public Result OnClickAppendToRoute()
        {
            Result rsltReturn = Result.Success;
            int    iAddrKey = 0;

            this.ClearStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_AddrKey);
            this.ClearStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_ExistRouteAddrKey);
            this.ClearStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_Index);

            // With no grid value a Major ObjectIsNull result is returned and nothing is added.
            object objContainer = base.GetControlValue(base.GetDecoratedName("gridAddr"));
            if (objContainer != null)
            {
                GridState gridState = (GridState)objContainer;
                foreach (GridState.GridRow row in gridState.SelectedRows)
                {
                    // Stops at the first failed lookup; the failed result also keeps
                    // InitiateAddUpdate from running, so no address in the selection is added.
                    if (!(rsltReturn.IsSuccess))
                        break;

                    foreach (GridState.GridCell cell in row.Cells)
                    {
                        if (cell.Column.ID.Equals("gcAddressKey"))
                            iAddrKey = Converter.CastToInt(cell.Value);
                    }
                    
                    // Appends exactly one entry to each list per row, which keeps the two lists
                    // aligned by index.
                    rsltReturn += this.CheckRouteAddressExists(iAddrKey);
                }
            }
            else
            {
                rsltReturn += new Result(this, ResultCodesApplet.ObjectIsNull, ResultSeverity.Major, "Grid control value is null in OnClickAppendToRoute");
            }
            //Initiate the add/update process
            if (rsltReturn.IsSuccess)
                rsltReturn += this.InitiateAddUpdate();


            return rsltReturn;
        }

        /// <summary>
        /// This method is called when Transfer Route Address Task Applet is closed
        /// </summary>
        public Result OnTransferRouteAddressAppletClose(params object[] arrInfo)
        {
            // A task of None, either passed in or left by a missing or empty arrInfo, matches no
            // branch below, so the cursor stays put and InitiateAddUpdate reopens the transfer
            // applet for the same address.
            Result rsltReturn = Result.Success;
            SolidWasteRouteAddressTask    tTask = SolidWasteRouteAddressTask.None;

            if (arrInfo != null && arrInfo.Length > 0)
                tTask = (SolidWasteRouteAddressTask)arrInfo[0];

            // InitiateAddUpdate saved this cursor just before opening the transfer applet, so it
            // points at the address the user just decided on. Stop writes the list count instead,
            // so the resumed loop runs no iterations.
            int iIndex = Converter.CastToInt(this.GetStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_Index));
            System.Collections.ArrayList    alAddrKey = (System.Collections.ArrayList)this.GetStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_AddrKey);
            System.Collections.ArrayList    alExistRouteAddrKey = (System.Collections.ArrayList)this.GetStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_ExistRouteAddrKey);
            // Both lists are read with the same cursor because CheckRouteAddressExists filled them
            // in step.
            int iAddrKey = Converter.CastToInt(alAddrKey[iIndex]);
            int iExistRouteAddrKey = Converter.CastToInt(alExistRouteAddrKey[iIndex]);

            //Task = Skip - For any reason that the address (not added to this route previously) is not appended to the destination route
            if (tTask == SolidWasteRouteAddressTask.Skip)
            {
                //Increase the counter in Index ArrayList
                iIndex++;
                // Skip only moves the cursor; nothing is written for this address.
                this.SaveStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_Index, iIndex);
            }
            else if (tTask == SolidWasteRouteAddressTask.Transfer)
            {
                //Increase the counter in Index ArrayList
                iIndex++;
                // The cursor moves before the transfer, so a failed transfer still leaves it past
                // this address, and the walk is not resumed because InitiateAddUpdate runs only on
                // success.
                this.SaveStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_Index, iIndex);

                rsltReturn += this.AddUpdateRouteAddress(iAddrKey, tTask, iExistRouteAddrKey);
            }
            else if (tTask == SolidWasteRouteAddressTask.Stop)
            {
                //Since the user is not willing to append anymore, then we need to set this to the end of the Arraylist
                this.SaveStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_Index, alExistRouteAddrKey.Count);
            }

            //Move to next address (if needed)
            if (rsltReturn.IsSuccess)
                rsltReturn += this.InitiateAddUpdate();


            return rsltReturn;
        }

        /// <summary>
        /// Selects rows by the value in column 0 of the grid data, which LoadSearchGrid builds as
        /// gcAddressKey. If the grid, its data or its table is null, it returns success with
        /// nothing selected.
        /// </summary>
        public Result OnClickSelectAll()
        {
            Result rsltReturn = Result.Success;
            GridState grid = GetControlValue(GetDecoratedName("gridAddr")) as GridState;

            if (grid != null && grid.Data != null && grid.Data.Table != null)
            {
                for (int i = 0; i < grid.Data.Count; i++)
                {
                    rsltReturn += grid.SelectRowByKey(grid.Data[i][0], true);
                }
            }

            return rsltReturn;
        }
        
        /// <summary>
        /// Returns success with no effect when the grid value is absent.
        /// </summary>
        public Result OnClickClearAll()
        {
            Result rsltReturn = Result.Success;
            GridState grid = GetControlValue(GetDecoratedName("gridAddr")) as GridState;

            if (grid != null)
            {
                rsltReturn += grid.ClearSelections();
            }

            return rsltReturn;
        }




        #region Private methods

        /// <summary>
        /// Check if Route Address for specified address already exists
        /// </summary>
        private Result CheckRouteAddressExists(int iAddrKey)
        {
            Result rsltReturn = Result.Success;
            int iRtnRouteAddrKey = 0;

            //Get RouteAddressKey where both specified AddressKey and RouteKey exists.  If it does not exists, then just return 0
            DBOperativeCollection selectCollection = new DBOperativeCollection();
            DBOperativeCollection whereCollection = new DBOperativeCollection();

            // RouteAddressKey is selected first, so row 0, column 0 of the result holds it.
            selectCollection.Add(new IDOperativeByCommonID("SolidWasteManagement", "SolidWasteRouteAddress.RouteAddressKey"));
            selectCollection.Add(new IDOperativeByCommonID("SolidWasteManagement", "SolidWasteRouteAddress.RouteKey.RouteKey"));

            // Filters by address only, not by route, so a match may lie on any route;
            // InitiateAddUpdate compares the routes later.
            whereCollection.Add(new IDOperativeByCommonID("SolidWasteManagement", "SolidWasteRouteAddress.AddressKey.AddressKey", ComparisonOperator.Equals, iAddrKey));

            SchemaLoader loader = new SchemaLoader(this.CurrentUser.GetProvider());
            CDBSchema schema = null;

            // The schema joins the route-address entity to its address and route entities; each
            // step runs only if the previous one succeeded.
            rsltReturn += loader.GenerateSchemaByCommonID("SolidWasteManagement", "SolidWasteRouteAddress", ref schema);
            if (rsltReturn.IsSuccess)
                rsltReturn += loader.AddToSchemaByCommonID("SolidWasteManagement", "SolidWasteRouteAddress.AddressKey", ref schema);
            if (rsltReturn.IsSuccess)
                rsltReturn += loader.AddToSchemaByCommonID("SolidWasteManagement", "SolidWasteRouteAddress.RouteKey", ref schema);

            DataSource ds = new DataSource();
            if (rsltReturn.IsSuccess)
                rsltReturn += ds.Init(schema, this.CurrentUser.GetProvider());

            DataSet dset = null;
            if (rsltReturn.IsSuccess)
                rsltReturn += ds.Select(selectCollection, whereCollection, out dset);

            // Only the first returned row is used, so an address found on several routes is judged
            // by that one record.
            if (rsltReturn.IsSuccess && dset != null && dset.Tables.Count > 0 && dset.Tables[0].Rows.Count > 0)
            {
                //Find out RouteAddressKey
                iRtnRouteAddrKey = Converter.CastToInt(dset.Tables[0].Rows[0][0]);
            }


            // Entries are appended only after a successful lookup, so a failed query leaves the
            // lists unchanged.
            if (rsltReturn.IsSuccess)
            {
                if (this.GetStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_AddrKey) != null)
                {
                    System.Collections.ArrayList alAddrKey = (System.Collections.ArrayList)this.GetStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_AddrKey);
                    alAddrKey.Add(iAddrKey);

                    this.SaveStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_AddrKey, alAddrKey);
                }
                else
                {
                    System.Collections.ArrayList alAddrKey = new System.Collections.ArrayList();
                    alAddrKey.Add(iAddrKey);
                    this.SaveStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_AddrKey, alAddrKey);
                }

                // Records 0 when no route address exists, since InitiateAddUpdate treats only
                // values above 0 as existing. Example: selecting addresses 10 and 20, where 20
                // already has route address 55, gives AddrKey [10, 20] and Exist [0, 55].
                if (iRtnRouteAddrKey > 0)
                {
                    if (this.GetStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_ExistRouteAddrKey) != null)
                    {
                        System.Collections.ArrayList alExistRouteAddrKey = (System.Collections.ArrayList)this.GetStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_ExistRouteAddrKey);
                        alExistRouteAddrKey.Add(iRtnRouteAddrKey);

                        this.SaveStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_ExistRouteAddrKey, alExistRouteAddrKey);
                    }
                    else
                    {
                        System.Collections.ArrayList alExistRouteAddrKey = new System.Collections.ArrayList();
                        alExistRouteAddrKey.Add(iRtnRouteAddrKey);
                        this.SaveStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_ExistRouteAddrKey, alExistRouteAddrKey);
                    }
                }
                else
                {
                    if (this.GetStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_ExistRouteAddrKey) != null)
                    {
                        System.Collections.ArrayList alExistRouteAddrKey = (System.Collections.ArrayList)this.GetStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_ExistRouteAddrKey);
                        alExistRouteAddrKey.Add(0);

                        this.SaveStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_ExistRouteAddrKey, alExistRouteAddrKey);
                    }
                    else
                    {
                        System.Collections.ArrayList alExistRouteAddrKey = new System.Collections.ArrayList();
                        alExistRouteAddrKey.Add(0);
                        this.SaveStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_ExistRouteAddrKey, alExistRouteAddrKey);
                    }
                }
            }

            return rsltReturn;
        }

        /// <summary>
        /// Add Route Address of specified address to a route
        /// </summary>
        private Result AddUpdateRouteAddress(int iAddrKey, SolidWasteRouteAddressTask raTask, int iExistRouteAddrKey)
        {
            Result rsltReturn = Result.Success;

            //Create RouteAddress component and populate all data
            ISolidWasteRouteAddress RouteAddress = (ISolidWasteRouteAddress)this.NewComponent("Welririx.SolidWasteManagement.SolidWasteRouteAddress", this.CurrentUser);

            // A null component adds a Major result, and every later step is skipped.
            if (RouteAddress == null)
            {
                rsltReturn += new Result(this, ResultCodesApplet.ComponentIsNull, ResultSeverity.Major, "RouteAddress component is null in AddUpdateRouteAddress");
            }

            if (rsltReturn.IsSuccess)
            {
                //RouteKey, AddressKey, Comment
                RouteAddress.RouteKey.RouteKey = Converter.CastToInt(this.GetStateValue(SolidWasteAddressSearchApplet.m_STATE_RouteKey));
                // Empty by default; a transfer replaces it with the comments of the existing
                // record.
                RouteAddress.Comments = String.Empty;

                RouteAddress.AddressKey.AddressKey = iAddrKey;

                // For a transfer, the existing route address is loaded so its comments carry over,
                // the new record is numbered at the end of the route, and TransferAddress is
                // called on the existing record with the new one.
                if (raTask == SolidWasteRouteAddressTask.Transfer)
                {
                    ISolidWasteRouteAddress RATemp = (ISolidWasteRouteAddress)this.NewComponent("Welririx.SolidWasteManagement.SolidWasteRouteAddress", this.CurrentUser);
                    if (RATemp != null)
                    {
                        RATemp.RouteAddressKey = iExistRouteAddrKey;
                        rsltReturn += RATemp.LoadByKey();

                        RouteAddress.Comments = RATemp.Comments;

                        //Set IndexNo and seqence Number
                        int iMaxIndex = NullDefault.IntDefault;
                        int iMaxSeq = NullDefault.IntDefault;

                        rsltReturn += RouteAddress.GetMaxIndexNo(out iMaxIndex);
                        if (rsltReturn.IsSuccess)
                            rsltReturn += RouteAddress.GetMaxSequenceNumber(out iMaxSeq);
                        if (rsltReturn.IsSuccess)
                        {
                            // Puts the address after the current last entry: a maximum index of 7
                            // and sequence of 12 give 8 and 13.
                            RouteAddress.IndexNumber = iMaxIndex + 1;
                            RouteAddress.SequenceNumber = iMaxSeq + 1;

                            rsltReturn += RATemp.TransferAddress(RouteAddress);
                        }
                    }
                    else
                    {
                        rsltReturn += new Result(this, ResultCodesApplet.ComponentIsNull, ResultSeverity.Major, "SolidWasteRouteAddress Componenet is null in AddUpdateRouteAddress");
                    }
                }
                else if (raTask == SolidWasteRouteAddressTask.Add)
                {
                    //Set IndexNo and seqence Number
                    int iMaxIndex = NullDefault.IntDefault;
                    int iMaxSeq = NullDefault.IntDefault;

                    // The Add path numbers the record the same way but inserts it with
                    // AddRouteAddress. Tasks other than Transfer and Add insert nothing.
                    rsltReturn += RouteAddress.GetMaxIndexNo(out iMaxIndex);
                    if (rsltReturn.IsSuccess)
                        rsltReturn += RouteAddress.GetMaxSequenceNumber(out iMaxSeq);
                    if (rsltReturn.IsSuccess)
                    {
                        RouteAddress.IndexNumber = iMaxIndex + 1;
                        RouteAddress.SequenceNumber = iMaxSeq + 1;

                        rsltReturn += RouteAddress.AddRouteAddress();
                    }
                }
            }


            // A RecordModified code shows the localized "RecordModified" message, is logged, and
            // is then replaced by success so the caller's walk continues.
            if (rsltReturn.Code == SolidWasteRoute.ResultCodes.RecordModified)
            {
                this.DisplayMessage("RecordModified");
                ServerApplication.LogEntry("AddUpdateRouteAddress", rsltReturn);
                rsltReturn = Result.Success;
            }

            return rsltReturn;
        }

        /// <summary>
        /// Processes the aligned lists from the saved cursor until a transfer question is needed, a
        /// step fails, or the lists end.
        /// </summary>
        private Result InitiateAddUpdate()
        {
            Result rsltReturn = Result.Success;
            int iCount = 0;

            System.Collections.ArrayList alExistRouteAddrKey = new System.Collections.ArrayList();

            // With no list in state, for example when no rows were selected, it returns success
            // and does nothing.
            if (this.GetStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_ExistRouteAddrKey) != null)
            {
                alExistRouteAddrKey = (System.Collections.ArrayList)this.GetStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_ExistRouteAddrKey);

                // A missing cursor means a fresh run, which starts at 0.
                if (this.GetStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_Index) != null)
                    iCount = Converter.CastToInt(this.GetStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_Index));
                else
                    iCount = 0;

                while ((iCount < alExistRouteAddrKey.Count) && rsltReturn.IsSuccess)
                {
                    // The cursor is saved before each item so the transfer close handler knows
                    // which address the prompt was for.
                    this.SaveStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_Index, iCount);

                    // Example with route key 3 and Exist [0, 55, 0], where 55 belongs to route 4:
                    // item 0 is added, item 1 opens the transfer applet and the loop breaks, and
                    // after a Transfer reply the close handler resumes at item 2.
                    if (Converter.CastToInt(alExistRouteAddrKey[iCount]) > 0)
                    {
                        //This Address already exists. Route Address should not be added. Pop-up a message to notify the user and ask him if he'd still like to continue
                        ISolidWasteRouteAddress RAObj = (ISolidWasteRouteAddress)this.NewComponent("Welririx.SolidWasteManagement.SolidWasteRouteAddress", this.CurrentUser);
                        if (RAObj != null)
                        {
                            RAObj.RouteAddressKey = Converter.CastToInt(alExistRouteAddrKey[iCount]);
                            // A failed load ends the loop through the result check in the while
                            // condition.
                            rsltReturn += RAObj.LoadByKey();

                            //If this RouteAddress is already associated with this route, then don't need to ask for TransferRoute task.  Just Skip!
                            if (rsltReturn.IsSuccess)
                            {
                                int iCurrRouteKey = Converter.CastToInt(this.GetStateValue(SolidWasteAddressSearchApplet.m_STATE_RouteKey));
                                int iExistRouteKey = RAObj.RouteKey.RouteKey;

                                // An address already on this route needs no question and is passed
                                // over silently.
                                if (iCurrRouteKey != iExistRouteKey)
                                {
                                    //Need to ask Transfer/Skip 
                                    rsltReturn += this.CallChildApplet("Welririx.SolidWasteManagement.SolidWasteTransferRouteAddressApplet", new EventDelegate(this.OnTransferRouteAddressAppletClose), Converter.CastToInt(alExistRouteAddrKey[iCount]), Converter.CastToInt(this.GetStateValue(SolidWasteAddressSearchApplet.m_STATE_RouteKey)));
                                    // Leaves iCount++ unreached, so the saved cursor still points
                                    // at this item when the close handler runs.
                                    break;  //Exits the loop for now..
                                }
                            }
                        }
                        else
                        {
                            rsltReturn += new Result(this, ResultCodesApplet.ComponentIsNull, ResultSeverity.Major, "SolidWasteRouteAddress component is null in InitiateUpdate");
                        }
                    }
                    else
                    {
                        System.Collections.ArrayList alAddrKey = (System.Collections.ArrayList)this.GetStateValue(SolidWasteAddressSearchApplet.m_STATE_AL_AddrKey);
                        // Entries of 0 are new to every route and are added straight away.
                        rsltReturn += this.AddUpdateRouteAddress(Converter.CastToInt(alAddrKey[iCount]), SolidWasteRouteAddressTask.Add, 0);
                    }

                    iCount++;
                }
            }

            return rsltReturn;
        }

        private Result LoadSearchGrid()
        {
            Result rsltReturn = Result.Success;

            DBOperativeCollection selectCollection = new DBOperativeCollection();
            DBOperativeCollection whereCollection = new DBOperativeCollection();



            // If the child search applet is not found, it returns success without searching or
            // touching the grid.
            VisualDelegate cntrAddressSearch = this.FindChild("Welririx.Property.AddressSearchApplet");
            if (cntrAddressSearch != null)
            {
                // Fills selectCollection and whereCollection through this call. The address key is
                // read later from column 0 of the result, so it depends on the column order
                // returned here.
                rsltReturn += base.CallChildApplet(cntrAddressSearch, "GetSearchParams", selectCollection, whereCollection, true);

                //Retrieve values back from the user control. these values are used to run the search

                SqlBuilder sqlClient = new SqlBuilder(Context.CurrentUser.GetProvider());
                DataSetPager dscollection = null;
                DataTablePager dtblAddress = null;
                object objContainer = null;

                // The query draws on the address table together with its pre-direction and suffix
                // tables.
                if (rsltReturn.IsSuccess && sqlClient != null)
                {
                    sqlClient.InitializeQuery();
                    rsltReturn += sqlClient.AddTableToQuery("Property", m_Address);
                    rsltReturn += sqlClient.AddTableToQuery("Property", "Address.PreDirection");
                    rsltReturn += sqlClient.AddTableToQuery("Property", "Address.Suffix");
                }

                if (rsltReturn.IsSuccess)
                {
                    // The child's select and where lists are used only when non-null; the local
                    // filters below are added only if a where list exists.
                    if (selectCollection != null)
                        sqlClient.SetAllSelectColumns(selectCollection);

                    if (whereCollection != null)
                    {
                        //Set Area
                        objContainer = GetControlValue(GetDecoratedName("ebArea"));
                        // Each text filter is added only when its box holds non-empty text.
                        if (objContainer != null && objContainer.ToString().Length > 0)
                            whereCollection.Add(new IDOperativeByCommonID("Property", "Address.Area", ComparisonOperator.Equals, objContainer.ToString()));

                        //Set SubDivisionCode
                        objContainer = GetControlValue(GetDecoratedName("ebSubDivisionCode"));
                        if (objContainer != null && objContainer.ToString().Length > 0)
                            whereCollection.Add(new IDOperativeByCommonID("Property", "Address.SubDivisionCode", ComparisonOperator.Equals, objContainer.ToString()));

                        //Set Load Street Number
                        objContainer = GetControlValue(GetDecoratedName("ddLoadStreetNo"));
                        if (objContainer != null)
                        {
                            string sTemp = objContainer.ToString();

                            // Only "Even" or "Odd" adds a filter: a LIKE match on the last
                            // character of the street number against a bracketed digit set. Any
                            // other choice leaves street numbers unfiltered.
                            if (sTemp.Equals("Even"))
                                whereCollection.Add(new IDOperativeByCommonID("Property", "Address.StreetNumber", ComparisonOperator.Like, "%[0,2,4,6,8]"));
                            else if (sTemp.Equals("Odd"))
                                whereCollection.Add(new IDOperativeByCommonID("Property", "Address.StreetNumber", ComparisonOperator.Like, "%[1,3,5,7,9]"));
                        }


                        sqlClient.SetAllWhereOperatives(whereCollection);
                    }

                    rsltReturn += sqlClient.ExecuteSql(out dscollection);
                }

                // Only the first returned table is used.
                if ( rsltReturn.IsSuccess && dscollection != null && dscollection.Tables.Count > 0 )
                    dtblAddress = dscollection.Tables[ 0 ];


                if (rsltReturn.IsSuccess && dtblAddress != null)
                {
                    //For each rows returned, load data into the grid for the user to view.  Display address! 
                    DataTable dtblgridAddress = new DataTable();
                    // gcAddressKey must stay the first column, because OnClickSelectAll selects by
                    // column 0 and OnClickAppendToRoute reads the cell with this ID.
                    dtblgridAddress.Columns.Add(new DataColumn("gcAddressKey", typeof(System.Int32)));
                    dtblgridAddress.Columns.Add(new DataColumn("gcAddress", typeof(System.String)));
                    dtblgridAddress.Columns.Add(new DataColumn("gcArea", typeof(System.String)));
                    dtblgridAddress.Columns.Add(new DataColumn("gcSubDiv", typeof(System.String)));

                    IAddress Address = (IAddress)this.NewComponent("Welririx.Property.Address", this.CurrentUser);
                    // When the component is null, the failed result makes the loop break before
                    // the first row, so the null is never used.
                    if (Address == null)
                    {
                        rsltReturn += new Result(this, ResultCodesApplet.ComponentIsNull, ResultSeverity.Major, "Address componenet is null in LoadSearchGrid");
                    }

                    foreach (DataRow dRow in dtblAddress.Rows)
                    {
                        if (!(rsltReturn.IsSuccess))
                            break;

                        // One component is reused for every row, so it is cleared first to keep
                        // values from the previous row out.
                        rsltReturn += Address.Clear();
                        Address.AddressKey = Converter.CastToInt(dRow[0]);
                        rsltReturn += Address.LoadByKey();

                        //Get Address full string
                        string resultAsString = NullDefault.StringDefault;
                        if (rsltReturn.IsSuccess)
                            rsltReturn += Address.AsString(out resultAsString);

                        // A row is added only after both its load and its AsString call succeed;
                        // any failure ends the loop.
                        if (rsltReturn.IsSuccess)
                            dtblgridAddress.Rows.Add(new object[4] {Address.AddressKey, resultAsString, Address.Area.Code, Address.SubDivisionCode.Code });
                    }

                    objContainer = GetControlValue(GetDecoratedName("gridAddr"));
                    if (objContainer != null)
                    {
                        GridState gridAddress = (GridState)objContainer;

                        // Clearing runs even after an earlier failure, while AddData then skips,
                        // so a failed search leaves the grid empty.
                        rsltReturn += gridAddress.ClearData();
                        if (rsltReturn.IsSuccess)
                            rsltReturn += gridAddress.AddData(dtblgridAddress, false);
                    }
                }
            }

            return rsltReturn;
        }

        /// <summary>
        /// Open MessageBox applet
        /// </summary>
        private Result DisplayMessage( string sMsgID )
        {
            // Looks up the text for sMsgID in the application's localized strings; if the string
            // table is absent or the text is empty, no box opens.
            Result rtn = Result.Success;
            string sMsgString = null;

            if ( ServerApplication.Strings != null )
            {
                rtn += ServerApplication.Strings.LoadLocalString( ref sMsgString, this, sMsgID );
            }

            if ( rtn.IsSuccess && sMsgString != null && sMsgString.Length > 0 )
            {
                rtn += this.OpenMessageBox( sMsgString );
            }

            return rtn;
        }
        #endregion
    }
}
