// Stand-in for the application server's framework (Welririx.Search): a search window over the
// entity of the applet's first component, its grid columns naming the fields it shows.
using System.Data;
using System.Linq;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Search
{
	public abstract class SearchApplet : ChildVisualApplet
	{
		const string m_STATE_Filters = "SearchFilters";
		const string m_STATE_Search = "SearchOnLoad";

		public Result InitView(bool modal, bool search, string layoutUrl)
		{
			return InitView(modal, search, layoutUrl, new DBOperativeCollection());
		}

		public Result InitView(bool modal, bool search, string layoutUrl, DBOperativeCollection filters)
		{
			SaveStateValue(m_STATE_Filters, filters);
			SaveStateValue(m_STATE_Search, search);
			return modal ? OpenModalWindow(layoutUrl, 600, 400, "Search") : SetViewPage(layoutUrl);
		}

		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();
			if (result.IsSuccess && true.Equals(GetStateValue(m_STATE_Search)))
				result += OnClickSearch();
			return result;
		}

		/// <summary>Selects the fields the grid columns name (gcRouteId: RouteID), filtered by the given
		/// operatives and by the layout's edit boxes (the field's value starts with the text).</summary>
		public Result OnClickSearch()
		{
			object component = CompList.Items.First().Value;
			string module = component.GetType().Namespace.Split('.').Last();
			string entity = component.GetType().Name;
			DBOperativeCollection select = new DBOperativeCollection();
			DBOperativeCollection where = new DBOperativeCollection();
			where.AddRange((DBOperativeCollection) GetStateValue(m_STATE_Filters));
			foreach (Control control in HostSession.All(Page))
			{
				if (control.ID == null || control.ID.Length <= 2 || CommonIds.Get(module, entity + "." + control.ID.Substring(2)) == null)
					continue;
				string field = entity + "." + control.ID.Substring(2);
				if (control is GridColumn)
					select.Add(new IDOperativeByCommonID(module, field));
				else if (control is EditBox && ((EditBox) control).Text.Length > 0)
					where.Add(new IDOperativeByCommonID(module, field, ComparisonOperator.StartsWith, ((EditBox) control).Text));
			}
			// The grid's rows are keyed by the entity's key, its first column.
			string keyColumn = CommonIds.Get(module, entity).Split(' ')[1];
			DBOperativeCollection columns = new DBOperativeCollection();
			columns.AddRange(select.OrderBy(s => CommonIds.Get(module, s.CommonID) != keyColumn));
			select = columns;
			DBOperativeCollection order = new DBOperativeCollection();
			order.AddRange(select.Where(s => CommonIds.Get(module, s.CommonID) != keyColumn).Take(1).Select(s => new IDOperativeByCommonID(module, s.CommonID, OrderByDirection.Ascending)));
			CDBSchema schema = null;
			DataSource source = new DataSource();
			DataSet data = null;
			Result result = new SchemaLoader(CurrentUser.GetProvider()).GenerateSchemaByCommonID(module, entity, ref schema);
			if (result.IsSuccess)
				result += source.Init(schema, CurrentUser.GetProvider());
			if (result.IsSuccess)
				result += source.Select(select, where, order, out data);
			Grid grid = HostSession.All(Page).OfType<Grid>().FirstOrDefault();
			if (result.IsSuccess && grid != null)
			{
				grid.State.ClearData();
				grid.State.AddData(data.Tables[0]);
			}
			return result.IsSuccess ? Result.Success : result;
		}

		public override Result DefaultOKRule()
		{
			Grid grid = HostSession.All(Page).OfType<Grid>().FirstOrDefault();
			return CloseModalView(true, grid != null ? grid.State : null);
		}
	}
}
