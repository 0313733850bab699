// Stand-in for the application server's framework (Welririx.UI.Web): the commands that applets
// send to their page, and the states of grids and trees.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Page = Welririx.UI.Web.Controls.Page;

namespace Welririx.UI.Web
{
	public abstract class Command
	{
		internal abstract Result Apply(Page page);

		protected static T Find<T>(Page page, string id, out Result result) where T : class
		{
			T control = Page.Find(page, id) as T;
			result = control != null ? Result.Success
				: new Result(page, 1, ResultSeverity.Error, typeof(T).Name + " " + id + " not found on the page");
			return control;
		}
	}

	public class CmdSetInternalButtonDisabled : Command
	{
		readonly string m_Bar, m_Button;
		readonly bool m_Disabled;

		public CmdSetInternalButtonDisabled(string navBar, string button, bool disabled)
		{
			m_Bar = navBar;
			m_Button = button;
			m_Disabled = disabled;
		}

		internal override Result Apply(Page page)
		{
			Result result;
			NavigationBar bar = Find<NavigationBar>(page, m_Bar, out result);
			if (bar != null)
				bar.DisabledButtons[m_Button] = m_Disabled;
			return result;
		}
	}

	public class CmdResetNode : Command
	{
		readonly string m_Tree, m_Node;

		public CmdResetNode(string tree, string node) { m_Tree = tree; m_Node = node; }

		internal override Result Apply(Page page)
		{
			Result result;
			Tree tree = Find<Tree>(page, m_Tree, out result);
			if (tree != null)
				Remove(tree, m_Node);
			return result;
		}

		static void Remove(Tree tree, string node)
		{
			List<TreeNodeWeb> children;
			if (tree.Children.TryGetValue(node, out children))
			{
				foreach (TreeNodeWeb child in children)
				{
					Remove(tree, child.ID);
					tree.Menus.Remove(child.ID);
				}
				tree.Children.Remove(node);
			}
		}
	}

	public class CmdAddTreeNode : Command
	{
		readonly string m_Tree, m_Parent;
		readonly TreeNodeWeb m_Node;

		public CmdAddTreeNode(string tree, string parent, TreeNodeWeb node) { m_Tree = tree; m_Parent = parent; m_Node = node; }

		internal override Result Apply(Page page)
		{
			Result result;
			Tree tree = Find<Tree>(page, m_Tree, out result);
			if (tree != null)
			{
				if (!tree.Children.ContainsKey(m_Parent))
					tree.Children[m_Parent] = new List<TreeNodeWeb>();
				tree.Children[m_Parent].Add(m_Node);
			}
			return result;
		}
	}

	public class CmdAddTreeContextMenuCommands : Command
	{
		readonly string m_Tree, m_Node;
		readonly bool m_Replace;
		readonly MenuCommandCollection m_Items;

		public CmdAddTreeContextMenuCommands(string tree, string node, bool replace, MenuCommandCollection items)
		{
			m_Tree = tree;
			m_Node = node;
			m_Replace = replace;
			m_Items = items;
		}

		internal override Result Apply(Page page)
		{
			Result result;
			Tree tree = Find<Tree>(page, m_Tree, out result);
			if (tree != null)
			{
				if (m_Replace || !tree.Menus.ContainsKey(m_Node))
					tree.Menus[m_Node] = new MenuCommandCollection();
				tree.Menus[m_Node].AddRange(m_Items);
			}
			return result;
		}
	}

	public class CmdSetFocus : Command
	{
		readonly string m_Control;

		public CmdSetFocus(string control) { m_Control = control; }

		internal override Result Apply(Page page)
		{
			page.FocusedControl = m_Control;
			return Result.Success;
		}
	}

	public class CmdSetValidationMsg : Command
	{
		readonly string m_Control, m_Message;

		public CmdSetValidationMsg(string control, string message) { m_Control = control; m_Message = message; }

		internal override Result Apply(Page page)
		{
			page.ValidationMessages[m_Control] = m_Message;
			return Result.Success;
		}
	}

	public class TreeSelectionState
	{
		public string ActionNodeId { get; set; }
	}

	/// <summary>What a grid holds: its rows (key in the first column), selection and deleted keys.</summary>
	public class GridState
	{
		DataTable m_Table = new DataTable();
		readonly List<string> m_Selected = new List<string>();

		public DataView Data { get { return m_Table.DefaultView; } }
		public ArrayList DeletedKeys = new ArrayList();

		public class GridColumnRef
		{
			public string ID { get; internal set; }
		}

		public class GridCell
		{
			public GridColumnRef Column { get; internal set; }
			public object Value { get; internal set; }
		}

		public class GridCellCollection : List<GridCell>
		{
			public GridCell GetByInternalColumnID(string id)
			{
				return this.FirstOrDefault(c => c.Column.ID == id);
			}
		}

		public class GridRow
		{
			public GridCellCollection Cells = new GridCellCollection();
		}

		public List<GridRow> SelectedRows
		{
			get
			{
				List<GridRow> rows = new List<GridRow>();
				foreach (DataRow row in m_Table.Rows)
				{
					if (!m_Selected.Contains(Convert.ToString(row[0])))
						continue;
					GridRow gridRow = new GridRow();
					foreach (DataColumn column in m_Table.Columns)
						gridRow.Cells.Add(new GridCell { Column = new GridColumnRef { ID = column.ColumnName }, Value = row[column] });
					rows.Add(gridRow);
				}
				return rows;
			}
		}

		public Result ClearData()
		{
			m_Table = new DataTable();
			m_Selected.Clear();
			DeletedKeys.Clear();
			return Result.Success;
		}

		public Result AddData(DataTable table, bool select = false)
		{
			m_Table.Merge(table, false, MissingSchemaAction.Add);
			if (select)
				foreach (DataRow row in table.Rows)
					SelectRowByKey(row[0], true);
			return Result.Success;
		}

		public Result SelectRowByKey(object key, bool select)
		{
			string k = Convert.ToString(key);
			if (FindRow(k) == null)
				return new Result(this, 1, ResultSeverity.Error, "No grid row " + k);
			m_Selected.Remove(k);
			if (select)
				m_Selected.Add(k);
			return Result.Success;
		}

		public Result ClearSelections()
		{
			m_Selected.Clear();
			return Result.Success;
		}

		public bool IsSelected(DataRow row)
		{
			return m_Selected.Contains(Convert.ToString(row[0]));
		}

		public DataRow FindRow(string key)
		{
			return m_Table.Rows.Cast<DataRow>().FirstOrDefault(r => Convert.ToString(r[0]) == key);
		}

		/// <summary>Takes the rows out of the grid and keeps their keys as deleted.</summary>
		public Result DeleteRows(IEnumerable<string> keys)
		{
			foreach (string key in keys)
			{
				DataRow row = FindRow(key);
				if (row == null)
					return new Result(this, 1, ResultSeverity.Error, "No grid row " + key);
				DeletedKeys.Add(Converter.CastToInt(row[0]));
				m_Selected.Remove(key);
				m_Table.Rows.Remove(row);
			}
			return Result.Success;
		}

		/// <summary>Puts the rows in the given key order (the rest after them) and numbers them 1, 2, ... in column 1.</summary>
		public Result Rearrange(IEnumerable<string> keys)
		{
			List<DataRow> order = keys.Select(FindRow).Where(r => r != null).ToList();
			order.AddRange(m_Table.Rows.Cast<DataRow>().Where(r => !order.Contains(r)));
			DataTable table = m_Table.Clone();
			int position = 1;
			foreach (DataRow row in order)
			{
				DataRow copy = table.Rows.Add(row.ItemArray);
				copy[1] = position++;
			}
			m_Table = table;
			return Result.Success;
		}
	}
}
