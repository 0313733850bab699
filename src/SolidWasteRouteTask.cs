using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Resources;
using Welririx.ServerApp.Admin;
using Welririx.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Applets;
using Welririx.UI.Web.Commands;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Layout;
using Welririx.Config;

namespace Welririx.SolidWasteManagement
{
    /// <summary>
    /// Mode of the route window: Create = 1 makes a new route, Modify = 2 edits one.
    /// </summary>
    public enum SolidWasteRouteTask			{Create = 1, Modify = 2}

}
