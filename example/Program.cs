// The start: plays the application server's part. Opens an applet (SolidWasteMainApplet when no
// arguments are given), then reads typed commands and prints the active page after each.
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.UI;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Page = Welririx.UI.Web.Controls.Page;

namespace RoutesConsole
{
	public static class Program
	{
		/// <summary>
		/// Usage text printed once at start; any first word not listed here falls to the default
		/// case and is raised as a method name on the session.
		/// </summary>
		const string Help = "commands: open <type> [args] | set <control> <value> | node <tree> <node id> | select <grid> [keys] | "
			+ "delete <grid> keys | cell <grid> <key> <column> <value> | <Method> [args] | show | quit";

		public static void Main(string[] args)
		{
			HostSession session = new HostSession();
			Console.WriteLine(Help);
			// Opens the applet named by the command-line arguments (the first is the type, the
			// rest its arguments) or SolidWasteMainApplet, by sending an ordinary open command
			// through Execute so the first page prints the same way as later ones.
			Console.Write(Execute(session, "open " + (args.Length > 0 ? string.Join(" ", args) : "SolidWasteMainApplet")));
			string line;
			// Stops at end of input or on a line that trims to quit; blank lines are skipped
			// because Execute reads words[0] and they would give it no word.
			while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
			{
				if (line.Trim().Length > 0)
					Console.Write(Execute(session, line));
			}
		}

		/// <summary>Carries out one typed command and returns the active page as printed.</summary>
		public static string Execute(HostSession session, string line)
		{
			// Splitting drops empty entries, so repeated spaces never make empty arguments; rest
			// holds everything after the command word.
			string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			string[] rest = words.Skip(1).ToArray();
			VisualApplet applet = session.Active;
			Control page = applet != null ? applet.Page : null;
			// The grid is resolved once here from the first argument, for select, delete and cell;
			// it is null when there is no applet, no argument, or the control's value is not a
			// GridState.
			GridState grid = rest.Length > 0 && applet != null ? applet.GetControlValue(rest[0]) as GridState : null;
			switch (words[0])
			{
				case "open":
					session.Open(rest[0], rest.Skip(1).ToArray<object>());
					break;
				case "set":
					// The value comes from splitting the trimmed line into at most three parts, so
					// it keeps its inner spaces: set ebArea North Side gives ebArea the value
					// North Side; with no value the control gets an empty string.
					Report(session, applet == null || rest.Length < 1 ? "set <control> <value>"
						: Failure(applet.SetControlValue(rest[0], line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries).Skip(2).FirstOrDefault() ?? "")));
					break;
				case "node":
					// Only a Tree found under the active page, with exactly two arguments, is
					// used; setting its Selection marks the given node id as the acted-on node.
					Tree tree = page != null && rest.Length == 2 ? Page.Find(page, rest[0]) as Tree : null;
					if (tree != null)
						tree.Selection = new TreeSelectionState { ActionNodeId = rest[1] };
					Report(session, tree == null ? "node <tree> <node id>: no such tree" : null);
					break;
				case "select":
					if (grid != null)
					{
						// Selections are cleared first so the listed keys become the whole
						// selection; select with only a grid name just clears it. Each key that
						// fails to select adds its own error.
						grid.ClearSelections();
						foreach (string key in rest.Skip(1))
							Report(session, Failure(grid.SelectRowByKey(key, true)));
					}
					Report(session, grid == null ? "select <grid> [keys]: no such grid" : null);
					break;
				case "delete":
					// Every key after the grid name is passed to DeleteRows in one call.
					Report(session, grid == null ? "delete <grid> keys: no such grid" : Failure(grid.DeleteRows(rest.Skip(1))));
					break;
				case "cell":
					// Needs at least four arguments; the value is everything after the column name
					// joined by single spaces, and it is written only when the row is found by key
					// and the column exists.
					DataRow row = grid != null && rest.Length >= 4 ? grid.FindRow(rest[1]) : null;
					if (row != null && row.Table.Columns.Contains(rest[2]))
						row[rest[2]] = string.Join(" ", rest.Skip(3));
					Report(session, row == null || !row.Table.Columns.Contains(rest[2]) ? "cell <grid> <key> <column> <value>: no such cell" : null);
					break;
				case "show":
					break;
				default:
					// Any other first word is handed to the session as a method to raise, with the
					// remaining words as its arguments.
					session.Raise(words[0], rest);
					break;
			}
			// Every command, including show and failed ones, ends by printing the active page.
			return Render(session);
		}

		static string Failure(Welririx.Core.Result result)
		{
			// Turns a result into an error text, or null on success so Report ignores it.
			return result.IsSuccess ? null : result.ToString();
		}

		static void Report(HostSession session, string error)
		{
			// Errors collect on the session until Render prints and clears them.
			if (error != null)
				session.Errors.Add(error);
		}

		public static string Render(HostSession session)
		{
			StringBuilder text = new StringBuilder();
			VisualApplet applet = session.Active;
			if (applet != null)
			{
				// Uses the window title when set, else the page header title, followed by the
				// applet's type name.
				text.AppendFormat("== {0} ({1}) ==\n", applet.WindowTitle ?? applet.Page.HeaderTitle, applet.GetType().Name);
				Render(applet.Page, text, "");
			}
			foreach (string message in session.Messages)
				text.AppendLine("message: " + message);
			foreach (string error in session.Errors)
				text.AppendLine("error: " + error);
			// Clearing after printing means each message and error is printed once, under the page
			// shown after the command that caused it.
			session.Messages.Clear();
			session.Errors.Clear();
			return text.ToString();
		}

		static void Render(Control parent, StringBuilder text, string indent)
		{
			// Each control type has its own one-line form. Labels with empty text are skipped.
			// User controls print as [id] and other controls with children as id:, both with their
			// children indented two more spaces. Childless controls of other types print nothing.
			foreach (Control control in parent.Controls)
			{
				System.Web.UI.WebControls.WebControl web = control as System.Web.UI.WebControls.WebControl;
				string disabled = web != null && !web.Enabled ? " (disabled)" : "";
				if (control is EditBox)
					text.AppendFormat("{0}{1} = \"{2}\"{3}\n", indent, control.ID, ((EditBox) control).Text, disabled);
				else if (control is Welririx.UI.Web.Controls.CheckBox)
					text.AppendFormat("{0}{1} [{2}]{3}\n", indent, control.ID, ((Welririx.UI.Web.Controls.CheckBox) control).Checked ? "x" : " ", disabled);
				else if (control is DropDownBox)
					text.AppendFormat("{0}{1} = \"{2}\"{3}\n", indent, control.ID, ((DropDownBox) control).SelectedValue, disabled);
				else if (control is Welririx.UI.Web.Controls.Label && ((Welririx.UI.Web.Controls.Label) control).Text.Length > 0)
					text.AppendFormat("{0}{1}: {2}{3}\n", indent, control.ID, ((Welririx.UI.Web.Controls.Label) control).Text, disabled);
				else if (control is NavigationBar)
					text.AppendFormat("{0}{1}: {2}\n", indent, control.ID, string.Join(", ",
						((NavigationBar) control).DisabledButtons.Select(b => b.Key + (b.Value ? " disabled" : " enabled"))));
				else if (control is Grid)
					RenderGrid((Grid) control, text, indent);
				else if (control is Tree)
					RenderTree((Tree) control, null, text, indent);
				else if (control is UserControl)
				{
					text.AppendFormat("{0}[{1}]\n", indent, control.ID);
					Render(control, text, indent + "  ");
				}
				else if (control.Controls.Count > 0)
				{
					text.AppendFormat("{0}{1}:\n", indent, control.ID);
					Render(control, text, indent + "  ");
				}
			}
			// Validation messages are listed only at the level of a Page, after its controls.
			Page page = parent as Page;
			if (page != null && page.ValidationMessages.Count > 0)
				text.AppendLine("validation: " + string.Join(", ", page.ValidationMessages.Select(m => m.Key + ": " + m.Value)));
		}

		static void RenderGrid(Grid grid, StringBuilder text, string indent)
		{
			DataTable table = grid.State.Data.Table;
			// The header line gives the row count and, when there are any, the keys deleted from
			// the grid state.
			text.AppendFormat("{0}{1}: {2} row(s){3}\n", indent, grid.ID, table.Rows.Count,
				grid.State.DeletedKeys.Count > 0 ? ", deleted keys " + string.Join(" ", grid.State.DeletedKeys.ToArray()) : "");
			if (table.Columns.Count > 0)
				text.AppendFormat("{0}    {1}\n", indent, string.Join(" | ", table.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));
			foreach (DataRow row in table.Rows)
				text.AppendFormat("{0}  {1} {2}\n", indent, grid.State.IsSelected(row) ? "*" : " ", string.Join(" | ", row.ItemArray));
		}

		static void RenderTree(Tree tree, string node, StringBuilder text, string indent)
		{
			// At the top level the roots are the ids that have children or a menu but appear in no
			// child list; below that, a node's children come from its own list, or there are none.
			// For Children {root: [a, b], a: [c]} only root is a root, printed as tree: root, then
			// - a, then - c indented under a, then - b.
			foreach (string id in node == null ? tree.Children.Keys.Union(tree.Menus.Keys).Where(k => !tree.Children.Values.Any(c => c.Any(n => n.ID == k))).ToList()
				: tree.Children.ContainsKey(node) ? tree.Children[node].Select(n => n.ID).ToList() : new System.Collections.Generic.List<string>())
			{
				// Node text is found by searching every child list, so a root, which is in none,
				// prints without text.
				TreeNodeWeb web = tree.Children.Values.SelectMany(c => c).FirstOrDefault(n => n.ID == id);
				text.AppendFormat("{0}{1}{2}{3}{4}\n", indent, node == null ? tree.ID + ": " : "- ", id, web != null ? " " + web.Text : "",
					tree.Menus.ContainsKey(id) ? " {menu: " + string.Join(", ", tree.Menus[id].Select(m => m.Text + " -> " + m.Method)) + "}" : "");
				RenderTree(tree, id, text, indent + "  ");
			}
			// The selected node id is printed once, after the whole tree, not at each level.
			if (node == null && tree.Selection != null)
				text.AppendFormat("{0}  selected: {1}\n", indent, tree.Selection.ActionNodeId);
		}
	}
}
