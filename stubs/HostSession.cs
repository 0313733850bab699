// Stand-in for the application server: the session that opens applets by type name, builds
// their views from code-behind classes, binds controls to components and raises events.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.UI;
using Welririx.Core;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Page = Welririx.UI.Web.Controls.Page;

namespace Welririx.UI.Web
{
	public class HostSession
	{
		public readonly ServerUser User = new ServerUser();
		public readonly List<VisualApplet> Stack = new List<VisualApplet>();
		public readonly List<string> Messages = new List<string>();
		public readonly List<string> Errors = new List<string>();

		public VisualApplet Active { get { return Stack.LastOrDefault(); } }

		static Type[] s_Types;

		/// <summary>A type of the server's or the modules' assemblies (Welririx.*.dll), by full or short name.</summary>
		public static Type FindType(string name)
		{
			if (s_Types == null)
			{
				foreach (string dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "Welririx.*.dll"))
				{
					if (!AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == Path.GetFileNameWithoutExtension(dll)))
						Assembly.LoadFrom(dll);
				}
				s_Types = AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name.StartsWith("Welririx"))
					.SelectMany(a => a.GetTypes()).ToArray();
			}
			return s_Types.FirstOrDefault(t => t.FullName == name) ?? s_Types.FirstOrDefault(t => t.Name == name);
		}

		/// <summary>Opens an applet by type name with InitView's arguments (typed text is converted).</summary>
		public Result Open(string typeName, params object[] args)
		{
			return Record(Start(null, null, typeName, args));
		}

		internal Result Start(VisualApplet parent, EventDelegate onClose, string typeName, object[] args)
		{
			Type type = FindType(typeName);
			if (type == null || !typeof(VisualApplet).IsAssignableFrom(type))
				return new Result(this, 1, ResultSeverity.Error, "No applet " + typeName);
			VisualApplet applet = (VisualApplet) Activator.CreateInstance(type);
			applet.Session = this;
			applet.Parent = parent;
			applet.OnClose = onClose;
			Result result = applet.CallSetDefaultValues();
			object[] callArgs = null;
			MethodInfo init = type.GetMethods().Where(m => m.Name == "InitView")
				.FirstOrDefault(m => (callArgs = Fit(m, args)) != null);
			if (init == null)
				return result + new Result(this, 1, ResultSeverity.Error, "No InitView of " + typeName + " takes these arguments");
			result += Invoke(applet, init, callArgs);
			if (result.IsSuccess && applet.PendingUrl != null)
			{
				Control view;
				result += BuildView(applet.PendingUrl, out view);
				if (result.IsSuccess)
				{
					applet.Page = view as Page;
					if (applet.Page == null)
					{
						applet.Page = new Page();
						applet.Page.Controls.Add(view);
					}
					Stack.Add(applet);
					Bind(applet, applet.Page, true);
					result += applet.CallInitialLoad();
				}
			}
			return result;
		}

		internal Result Close(VisualApplet applet, bool callDelegate, object[] info)
		{
			applet.CallCleanUp();
			int index = Stack.IndexOf(applet);
			if (index >= 0)
				Stack.RemoveRange(index, Stack.Count - index);
			return callDelegate && applet.OnClose != null ? applet.OnClose(info) : Result.Success;
		}

		/// <summary>Raises an event on the active applet, after the bound controls send their values back.</summary>
		public Result Raise(string method, params string[] args)
		{
			VisualApplet applet = Active;
			if (applet == null)
				return Record(new Result(this, 1, ResultSeverity.Error, "No applet is open"));
			Bind(applet, applet.Page, false);
			object[] callArgs = null;
			MethodInfo handler = applet.GetType().GetMethods().Where(m => m.Name == method)
				.OrderByDescending(m => Depth(m.DeclaringType)).FirstOrDefault(m => (callArgs = Fit(m, args)) != null);
			if (handler == null)
				return Record(new Result(this, 1, ResultSeverity.Error, applet.GetType().Name + " has no event " + method));
			return Record(Invoke(applet, handler, callArgs));
		}

		Result Record(Result result)
		{
			if (!result.IsSuccess)
				Errors.Add(result.ToString());
			return result;
		}

		static int Depth(Type type)
		{
			int depth = 0;
			for (; type != null; type = type.BaseType)
				depth++;
			return depth;
		}

		static Result Invoke(object target, MethodInfo method, object[] args)
		{
			try
			{
				return (Result) method.Invoke(target, args);
			}
			catch (TargetInvocationException ex)
			{
				return new Result(target, 1, ResultSeverity.Major, ex.InnerException.GetType().Name + ": " + ex.InnerException.Message);
			}
		}

		// The arguments the method takes for these values, or null; typed text is converted.
		static object[] Fit(MethodInfo method, object[] args)
		{
			ParameterInfo[] parameters = method.GetParameters();
			if (parameters.Length == 1 && parameters[0].ParameterType == typeof(object[]))
				return new object[] { args };
			if (parameters.Length != args.Length)
				return null;
			object[] result = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				Type type = parameters[i].ParameterType;
				if (args[i] == null || type.IsInstanceOfType(args[i]))
					result[i] = args[i];
				else if (!(args[i] is string))
					return null;
				else
				{
					try
					{
						result[i] = type.IsEnum ? Enum.Parse(type, (string) args[i]) : Convert.ChangeType(args[i], type);
					}
					catch (Exception)
					{
						return null;
					}
				}
			}
			return result;
		}

		/// <summary>Creates the view class named by the URL's file name, one control per declared control field.</summary>
		internal Result BuildView(string url, out Control view)
		{
			view = null;
			string name = Path.GetFileNameWithoutExtension(url);
			Type type = FindType(name);
			if (type == null || !typeof(Control).IsAssignableFrom(type))
				return new Result(this, 1, ResultSeverity.Error, "No view " + url);
			view = (Control) Activator.CreateInstance(type);
			view.ID = name;
			List<Control> controls = new List<Control>();
			for (Type t = type; t != typeof(UserControl) && t != typeof(Page); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (!typeof(Control).IsAssignableFrom(field.FieldType))
						continue;
					Control control = (Control) Activator.CreateInstance(field.FieldType);
					control.ID = field.Name;
					field.SetValue(view, control);
					controls.Add(control);
				}
			}
			// As in the markup, the view's input fields sit in its group area.
			GroupArea group = controls.OfType<GroupArea>().FirstOrDefault();
			foreach (Control control in controls)
				(group != null && (control is EditBox || control is CheckBox || control is DropDownBox) ? group : view).Controls.Add(control);
			MethodInfo onInit = typeof(Control).GetMethod("OnInit", BindingFlags.Instance | BindingFlags.NonPublic);
			MethodInfo onLoad = typeof(Control).GetMethod("OnLoad", BindingFlags.Instance | BindingFlags.NonPublic);
			onInit.Invoke(view, new object[] { EventArgs.Empty });
			onLoad.Invoke(view, new object[] { EventArgs.Empty });
			return Result.Success;
		}

		internal class Binding
		{
			public Control Control;
			public object Component;
			public PropertyInfo Property;
		}

		/// <summary>Controls whose ID less its prefix (eb, cb, dd) names a string, int or bool property of a component.</summary>
		internal List<Binding> Bindings(VisualApplet applet, Control root)
		{
			List<Binding> bindings = new List<Binding>();
			foreach (Control control in root.Controls)
			{
				if ((control is EditBox || control is CheckBox || control is DropDownBox) && control.ID.Length > 2)
				{
					Binding binding = applet.CompList.Items.Select(i => new Binding { Control = control, Component = i.Value,
						Property = i.Value.GetType().GetProperty(control.ID.Substring(2), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase) })
						.FirstOrDefault(b => b.Property != null && b.Property.CanWrite && (b.Property.PropertyType == typeof(string)
							|| b.Property.PropertyType == typeof(int) || b.Property.PropertyType == typeof(bool)));
					if (binding != null)
						bindings.Add(binding);
				}
				bindings.AddRange(Bindings(applet, control));
			}
			return bindings;
		}

		/// <summary>show: components' values into the controls (and collections into their grids); else enabled controls' values into the components.</summary>
		internal void Bind(VisualApplet applet, Control root, bool show)
		{
			foreach (Binding binding in Bindings(applet, root))
			{
				Type type = binding.Property.PropertyType;
				if (show)
					SetValue(applet, binding.Control, binding.Property.GetValue(binding.Component));
				else if (((System.Web.UI.WebControls.WebControl) binding.Control).Enabled)
				{
					object value = GetValue(binding.Control);
					binding.Property.SetValue(binding.Component, type == typeof(int) ? Converter.CastToInt(value)
						: type == typeof(bool) ? Convert.ToBoolean(value) : (object) Converter.CastToString(value));
				}
			}
			if (show)
				foreach (Grid grid in All(root).OfType<Grid>().Where(g => g.DataMember != null))
				{
					IListSource source = applet.CompList.GetByID(grid.DataMember) as IListSource;
					grid.State.ClearData();
					if (source != null)
						grid.State.AddData(((DataView) source.GetList()).ToTable());
				}
		}

		public static IEnumerable<Control> All(Control root)
		{
			foreach (Control child in root.Controls)
			{
				yield return child;
				foreach (Control inner in All(child))
					yield return inner;
			}
		}

		internal static object GetValue(Control control)
		{
			if (control is EditBox) return ((EditBox) control).Text;
			if (control is CheckBox) return ((CheckBox) control).Checked;
			if (control is DropDownBox) return ((DropDownBox) control).SelectedValue;
			if (control is Label) return ((Label) control).Text;
			if (control is Grid) return ((Grid) control).State;
			if (control is Tree) return ((Tree) control).Selection;
			return null;
		}

		internal static Result SetValue(object source, Control control, object value)
		{
			if (control is EditBox) ((EditBox) control).Text = Converter.CastToString(value);
			else if (control is CheckBox) ((CheckBox) control).Checked = Convert.ToBoolean(value);
			else if (control is Label) ((Label) control).Text = Converter.CastToString(value);
			else if (control is DropDownBox)
			{
				DropDownBox box = (DropDownBox) control;
				string text = Converter.CastToString(value);
				if (box.Items.FindByValue(text) == null)
					box.Items.Add(text);
				box.SelectedValue = text;
			}
			else
				return new Result(source, 1, ResultSeverity.Error, "No control with a value: " + (control == null ? "none" : control.ID));
			return Result.Success;
		}
	}
}
