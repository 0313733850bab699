using System;
using System.Collections;
using System.Data;

using Welririx.Core;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.Property;

namespace Welririx.SolidWasteManagement
{	
	//---------------------------------
	/// <summary>
	/// Responsible for searching addresses to append to a Solid Waste route
	/// </summary>
	public class SolidWasteAddressGBSearchApplet : Welririx.UI.Web.ChildVisualApplet
	{
		/// <summary>
		/// Result codes reported by this applet; each value is passed as the code of a new Result
		/// when the matching failure is detected here.
		/// </summary>
		public struct ResultCodesApplet
		{
			public static long ComponentIsNullFromCompList = 0;
			public static long LoadError = 1;
			public static long ObjectIsNull = 2;
			public static long ComponentIsNull = 3;
		}

		//Properties of this class
		private const string m_Address = "Address";
		/// <summary>
		/// State keys. The address-key list and the existing-route-address-key list are parallel:
		/// entry i of each refers to the same selected address, and the index key holds the
		/// position where processing resumes.
		/// </summary>
		private const string m_STATE_RouteKey = "RouteKey";	
		private const string m_STATE_AL_AddrKey = "ArrayListAddressKey";
		private const string m_STATE_AL_ExistRouteAddrKey = "ArrayListExistRouteAddrKey";
		private const string m_STATE_AL_Index = "ArrayListIndex";		
        
		/// <summary>
		/// Name of Aspx configj file for Solid Waste Applet
		/// </summary>
		protected override string PageUrl{get {return PagePath + "/SolidWasteAddressGBSearch.aspx";}}
		
		//-------------------------

		/// <summary>
		/// Default Constructor
		/// </summary>
		public SolidWasteAddressGBSearchApplet(){}
		
		//-------------------------

		/// <summary>
		/// Initializes the applet's Components
		/// List based or otherwise
		/// </summary>
		/// <returns>Results of Execution</returns>
		protected override Result SetDefaultValues()
		{
			Result lobjResult = base.SetDefaultValues();
			this.CompList.Add("Welririx.Property.GBAddress",m_Address);
			return lobjResult;
		}		

		//-------------------------

		/// <summary>
		/// This method clears state values after the user cleared the state
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			this.ClearStateValue(m_STATE_RouteKey);
			this.ClearStateValue(m_STATE_AL_AddrKey);			
			this.ClearStateValue(m_STATE_AL_ExistRouteAddrKey);
			this.ClearStateValue(m_STATE_AL_Index);			
		}

		//-------------------------

		/// <summary>
		/// This method initially opens the Address Search form 
		/// </summary>
		/// <param name="sRouteId">Route Id</param>
		/// <param name="iRouteKey">Route Key</param>
		/// <returns>Results of execution</returns>
		public Result InitView(string sRouteId, int iRouteKey) 
		{
			Result lobjResult = Result.Success;
			lobjResult += this.OpenModalWindow(PageUrl,680,661, "Insert Addresses in to " + sRouteId);
			this.SaveStateValue(m_STATE_RouteKey, iRouteKey);			
			return lobjResult;
		}		

		//-------------------------

		/// <summary>
		/// This method Overrides the Initial Load method to swap out the User Control 
		/// Container with the Gride Search Control 
		/// </summary>
		/// <returns>Results of execution</returns>
		protected override Result InitialLoad()
		{
			Result lobjResult = base.InitialLoad();
			lobjResult += this.SwapView("uccAddressSearchGrid",(this.PagePath + "/SolidWasteAddressSearchGrid.ascx"));
			return lobjResult;
		}

		//----------------------------

		/// <summary>
		/// This method calls the method to load the grid with search results.
		/// </summary>
		/// <returns>Results of execution</returns>
		public Result OnClickSearch()
		{
			Result lobjResult = Result.Success;
			lobjResult += LoadSearchGrid();
			return lobjResult;
		}

		//---------------------------------

		/// <summary>
		/// This method validates the selections made on the grid and sends the 
		/// addresses to other functions to verify Route Address association.
		/// </summary>
		/// <returns></returns>
		public Result OnClickAppendToRoute() 
		{			
			Result lobjResult = Result.Success;
			int iAddrKey = 0;
			// The lists and index are cleared before the selected rows are collected, so a second
			// append never replays addresses from an earlier one.
			this.ClearStateValue(m_STATE_AL_AddrKey);
			this.ClearStateValue(m_STATE_AL_ExistRouteAddrKey);
			this.ClearStateValue(m_STATE_AL_Index);
            			
			object gridstate = this.GetControlValue(GetDecoratedName("gridAddr"));

			if( gridstate != null)
			{							
				GridState obj = (GridState)gridstate;

				foreach (GridState.GridRow sRow in obj.SelectedRows)
				{
					// The first failed lookup stops collecting; the rows already collected are not
					// processed because InitiateAddUpdate only runs on success.
					if(!lobjResult.IsSuccess)
						break;
					foreach (GridState.GridCell gCell in sRow.Cells)
					{
						// A row without a gcAddressKey cell keeps the key from the previous row,
						// and a first row without one keeps 0.
						if(gCell.Column.ID.Equals("gcAddressKey"))
							iAddrKey = Converter.CastToInt(gCell.Value);
					}				
					lobjResult+= CheckRouteAddressExists(iAddrKey);
				}				
			}
			else 
			{
				lobjResult += new Result(this, SolidWasteAddressGBSearchApplet.ResultCodesApplet.ObjectIsNull, ResultSeverity.Error,
					"Grid control value is null in OnClickAppendToRoute");
			}			
			if(lobjResult.IsSuccess)
				lobjResult += InitiateAddUpdate();
            
			return lobjResult;
		}
		
		//-----------------------

		/// <summary>
		/// This is the call back function that handles the response from the RouteAddress Task Applet.
		/// When a Route Address already exists, the user can Transfer, Skip or Stop. This function handles
		/// those responses.
		/// </summary>
		/// <param name="arrInfo">Parameter collection passed by the applet close event</param>
		/// <returns>Results of the execution</returns>
		public Result OnTransferRouteAddressAppletClose(params object[] arrInfo)
		{
			Result lobjResult = Result.Success;
			SolidWasteRouteAddressTask raTask = SolidWasteRouteAddressTask.None;
			if(arrInfo != null && arrInfo.Length > 0)
				raTask = (SolidWasteRouteAddressTask) arrInfo[0];
			// Resumes at the position InitiateAddUpdate saved before it opened the transfer
			// applet; that entry is the address the user just answered for.
			int iIndex  = Converter.CastToInt(this.GetStateValue(m_STATE_AL_Index));
		 	ArrayList alAddrKey = (ArrayList) this.GetStateValue(m_STATE_AL_AddrKey);
            ArrayList alExistRouteAddrKey = (ArrayList) this.GetStateValue(m_STATE_AL_ExistRouteAddrKey);
			int iAddr = Converter.CastToInt(alAddrKey[iIndex]);
            int iExistRouteAddrKey = Converter.CastToInt(alExistRouteAddrKey[iIndex]);

			if(raTask == SolidWasteRouteAddressTask.Skip)
			{
				// Skip moves past the address without writing anything.
				iIndex++;
				this.SaveStateValue(m_STATE_AL_Index, iIndex);
			}
			else if(raTask == SolidWasteRouteAddressTask.Transfer)
			{
				// The index is advanced and saved before the transfer, so InitiateAddUpdate
				// continues with the next address and never asks about this one again.
				iIndex++;
				this.SaveStateValue(m_STATE_AL_Index, iIndex);
				lobjResult += AddUpdateRouteAddress(iAddr, SolidWasteRouteAddressTask.Transfer, iExistRouteAddrKey);
			}
			else if(raTask == SolidWasteRouteAddressTask.Stop)
			{				
				// Stop sets the index to the list length, so the InitiateAddUpdate call that
				// follows finds nothing left to process.
				this.SaveStateValue(m_STATE_AL_Index, alExistRouteAddrKey.Count);
			}
			// Processing resumes after every answer, even Stop, which then only saves the final
			// index.
			if(lobjResult.IsSuccess)
				lobjResult += InitiateAddUpdate();
			return lobjResult;
		}

		//----------------------------
		
		/// <summary>
		/// This method is responsible for selecting all addresses from the grid
		/// </summary>
		/// <returns>Results of execution</returns>
		public Result OnClickSelectAll()
		{
			Result lobjResult = Result.Success;
			GridState gridData = GetControlValue(GetDecoratedName("gridAddr")) as GridState;
			if(gridData != null && gridData.Data != null && gridData.Data.Table != null)
			{
				// Each row is selected by its first column, the address key (gcAddressKey is the
				// first column LoadSearchGrid builds).
				for(int i=0; i < gridData.Data.Count;i++)
					lobjResult += gridData.SelectRowByKey(gridData.Data[i][0], true);
			}
			return lobjResult;
		}

		//----------------------------

		/// <summary>
		/// This method is responsible for clearing all Grid Row selections done before
		/// </summary>
		/// <returns>Results of execution</returns>
		public Result OnClickClearAll()
		{
			Result lobjResult = Result.Success;
			GridState gridData = GetControlValue(GetDecoratedName("gridAddr")) as GridState;
			if(gridData != null)
				lobjResult += gridData.ClearSelections();
			return lobjResult;
		}

		//---------------------------------	

		/// <summary>
		/// This method verifies if the selected address is already associaed with a route
		/// </summary>
		/// <param name="iAddrKey">Address Key</param>
		/// <returns>Results of execution</returns>
		private Result CheckRouteAddressExists(int iAddrKey)
		{
			Result lobjResult = Result.Success;
			int iExistRouteAddrKey = 0;			
			DBOperativeCollection retCol = new DBOperativeCollection();
			DBOperativeCollection whereCol = new DBOperativeCollection();
			CDBSchema tableSchema = null;
			DataSource dataHelper = new DataSource(); 
			SchemaLoader loader = null;

			retCol.Add(new IDOperativeByCommonID("SolidWasteManagement","SolidWasteRouteAddress.RouteAddressKey")); 
			retCol.Add(new IDOperativeByCommonID("SolidWasteManagement","SolidWasteRouteAddress.RouteKey.RouteKey"));
			whereCol.Add(new IDOperativeByCommonID("SolidWasteManagement","SolidWasteRouteAddress.AddressKey.AddressKey", ComparisonOperator.EqualsTo, iAddrKey));
			// Assemble schema to select data from 
			loader = new SchemaLoader(CurrentUser.GetProvider());
			lobjResult += loader.GenerateSchemaByCommonID("SolidWasteManagement","SolidWasteRouteAddress",ref tableSchema); 
			if (lobjResult.IsSuccess)
				lobjResult += loader.AddToSchemaByCommonID("SolidWasteManagement", "SolidWasteRouteAddress.AddressKey", ref tableSchema);
			if (lobjResult.IsSuccess)
				lobjResult += loader.AddToSchemaByCommonID("SolidWasteManagement", "SolidWasteRouteAddress.RouteKey", ref tableSchema);

			// Initialize dataHelper by passing previously assembled schema and connection provider
			if (lobjResult.IsSuccess) 
				lobjResult += dataHelper.Init(tableSchema, CurrentUser.GetProvider());

			DataSet data = null;
			// Retrieve data 
			if (lobjResult.IsSuccess) 
				lobjResult += dataHelper.Select(retCol, whereCol, out data);
			// No matching row leaves iExistRouteAddrKey at 0, meaning the address is not on any
			// route.
			if (lobjResult.IsSuccess && data != null && data.Tables.Count > 0 && data.Tables[0].Rows.Count > 0) 
            {
				iExistRouteAddrKey= Converter.CastToInt(data.Tables[0].Rows[0][0]);
			}
			// Every address appends exactly one entry to both lists (0 when not on a route),
			// keeping them the same length and aligned by index. For example, selecting addresses
			// 11 and 12 where only 12 is on a route gives [11, 12] and [0, k].
			if(lobjResult.IsSuccess)
			{
				if(this.GetStateValue(m_STATE_AL_AddrKey) != null)
				{
					ArrayList temp = (ArrayList) this.GetStateValue(m_STATE_AL_AddrKey);
					temp.Add(iAddrKey);
					this.SaveStateValue(m_STATE_AL_AddrKey,temp);
				}
				else 
				{
					ArrayList temp = new ArrayList();
					temp.Add(iAddrKey);
					this.SaveStateValue(m_STATE_AL_AddrKey, temp);
				}
				if (iExistRouteAddrKey > 0) 
				{
					if(this.GetStateValue(m_STATE_AL_ExistRouteAddrKey) != null)
					{
						ArrayList temp = (ArrayList) this.GetStateValue(m_STATE_AL_ExistRouteAddrKey);
						temp.Add(iExistRouteAddrKey);
						this.SaveStateValue(m_STATE_AL_ExistRouteAddrKey,temp);
					}
					else 
					{
						ArrayList temp = new ArrayList();
						temp.Add(iExistRouteAddrKey);
						this.SaveStateValue(m_STATE_AL_ExistRouteAddrKey, temp);
					}
				}
				else 
				{
					if(this.GetStateValue(m_STATE_AL_ExistRouteAddrKey) != null)
					{
						ArrayList temp = (ArrayList) this.GetStateValue(m_STATE_AL_ExistRouteAddrKey);
						temp.Add(0);
						this.SaveStateValue(m_STATE_AL_ExistRouteAddrKey,temp);
					}
					else 
					{
						ArrayList temp = new ArrayList();
						temp.Add(0);
						this.SaveStateValue(m_STATE_AL_ExistRouteAddrKey, temp);
					}
				}
			}                        
			return lobjResult;
		}

		//-------------------------
		
		/// <summary>
		/// Calls the Solid Waste Route Address Component to add / update the route address
		/// </summary>
		/// <param name="iAddrKey">Address Key</param>
		/// <param name="raTask">Solidaste Route Address Task - Add or Transfer</param>
		/// <param name="iExistRouteAddrKey">Existing Route Address Key</param>
		/// <returns>Results of execution</returns>
		private Result AddUpdateRouteAddress(int iAddrKey, SolidWasteRouteAddressTask raTask, int iExistRouteAddrKey)
		{
			Result lobjResult = Result.Success;            
			ISolidWasteRouteAddress objNewRtAddr = (ISolidWasteRouteAddress) NewComponent("Welririx.SolidWasteManagement.SolidWasteRouteAddress", CurrentUser);        
      
			if(objNewRtAddr == null)
			{
				lobjResult += new Result(this, SolidWasteAddressGBSearchApplet.ResultCodesApplet.ComponentIsNull, ResultSeverity.Error,
					"RouteAddress component is null in AddUpdateRouteAddress");
			}

			if(lobjResult.IsSuccess)
			{            
				objNewRtAddr.RouteKey.RouteKey = Converter.CastToInt(this.GetStateValue(m_STATE_RouteKey));
				objNewRtAddr.Comments = String.Empty;
				objNewRtAddr.AddressKey.AddressKey = iAddrKey;
				// A transfer copies the comments of the existing route address to the new one
				// before the existing one is moved.
				if(raTask == SolidWasteRouteAddressTask.Transfer)
				{                
					ISolidWasteRouteAddress objExistRtAddr = (ISolidWasteRouteAddress) NewComponent("Welririx.SolidWasteManagement.SolidWasteRouteAddress", CurrentUser);        
					if(objExistRtAddr != null)
					{
						objExistRtAddr.RouteAddressKey = iExistRouteAddrKey;
						lobjResult += objExistRtAddr.LoadByKey();
						objNewRtAddr.Comments = objExistRtAddr.Comments;
						int iIndexNo = NullDefault.IntDefault;              
						int iMaxSeqNumber = NullDefault.IntDefault;               
						lobjResult += objNewRtAddr.GetMaxIndexNo(out iIndexNo);
						if(lobjResult.IsSuccess)
							lobjResult += objNewRtAddr.GetMaxSequenceNumber(out iMaxSeqNumber);
						if(lobjResult.IsSuccess)
						{
							// The new address goes at the end of the route. For example, a maximum
							// index of 7 and a maximum sequence of 40 give 8 and 41.
							objNewRtAddr.IndexNumber = iIndexNo + 1;
							objNewRtAddr.SequenceNumber = iMaxSeqNumber + 1;
							lobjResult += objExistRtAddr.TransferAddress(objNewRtAddr);
						}
					}
					else
					{
						lobjResult += new Result(this, SolidWasteAddressGBSearchApplet.ResultCodesApplet.ComponentIsNull, ResultSeverity.Error,
							"RouteAddresses Componenet is null in AddUpdateRouteAddress");
					}
				}
				else if(raTask == SolidWasteRouteAddressTask.Add)
				{
					int iIndexNo = NullDefault.IntDefault;              
					int iMaxSeqNumber = NullDefault.IntDefault;               
					lobjResult += objNewRtAddr.GetMaxIndexNo(out iIndexNo);
					if(lobjResult.IsSuccess)
						lobjResult += objNewRtAddr.GetMaxSequenceNumber(out iMaxSeqNumber);
					if(lobjResult.IsSuccess)
					{
						objNewRtAddr.IndexNumber = iIndexNo + 1;
						objNewRtAddr.SequenceNumber = iMaxSeqNumber + 1;
						lobjResult += objNewRtAddr.AddRouteAddress();
					}
				}
			}
			// Result code 2018 is shown to the user as the "RecordModified" message, logged, and
			// turned into success, so the remaining addresses are still processed.
			if(lobjResult.Code == SolidWasteRoute.ResultCodes.RecordModified)
			{				
				DisplayMessage("RecordModified");
				ServerApplication.LogEntry("AddUpdateRouteAddress",lobjResult);
				lobjResult = Result.Success;
			}
			return lobjResult;
		}

		//----------------------

		/// <summary>
		/// This method initiates the update process by invoking the Route Address Task 
		/// Applet when a Transfer is destined to happen, a Transfer happens when a selected
		/// address already has a Route Address association.
		/// </summary>
		/// <returns>Results of execution</returns>
		private Result InitiateAddUpdate()
		{
			// Walks the parallel lists from the saved index. An address not on any route is added
			// at once. An address already on a different route opens the transfer applet and
			// pauses the loop; OnTransferRouteAddressAppletClose resumes it.
			Result lobjResult = Result.Success;
			int iIndex = 0;
			ArrayList alExistRouteAddrKey = new ArrayList();			

			if(this.GetStateValue(m_STATE_AL_ExistRouteAddrKey) != null)
			{
				alExistRouteAddrKey = (ArrayList) this.GetStateValue(m_STATE_AL_ExistRouteAddrKey);
				if(this.GetStateValue(m_STATE_AL_Index) != null)
					iIndex = Converter.CastToInt(this.GetStateValue(m_STATE_AL_Index));
				else 
					iIndex = 0;
                
				for(; iIndex < alExistRouteAddrKey.Count ; iIndex++)
				{
					if(lobjResult.IsSuccess)
					{					
						// The current position is saved before any child applet opens, so the
						// close callback knows which address the answer applies to.
						this.SaveStateValue(m_STATE_AL_Index,iIndex);						
						ISolidWasteRouteAddress objRouteAddr = null;      						
						if(Converter.CastToInt(alExistRouteAddrKey[iIndex]) > 0)
						{
							objRouteAddr= (ISolidWasteRouteAddress) NewComponent("Welririx.SolidWasteManagement.SolidWasteRouteAddress", CurrentUser);        
							if(objRouteAddr != null)
							{
								objRouteAddr.RouteAddressKey= Converter.CastToInt(alExistRouteAddrKey[iIndex]);
								lobjResult += objRouteAddr.LoadByKey();
								if(lobjResult.IsSuccess)
								{		
									int iCurrentRouteKey = Converter.CastToInt(this.GetStateValue(m_STATE_RouteKey));
									int iExistingRouteKey = objRouteAddr.RouteKey.RouteKey;
									// An address already on the current route is neither added nor
									// transferred; the loop simply moves on.
									if(iCurrentRouteKey != iExistingRouteKey)
									{
										lobjResult += CallChildApplet("Welririx.SolidWasteManagement.SolidWasteTransferRouteAddressApplet", 
											new EventDelegate(OnTransferRouteAddressAppletClose),Converter.CastToInt(alExistRouteAddrKey[iIndex]), Converter.CastToInt(this.GetStateValue(m_STATE_RouteKey)));
										// Stops after opening one transfer dialog, so only one
										// prompt is open at a time.
										break;
									}
								}
							}
							else
							{
								lobjResult += new Result(this, SolidWasteAddressGBSearchApplet.ResultCodesApplet.ComponentIsNull, ResultSeverity.Error,
									"RouteAddresses component is null in InitiateUpdate");
							}
						}
						else 
						{
							ArrayList alAddrKey = (ArrayList) this.GetStateValue(m_STATE_AL_AddrKey);
							lobjResult += AddUpdateRouteAddress(Converter.CastToInt(alAddrKey[iIndex]),SolidWasteRouteAddressTask.Add, 0);
						}
					}
				}
			}
			// On a break, this saves the index of the pending address; when the loop finishes, it
			// saves alExistRouteAddrKey.Count.
			this.SaveStateValue(m_STATE_AL_Index, iIndex);
			return lobjResult;
		}

		//-------------------------

		/// <summary>
		/// This function loads the grid with the addresses( Step by Step ) which qualify the selection 
		/// criteria as executed from AddressSearchApplet
		/// </summary>
		/// <returns>Results of execution</returns>
		private Result LoadSearchGrid()
		{		
			Result lResult = Result.Success;
			//Assemble schema to select data from			
			DBOperativeCollection retCol = new DBOperativeCollection();
			DBOperativeCollection whereCol = new DBOperativeCollection();
			VisualDelegate pAddSearchApp = FindChild("Welririx.Property.AddressSearchApplet");
			if(pAddSearchApp != null)
				lResult += CallChildApplet(pAddSearchApp, "GetSearchParams",retCol, whereCol,true);
			SqlBuilder sqlHelper = new SqlBuilder(this.Context.CurrentUser.GetProvider());
			DataSetPager addrData = null;
			DataTablePager addrTable = null;
			if (lResult.IsSuccess && sqlHelper != null) 
			{
				sqlHelper.InitializeQuery();
				lResult += sqlHelper.AddTableToQuery("Property", m_Address);
			}
			if (lResult.IsSuccess) 
			{
				if (retCol != null)
					sqlHelper.SetAllSelectColumns(retCol);
				if (whereCol != null) 
				{
					// Area and subdivision filters are added only when non-empty and are combined
					// with the search applet's conditions.
					object  lobjValue = this.GetControlValue(GetDecoratedName("ebArea"));
					if (lobjValue != null && lobjValue.ToString().Length > 0)
						whereCol.Add(new IDOperativeByCommonID("Property","Address.Area",ComparisonOperator.EqualsTo,lobjValue.ToString()));
					lobjValue = this.GetControlValue(GetDecoratedName("ebSubDivisionCode"));
					if (lobjValue != null && lobjValue.ToString().Length > 0)
						whereCol.Add(new IDOperativeByCommonID("Property","Address.SubDivisionCode",ComparisonOperator.EqualsTo,lobjValue.ToString()));
                
					sqlHelper.SetAllWhereOperatives(whereCol);
				}
				lResult += sqlHelper.ExecuteSql(out addrData);
			}
			if (lResult.IsSuccess && addrData != null && addrData.Tables.Count > 0) 
				addrTable = addrData.Tables[0];            
            
			if (lResult.IsSuccess && addrTable != null)
			{
				DataTable table = new DataTable();
				table.Columns.Add(new DataColumn("gcAddressKey",typeof(int)));
				table.Columns.Add(new DataColumn("gcAddress", typeof(string)));
				table.Columns.Add(new DataColumn("gcArea", typeof(string)));
				table.Columns.Add(new DataColumn("gcSubDiv", typeof(string)));
                
				IAddress objAddress = (IAddress) NewComponent("Welririx.Property.Address", CurrentUser);			
				if (objAddress == null) 
				{
					lResult += new Result(this, SolidWasteAddressGBSearchApplet.ResultCodesApplet.ComponentIsNull, ResultSeverity.Error,
						"Address componenet is null in LoadSearchGrid");
				}

                foreach (DataRow row in addrTable.Rows)
				{
					if (!lResult.IsSuccess)
						break;
					lResult += objAddress.Clear();
                    // The first column of each result row is used as the address key; each address
                    // is reloaded to build its display string.
                    objAddress.AddressKey = Converter.CastToInt(row[0]);					
					lResult += objAddress.LoadByKey();                    
					String tempString = NullDefault.StringDefault;
					if (lResult.IsSuccess)
						lResult += objAddress.AsString(out tempString);					
					// A row is added even if loading or formatting failed, in which case the loop
					// breaks on the next pass.
					table.Rows.Add(new Object[] { objAddress.AddressKey, tempString, 
										objAddress.Area.Code, objAddress.SubDivisionCode.Code});
				}
                
				//Populate the table with data
				object gridstate = this.GetControlValue(GetDecoratedName("gridAddr"));
				if (gridstate != null)
				{
					GridState obj = (GridState)gridstate;                    
					// The previous results are cleared before the new table is added, so searches
					// replace results rather than add to them.
					lResult += obj.ClearData();
					if(lResult.IsSuccess)
						lResult += obj.AddData(table,false);
				}
			}            
			return lResult;
		}		
		
		//----------------------------

		/// <summary>
		/// Helper method to msg id into a string value based 
		/// on user's current culture 
		/// </summary>   
		/// <param name="sMsgID">Message Id</param>
		/// <returns>Results of execution</returns>
		private Result DisplayMessage(string sMsgID)
		{
			Result lobjResult = Result.Success;
			string resultString = null;
			if(ServerApplication.Strings != null)
				lobjResult += ServerApplication.Strings.LoadLocalString(ref resultString, this, sMsgID);
			// No message box is opened when the localized string is missing or empty.
			if(lobjResult.IsSuccess && resultString != null && resultString.Length > 0)
				lobjResult += OpenMessageBox(resultString);            
			return lobjResult;
		}			
	}
}
