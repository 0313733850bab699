// Stand-in for the application server's framework (Welririx.UI.Web): applets, their component
// list and state, and the host session that opens them, builds their views and raises events.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using Page = Welririx.UI.Web.Controls.Page;

namespace Welririx.UI.Web.Events
{
	public delegate Result EventDelegate(params object[] arrInfo);
}

namespace Welririx.UI.Web
{
	using Welririx.UI.Web.Events;

	public enum PageValidationMode { LogRow, IgnoreCtrlsWithEditParKey }

	/// <summary>An embedded child applet, as FindChild hands it out.</summary>
	public class VisualDelegate
	{
		internal VisualDelegate(VisualApplet applet) { Applet = applet; }
		internal VisualApplet Applet { get; private set; }
	}

	public class AppletContext
	{
		internal HostSession Session;
		public ServerUser CurrentUser { get { return Session.User; } }
	}

	/// <summary>The business components of an applet, created by type name under an ID.</summary>
	public class CompList
	{
		readonly VisualApplet m_Applet;
		internal readonly List<KeyValuePair<string, object>> Items = new List<KeyValuePair<string, object>>();

		internal CompList(VisualApplet applet) { m_Applet = applet; }

		public Result Add(string typeName, string id)
		{
			object component = m_Applet.NewComponent(typeName, m_Applet.CurrentUser);
			if (component == null)
				return new Result(m_Applet, 1, ResultSeverity.Error, "No component " + typeName);
			Items.Add(new KeyValuePair<string, object>(id, component));
			return Result.Success;
		}

		public object GetByID(string id)
		{
			return Items.Where(i => i.Key == id).Select(i => i.Value).FirstOrDefault();
		}
	}

	public abstract class VisualApplet
	{
		internal HostSession Session;
		internal VisualApplet Parent;
		internal EventDelegate OnClose;
		internal string PendingUrl;
		internal readonly Dictionary<string, object> State = new Dictionary<string, object>();
		readonly Dictionary<string, VisualApplet> m_Children = new Dictionary<string, VisualApplet>();

		protected VisualApplet()
		{
			CompList = new CompList(this);
		}

		public Page Page { get; internal set; }
		public string WindowTitle { get; private set; }
		public CompList CompList { get; private set; }
		public PageValidationMode PageValidationMode { get; set; }
		public bool IsClean { get; set; } = true;
		public ServerUser CurrentUser { get { return Session.User; } }
		public AppletContext Context { get { return new AppletContext { Session = Session }; } }
		protected virtual string PageUrl { get { return null; } }
		protected string PagePath { get { return "/" + GetType().Namespace.Split('.').Last(); } }

		protected virtual Result SetDefaultValues() { return Result.Success; }
		protected virtual void CleanUpStateSettings() { State.Clear(); }
		public virtual Result InitView() { return SetViewPage(PageUrl); }
		protected virtual Result InitialLoad() { return Result.Success; }
		protected virtual Result InitialLoad(string containerId) { return Result.Success; }
		public virtual Result DefaultSaveRule() { return Result.Success; }
		public virtual Result DefaultOKRule() { return CloseModalView(true); }
		internal Result CallSetDefaultValues() { return SetDefaultValues(); }
		internal Result CallInitialLoad() { return InitialLoad(); }
		internal void CallCleanUp() { CleanUpStateSettings(); }

		protected Result SetViewPage(string url)
		{
			PendingUrl = url;
			return Result.Success;
		}

		protected Result OpenModalWindow(string url, int width, int height, string title)
		{
			PendingUrl = url;
			WindowTitle = title;
			return Result.Success;
		}

		public object NewComponent(string typeName, ServerUser user)
		{
			Type type = HostSession.FindType(typeName);
			if (type == null)
				return null;
			object component = Activator.CreateInstance(type);
			if (component is BusinessComponent)
				((BusinessComponent) component).User = user;
			return component;
		}

		public Result CallChildApplet(string typeName, EventDelegate onClose, params object[] args)
		{
			return Session.Start(this, onClose, typeName, args);
		}

		public Result CallChildApplet(VisualDelegate child, string method, params object[] args)
		{
			return (Result) child.Applet.GetType().GetMethod(method).Invoke(child.Applet, args);
		}

		public VisualDelegate FindChild(string typeName)
		{
			VisualApplet child;
			if (!m_Children.TryGetValue(typeName, out child))
			{
				Type type = HostSession.FindType(typeName);
				if (type == null)
					return null;
				child = (VisualApplet) Activator.CreateInstance(type);
				child.Session = Session;
				child.Page = Page;
				child.CallSetDefaultValues();
				m_Children[typeName] = child;
			}
			return new VisualDelegate(child);
		}

		public Result CloseModalView(bool callDelegate, params object[] info)
		{
			return Session.Close(this, callDelegate, info);
		}

		public Result CloseView(bool callDelegate, params object[] info)
		{
			return Session.Close(this, callDelegate, info);
		}

		public Result DefaultCloseRule()
		{
			return Session.Close(this, true, new object[0]);
		}

		/// <summary>Builds the view and puts it into the container (by ID or decorated name) at once.</summary>
		public Result SwapView(string container, string url)
		{
			Control target = Page.Find(Page, container);
			if (target == null)
				return new Result(this, 1, ResultSeverity.Error, "No container " + container);
			Control view;
			Result result = Session.BuildView(url, out view);
			if (result.IsSuccess)
			{
				target.Controls.Clear();
				target.Controls.Add(view);
				Session.Bind(this, view, true);
				result += InitialLoad(target.ID);
			}
			return result;
		}

		public Control FindControl(string id) { return Page.Find(Page, id); }

		public string GetDecoratedName(string id)
		{
			Control control = FindControl(id);
			return control != null ? Page.DecoratedName(control) : id;
		}

		public object GetControlValue(string name) { return HostSession.GetValue(FindControl(name)); }

		public Result SetControlValue(string name, object value) { return HostSession.SetValue(this, FindControl(name), value); }

		public object GetControlValueContaining(string part) { return HostSession.GetValue(FindContaining(Page, part)); }

		public Result SetControlValueContaining(string part, object value)
		{
			return HostSession.SetValue(this, FindContaining(Page, part), value);
		}

		static Control FindContaining(Control root, string part)
		{
			foreach (Control child in root.Controls)
			{
				if (child.ID != null && child.ID.Contains(part))
					return child;
				Control found = FindContaining(child, part);
				if (found != null)
					return found;
			}
			return null;
		}

		public void SaveStateValue(string key, object value) { State[key] = value; }

		public object GetStateValue(string key)
		{
			object value;
			return State.TryGetValue(key, out value) ? value : null;
		}

		public void ClearStateValue(string key) { State.Remove(key); }

		/// <summary>Edit boxes bound to a number must hold one; each that does not gets a validation message.</summary>
		public bool ValidatePageControls()
		{
			bool valid = true;
			foreach (HostSession.Binding binding in Session.Bindings(this, Page))
			{
				int number;
				EditBox box = binding.Control as EditBox;
				if (box != null && box.Enabled && binding.Property.PropertyType == typeof(int) && !int.TryParse(box.Text, out number))
				{
					Page.ValidationMessages[box.ID] = "Enter a number";
					valid = false;
				}
			}
			return valid;
		}

		public Result OpenMessageBox(string message)
		{
			Session.Messages.Add(message);
			return Result.Success;
		}

		public Result OpenErrorBox(Result result)
		{
			Session.Errors.Add(result.ToString());
			return Result.Success;
		}

		/// <summary>Deletes the grid's deleted keys through the collection component with that ID.</summary>
		public Result DeleteGridRows(GridState grid, string collectionId)
		{
			BusinessCollection collection = CompList.GetByID(collectionId) as BusinessCollection;
			if (collection == null)
				return new Result(this, 1, ResultSeverity.Error, "No collection " + collectionId);
			Result result = Result.Success;
			foreach (int key in grid.DeletedKeys)
			{
				result += collection.DeleteByKey(key);
				if (!result.IsSuccess)
					break;
			}
			if (result.IsSuccess)
				grid.DeletedKeys.Clear();
			return result;
		}

		/// <summary>arrInfo: the grid's name, then its row keys in their new order.</summary>
		public Result GridRearrangeClosed(params object[] arrInfo)
		{
			GridState grid = GetControlValue(Convert.ToString(arrInfo[0])) as GridState;
			if (grid == null)
				return new Result(this, 1, ResultSeverity.Error, "No grid " + arrInfo[0]);
			return grid.Rearrange(arrInfo.Skip(1).Select(Convert.ToString));
		}
	}

	public abstract class ChildVisualApplet : VisualApplet { }
}
