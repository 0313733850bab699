/*
 * Drives a modal page for editing one solid-waste route address. A caller passes the record key to
 * InitView, which stores it in applet state and opens the modal window. InitialLoad reads that key
 * back, loads the route address component registered in SetDefaultValues and sets the comments
 * toggle label. DefaultSaveRule validates the page, updates the record and closes the modal with a
 * refresh request. OnClickComments swaps a user container between a comments page and a blank
 * page, and CleanUpStateSettings removes the saved key.
 */
namespace Welririx.SolidWasteManagement
{
    using System;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;

    public class SolidWasteModifyRouteAddressApplet : ChildVisualApplet
    {
        /// <summary>
        /// State key written by InitView and read by InitialLoad, so the key survives until the
        /// modal page loads.
        /// </summary>
        private const string m_STATE_RouteAddrKey = "RouteAddressKey";
        /// <summary>
        /// ID under which the component is registered in CompList; InitialLoad and DefaultSaveRule
        /// fetch it by this same ID.
        /// </summary>
        private const string m_RouteAddresses = "SolidWasteRouteAddress";
        private const string m_ADDVIEWCOMMENTSLabel = "lblAddViewComments";
        private const string m_COMMENTSUserContainer = "uccComments";
        private const string m_BLANKPage = "SolidWasteBlank.ascx";
        private const string m_COMMENTSPage = "SolidWasteComments.ascx";

        protected override string PageUrl
        {
            get { return PagePath + "/SolidWasteModifyRouteAddress.aspx"; }
        }

        public SolidWasteModifyRouteAddressApplet()
        {
        }

        protected override Result SetDefaultValues()
        {
            Result iBCResult = base.SetDefaultValues();

            if (iBCResult.IsSuccess)
            {
                // Registered only when the base defaults succeed, so later lookups by
                // m_RouteAddresses find nothing after a failed base setup.
                CompList.Add("Welririx.SolidWasteManagement.SolidWasteRouteAddress", m_RouteAddresses);
            }

            return iBCResult;
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue(m_STATE_RouteAddrKey);
        }

        public Result InitView(int iRouteAddrKey)
        {
            Result ieResult = Result.Success;

            // The key must be saved before the window opens, because the modal page gets it only
            // through state in InitialLoad.
            SaveStateValue(m_STATE_RouteAddrKey, iRouteAddrKey);
            ieResult += OpenModalWindow(PageUrl, 445, 299, "Route Address Information");
            return (ieResult);
        }

        protected override Result InitialLoad()
        {
            Result ieResult = base.InitialLoad();
            ISolidWasteRouteAddress bcRouteAddress = (ISolidWasteRouteAddress) CompList.GetByID(m_RouteAddresses);

            // The else branch runs when the base load failed or the component is missing, and adds
            // the same error in both cases.
            if (ieResult.IsSuccess && bcRouteAddress != null)
            {
                // The key must be set before LoadByKey, which loads the record for whatever key
                // the component holds.
                bcRouteAddress.RouteAddressKey = Converter.CastToInt(GetStateValue(m_STATE_RouteAddrKey));
                ieResult += bcRouteAddress.LoadByKey();

                if (ieResult.IsSuccess)
                {
                    // The label is set only after a successful load.
                    ieResult += SetCommentsLabel();
                }
            }
            else
            {
                ieResult += new Result(this, ResultCodesApplet.ComponentIsNullFromCompList, ResultSeverity.Error,
                                       "RouteAddress component is null in InitialLoad");
            }

            return ieResult;
        }

        public override Result DefaultSaveRule()
        {
            Result ieResult = Result.Success;
            // When validation fails, no update runs and ieResult stays Success, so neither branch
            // below fires and the modal stays open.
            bool bValidates = ValidatePageControls();

            if (bValidates)
            {
                ISolidWasteRouteAddress bcRouteAddresses = (ISolidWasteRouteAddress) CompList.GetByID(m_RouteAddresses);

                if (bcRouteAddresses != null)
                {
                    ieResult += bcRouteAddresses.UpdateRouteAddress();
                }
                else
                {
                    ieResult += new Result(this, ResultCodesApplet.ComponentIsNullFromCompList, ResultSeverity.Error,
                                           "RouteAddress component is null in DefaultSaveRule");
                }
            }

            // On success the modal closes and passes "Refresh" back. A RecordModified code shows a
            // localized message, logs the result and is reset to Success, so the caller sees no
            // error. Any other failure is returned unchanged.
            if (bValidates && ieResult.IsSuccess)
            {
                ieResult += CloseModalView(true, "Refresh");
            }
            else if (ieResult.Code == SolidWasteRoute.ResultCodes.RecordModified)
            {
                ieResult += DisplayMessage("RecordModified");
                ServerApplication.LogEntry("DefaultSaveRule", ieResult);
                ieResult = Result.Success;
            }

            return (ieResult);
        }

        public Result OnClickComments()
        {
            Result ieResult = Result.Success;
            object oControlValue = GetControlValueContaining(m_ADDVIEWCOMMENTSLabel);
            string sControlValue = NullDefault.StringDefault;
            if (oControlValue != null)
            {
                sControlValue = Converter.CastToString(oControlValue);
            }

            // The label text serves as the toggle state. "Hide Comments" means the comments are
            // showing, so this click hides them. Any other text, including a null control value,
            // shows them.
            if (sControlValue.Equals("Hide Comments"))
            {
                ieResult += SetControlValueContaining(m_ADDVIEWCOMMENTSLabel, "Update Comments");
                ieResult += SwapView(m_COMMENTSUserContainer, PagePath + "/" + m_BLANKPage);
            }
            else
            {
                ieResult += SetControlValueContaining(m_ADDVIEWCOMMENTSLabel, "Hide Comments");
                ieResult += SwapView(m_COMMENTSUserContainer, PagePath + "/" + m_COMMENTSPage);
            }

            return (ieResult);
        }

        private Result DisplayMessage(string sMsgID)
        {
            Result ieResult = Result.Success;
            string sMessage = null;

            if (ServerApplication.Strings != null)
            {
                // sMessage is filled by reference and stays null when no string table exists.
                ieResult += ServerApplication.Strings.LoadLocalString(ref sMessage, this, sMsgID);
            }

            // A message box opens only when a non-empty localized string was loaded.
            if (ieResult.IsSuccess && sMessage != null && sMessage.Length > 0)
            {
                ieResult += OpenMessageBox(sMessage);
            }

            return (ieResult);
        }

        private Result SetCommentsLabel()
        {
            Result ieResult = Result.Success;
            Label lblComments = FindControl(m_ADDVIEWCOMMENTSLabel) as Label;

            if (lblComments != null)
            {
                // Starting at "Update Comments" makes the first OnClickComments call take the
                // branch that shows the comments page.
                lblComments.Text = "Update Comments";
            }
            else
            {
                ieResult += new Result(this,
                                       ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error,
                                       "Label Control not found in SetCommentsLabel().");
            }
            return (ieResult);
        }

        /// <summary>
        /// Codes that tag the error Results this applet creates.
        /// </summary>
        public struct ResultCodesApplet
        {
            public static long ComponentIsNullFromCompList = 0;
            public static long LoadError = 1;
            public static long ObjectIsNull = 2;
            public static long ComponentIsNull = 3;
            public static long NOTFOUNDControl = 4;
        }
    }
}
