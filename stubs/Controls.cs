// Stand-in for the application server's framework (Welririx.UI.Web.Controls): the server's
// controls, built on System.Web's own, and the page that carries out the applets' commands.
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web;

namespace Welririx.UI.Web.Controls
{
	public class Page : System.Web.UI.Page
	{
		public string HeaderTitle { get; set; }
		public string FocusedControl { get; set; }
		public Dictionary<string, string> ValidationMessages = new Dictionary<string, string>();

		public Result AddCommand(Command command)
		{
			return command.Apply(this);
		}

		/// <summary>Searches the whole page, through every container, by ID or decorated name.</summary>
		public static Control Find(Control root, string name)
		{
			foreach (Control child in root.Controls)
			{
				if (child.ID == name || DecoratedName(child) == name)
					return child;
				Control found = Find(child, name);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>The control's ID prefixed by the IDs of the views it sits in, e.g. "SolidWasteRouteGrid_gridAddresses".</summary>
		public static string DecoratedName(Control control)
		{
			string name = control.ID;
			for (Control parent = control.Parent; parent != null; parent = parent.Parent)
			{
				if (parent is UserControl && parent.ID != null)
					name = parent.ID + "_" + name;
			}
			return name;
		}
	}

	public class EditBox : System.Web.UI.WebControls.TextBox { }
	public class CheckBox : System.Web.UI.WebControls.CheckBox { }
	public class Label : System.Web.UI.WebControls.Label { }
	public class Button : System.Web.UI.WebControls.Button { }
	public class DropDownBox : System.Web.UI.WebControls.DropDownList { }
	public class GroupArea : System.Web.UI.WebControls.Panel { }
	public class GroupBox : System.Web.UI.WebControls.Panel { }
	public class Splitter : System.Web.UI.WebControls.Panel { }
	public class SearchGridLayout : System.Web.UI.WebControls.Panel { }
	public class UserControlContainer : System.Web.UI.WebControls.Panel { }
	public class TextTemplate : System.Web.UI.WebControls.Literal { }
	public class GridColumn : System.Web.UI.WebControls.WebControl { }
	public class DropDownItem { }

	public class NavigationBar : System.Web.UI.WebControls.WebControl
	{
		public Dictionary<string, bool> DisabledButtons = new Dictionary<string, bool>();
	}

	public class Grid : System.Web.UI.WebControls.WebControl
	{
		/// <summary>ID of the CompList collection component whose rows the grid shows.</summary>
		public string DataMember { get; set; }
		public GridState State = new GridState();

		public Result AddData(DataTable table)
		{
			return State.AddData(table);
		}
	}

	public class TreeNodeWeb
	{
		public TreeNodeWeb(string id, string text) { ID = id; Text = text; }
		public string ID { get; private set; }
		public string Text { get; private set; }
		public bool MightHaveChildren { get; set; }
		public string IconUrl { get; set; }
	}

	public class MenuCommand
	{
		public MenuCommand(string text, string method) { Text = text; Method = method; }
		public string Text { get; private set; }
		public string Method { get; private set; }
	}

	public class MenuCommandCollection : List<MenuCommand> { }

	public class Tree : System.Web.UI.WebControls.WebControl
	{
		public Dictionary<string, List<TreeNodeWeb>> Children = new Dictionary<string, List<TreeNodeWeb>>();
		public Dictionary<string, MenuCommandCollection> Menus = new Dictionary<string, MenuCommandCollection>();
		public TreeSelectionState Selection;
	}
}
