/*
 * Tests drive the routes screen through typed commands on a shared host session. Each test seeds
 * rows directly with Route and OnRoute, then checks both the printed page and the tables through
 * Sql. Every test starts from truncated tables whose identities restart, so the first route
 * inserted gets key 1 and shows in the tree as Route_1, and the assertions rely on that numbering.
 * Some tests change rows outside the session to check refresh and concurrency behaviour.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Welririx.SolidWasteManagement.Tests
{
	/// <summary>The routes screen: tree, root grid, route node, edit, create and close.</summary>
	public class RoutesScreenTests : Routes
	{
		[Fact]
		public void OpeningListsEveryRouteUnderRootOnceWithItsMenu()
		{
			Route("B");
			Route("A");
			string page = Type("open SolidWasteMainApplet", "node trRoutes Root", "AddChildNodes");
			Assert.Contains("trRoutes: Root {menu: Create a Route -> OnSelectCreateRoute}", page);
			// B is inserted first and gets key 1, and A gets key 2, so Route_2 A coming before
			// Route_1 B shows the tree sorts by route ID rather than by key.
			Assert.True(page.IndexOf("- Route_2 A") < page.IndexOf("- Route_1 B"), page);
			// Fails if expanding Root lists the same route twice.
			Assert.Single(Regex.Matches(page, "- Route_1 B"));
			Assert.Contains("navBar: nbSave disabled", page);
		}

		[Fact]
		public void RootNodeShowsAllRoutesOrderedByRouteId()
		{
			Route("B");
			Route("A");
			string page = Type("open SolidWasteMainApplet", "node trRoutes Root", "OnClickNode");
			Assert.Contains("grSolidWasteRoutes: 2 row(s)", page);
			// Grid rows read "key | id | description", so A (key 2) appearing first again shows
			// ordering by route ID.
			Assert.True(page.IndexOf("2 | A | about A") < page.IndexOf("1 | B | about B"), page);
		}

		[Fact]
		public void DeletingRoutesFromTheRootGridDeletesThemAndTheirAddresses()
		{
			Route("A");
			OnRoute(Route("B"), 1, 1, 1);
			Route("C");
			string page = Type("open SolidWasteMainApplet", "node trRoutes Root", "OnClickNode",
				"delete grSolidWasteRoutes 2 3", "OnRouteRowDeleted");
			// Rows 2 and 3 are B and C here whether counted by position or by key, so only A
			// survives; count(*) comes back as a bigint, hence 1L.
			Assert.Equal(1L, Sql("select count(*) from solidwastemanagement.swroute"));
			// B's only address must go with it, which leaves the address table empty.
			Assert.Equal(0L, Sql("select count(*) from solidwastemanagement.swrtaddr"));
			Assert.Contains("- Route_1 A", page);
			Assert.DoesNotContain("Route_2", page);
		}

		[Fact]
		public void RouteNodeShowsFieldsAddressesAndLabelsOnlyWhenItHasAddresses()
		{
			int route = Route("R");
			OnRoute(route, 1, 1, 5, "Gate");
			OnRoute(route, 4, 2, 3);
			Route("Q");
			string page = Type("open SolidWasteMainApplet", "node trRoutes Route_1", "OnClickNode");
			Assert.Contains("ebRouteId = \"R\"", page);
			Assert.Contains("1 | 1 | 5 | 100 N Main St | Gate", page);
			Assert.Contains("2 | 2 | 3 | 205 S Elm Ave | ", page);
			Assert.Contains("lblModifySeqNum: Modify Sequence Numbers", page);
			// Route_2 is Q, which has no addresses, so the sequence-number label must be absent.
			page = Type("node trRoutes Route_2", "OnClickNode");
			Assert.Contains("gridAddresses: 0 row(s)", page);
			Assert.DoesNotContain("lblModifySeqNum", page);
		}

		[Fact]
		public void EditedRouteIsSavedAndADuplicateRouteIdIsRefused()
		{
			Route("R1");
			Route("R2");
			string page = Type("open SolidWasteMainApplet", "node trRoutes Route_1", "OnClickNode", "set ebDescription Evening", "OnTextChanged");
			Assert.Contains("nbSave enabled", page);
			page = Type("DefaultSaveRule");
			Assert.Contains("nbSave disabled", page);
			// Key 1 is R1, the route opened as Route_1.
			Assert.Equal("Evening", Sql("select description from solidwastemanagement.swroute where routekey = 1"));
			// R2 already belongs to key 2, so the save must be refused and R1 keep its ID.
			page = Type("set ebRouteId R2", "DefaultSaveRule");
			Assert.Contains("message: Another route already has this route ID.", page);
			Assert.Equal("R1", Sql("select routeid from solidwastemanagement.swroute where routekey = 1"));
		}

		[Fact]
		public void RouteCreatedFromRootMenuAppearsInTreeOnClose()
		{
			string page = Type("open SolidWasteMainApplet", "node trRoutes Root", "OnSelectCreateRoute");
			Assert.Contains("(SolidWasteRouteApplet)", page);
			page = Type("set ebRouteId N1", "set cbFriday true", "DefaultSaveRule");
			Assert.Contains("gridAddresses: 0 row(s)", page);
			Assert.Equal(true, Sql("select friday from solidwastemanagement.swroute where routeid = 'N1'"));
			page = Type("OnClickClose");
			Assert.Contains("(SolidWasteMainApplet)", page);
			Assert.Contains("- Route_1 N1", page);
		}

		[Fact]
		public void ClosingRouteWindowRefreshesTreeOnlyAfterASave()
		{
			Route("A");
			Type("open SolidWasteMainApplet", "node trRoutes Root", "OnSelectCreateRoute");
			// B is inserted while the route window is open but without a save there, so closing
			// must not reload the tree.
			Route("B");
			string page = Type("OnClickClose");
			Assert.DoesNotContain("Route_2 B", page);
			// Saving C marks the window as changed, so closing reloads the tree and B now appears
			// too.
			page = Type("OnSelectCreateRoute", "set ebRouteId C", "DefaultSaveRule", "OnClickClose");
			Assert.Contains("- Route_2 B", page);
			Assert.Contains("- Route_3 C", page);
		}

		[Fact]
		public void CreatingARouteWithATakenRouteIdIsRefused()
		{
			Route("A");
			string page = Type("open SolidWasteMainApplet", "node trRoutes Root", "OnSelectCreateRoute", "set ebRouteId A", "DefaultSaveRule");
			Assert.Contains("message: Another route already has this route ID.", page);
			Assert.Equal(1L, Sql("select count(*) from solidwastemanagement.swroute"));
		}

		[Fact]
		public void SavingARouteChangedSinceItWasLoadedShowsRecordModified()
		{
			Route("A");
			Type("open SolidWasteMainApplet", "node trRoutes Route_1", "OnClickNode");
			// Bumping the version imitates another user's save after the route was loaded.
			Sql("update solidwastemanagement.swroute set description = 'other', version = version + 1");
			string page = Type("set ebDescription mine", "DefaultSaveRule");
			Assert.Contains("message: The record was changed by another user", page);
			// The refused save leaves the other user's value in place.
			Assert.Equal("other", Sql("select description from solidwastemanagement.swroute"));
		}
	}
}
