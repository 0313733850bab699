/*
 * Opens the route window SolidWasteRouteApplet for a route through Type and checks its page text,
 * its grids and the rows that Addresses reads back as address:index:sequence. The tests cover
 * locked fields, the comments panel, and deleting, rearranging and renumbering route addresses.
 * They also cover moving selected addresses to another route through a second window with a route
 * ID popup. One test calls the collection class directly, to check that an index update writes
 * every row or none when a row's version has changed underneath it.
 */
using System.Text.RegularExpressions;
using Welririx.Core;
using Welririx.UI.Web;
using Xunit;

namespace Welririx.SolidWasteManagement.Tests
{
	/// <summary>The route window opened for modification and its address jobs.</summary>
	public class RouteWindowTests : Routes
	{
		[Fact]
		public void RouteOpenedForModificationHasLockedFieldsAndItsAddresses()
		{
			OnRoute(Route("R"), 1, 1, 1, "Gate");
			string page = Type("open SolidWasteRouteApplet 1");
			// Fields of a route opened for modification render as disabled.
			Assert.Contains("ebRouteId = \"R\" (disabled)", page);
			Assert.Contains("cbMonday [ ] (disabled)", page);
			Assert.Contains("1 | 1 | 1 | 100 N Main St | Gate", page);
		}

		[Fact]
		public void CommentsPanelTogglesAndSavedCommentsAreShown()
		{
			OnRoute(Route("R"), 1, 1, 1, "old");
			// OnChangeAddress 1 picks the route address row first; while the panel is closed, the
			// label offers Update Comments.
			string page = Type("open SolidWasteRouteApplet 1", "OnChangeAddress 1");
			Assert.Contains("lblAddViewComments: Update Comments", page);
			page = Type("OnClickComments");
			Assert.Contains("lblAddViewComments: Hide Comments", page);
			Assert.Contains("ebComments = \"old\"", page);
			page = Type("OnClickComments");
			Assert.Contains("lblAddViewComments: Update Comments", page);
			// A closed panel leaves the comments edit box out of the page text altogether.
			Assert.DoesNotContain("ebComments", page);
			// Saving must put the edited comment both into the grid and into the route address row
			// in the database.
			page = Type("OnClickComments", "set ebComments new words", "DefaultSaveRule");
			Assert.Contains("1 | 1 | 1 | 100 N Main St | new words", page);
			Assert.Equal("new words", Sql("select comments from solidwastemanagement.swrtaddr"));
		}

		[Fact]
		public void DeletedRouteAddressesAreRemoved()
		{
			int route = Route("R");
			OnRoute(route, 1, 1, 1);
			OnRoute(route, 2, 2, 2);
			OnRoute(route, 3, 3, 3);
			// Rows 1 and 3 are marked for deletion, so only 2:2:2 may remain, in the grid and in
			// the table.
			string page = Type("open SolidWasteRouteApplet 1", "delete gridAddresses 1 3", "OnDeleteAddress");
			Assert.Contains("gridAddresses: 1 row(s)", page);
			Assert.Equal("2:2:2", Addresses(route));
			((Welririx.UI.Web.Controls.Grid) Session.Active.FindControl("gridAddresses")).State = null;
			Assert.Equal("Grid control value is null in OnDeleteAddress", ((SolidWasteRouteApplet) Session.Active).OnDeleteAddress().Message);
		}

		[Fact]
		public void RearrangedAddressesGetNewIndexes()
		{
			int route = Route("R");
			OnRoute(route, 1, 1, 1);
			OnRoute(route, 2, 2, 2);
			OnRoute(route, 3, 3, 3);
			// The new order 3 1 2 gives indexes 1, 2 and 3 to addresses 3, 1 and 2, while each
			// keeps its sequence number.
			string page = Type("open SolidWasteRouteApplet 1", "GridRearrangeClosed gridAddresses 3 1 2");
			Assert.Equal("3:1:3 1:2:1 2:3:2", Addresses(route));
			Assert.Contains("3 | 1 | 3 | 12 N Main St", page);
		}

		[Fact]
		public void IndexUpdateWritesAllOrNone()
		{
			int route = Route("R");
			OnRoute(route, 1, 1, 1);
			OnRoute(route, 2, 2, 2);
			HostSession session = new HostSession();
			// Built outside any window, on a separate HostSession's user, so only the collection's
			// update code runs.
			SolidWasteRouteAddressCollection collection = new SolidWasteRouteAddressCollection { User = session.User };
			foreach (int key in new[] { 1, 2 })
			{
				SolidWasteRouteAddress routeAddress = new SolidWasteRouteAddress { User = session.User, RouteAddressKey = key };
				routeAddress.LoadByKey();
				// 3 - key swaps the two indexes: key 1 gets index 2 and key 2 gets index 1.
				routeAddress.IndexNumber = 3 - key;
				collection.Add(routeAddress);
			}
			// Bumping row 2's version in the table makes its loaded copy out of date before the
			// update runs.
			Sql("update solidwastemanagement.swrtaddr set version = version + 1 where rtaddrkey = 2");
			Result result = collection.UpdateRouteIndexes();
			// The update must fail with code 2018 and leave both rows at their old indexes,
			// including row 1, whose version was current.
			Assert.Equal(2018L, result.Code);
			Assert.Equal("1:1:1 2:2:2", Addresses(route));
		}

		[Fact]
		public void ModifiedSequenceNumbersAreSaved()
		{
			int route = Route("R");
			OnRoute(route, 1, 1, 2);
			OnRoute(route, 2, 2, 1);
			string page = Type("open SolidWasteRouteApplet 1", "OnClickModifySeqNum");
			// The sequence window lists rows by sequence number, so address 2 (sequence 1) comes
			// before address 1 (sequence 2).
			Assert.True(page.IndexOf("2 | 101 N Main St | 1") < page.IndexOf("1 | 100 N Main St | 2"), page);
			// Row 1 here means address 1, not the first listed row: its sequence becomes 10, and
			// address 2 keeps sequence 1.
			page = Type("cell gridSeqNumbers 1 colSeqNumber 10", "DefaultSaveRule");
			Assert.Contains("(SolidWasteRouteApplet)", page);
			Assert.Contains("1 | 1 | 10 | 100 N Main St", page);
			Assert.Equal("1:1:10 2:2:1", Addresses(route));
		}

		[Fact]
		public void SelectedAddressesTransferToTheEndOfAnotherRoute()
		{
			int a = Route("A");
			OnRoute(a, 1, 1, 1, "dog");
			OnRoute(a, 2, 2, 2);
			int b = Route("B");
			OnRoute(b, 4, 5, 6);
			string page = Type("open SolidWasteRouteApplet 1", "OnClickTransferAddresses");
			// Clicking transfer with nothing selected only shows a message.
			Assert.Contains("message: Select at least one address to transfer.", page);
			// Choosing the route the addresses are already on is refused with a message.
			page = Type("select gridAddresses 1 2", "OnClickTransferAddresses", "set ebRouteId A", "DefaultOKRule");
			Assert.Contains("message: The selected addresses are already on this route.", page);
			// An unknown route ID is refused, and the transfer window stays open for another try.
			page = Type("select gridAddresses 1 2", "OnClickTransferAddresses", "set ebRouteId ZZ", "DefaultOKRule");
			Assert.Contains("message: There is no route with this route ID.", page);
			Assert.Contains("(SolidWasteTransferAddressesApplet)", page);
			page = Type("set ebRouteId B", "DefaultOKRule");
			Assert.Contains("gridAddresses: 0 row(s)", page);
			// Both addresses follow B's entry 4:5:6, with index and sequence counting on from 5
			// and 6 in their order on A; A's grid is left empty, and address 1's comment moves
			// with it.
			Assert.Equal("4:5:6 1:6:7 2:7:8", Addresses(b));
			Assert.Equal("dog", Sql("select comments from solidwastemanagement.swrtaddr where addrkey = 1"));
		}

		[Fact]
		public void RouteIdPopupListsMatchingRoutesAndThePickFillsTheRouteId()
		{
			OnRoute(Route("Q"), 1, 1, 1);
			Route("R1");
			Route("R2");
			string page = Type("open SolidWasteRouteApplet 1", "select gridAddresses 1", "OnClickTransferAddresses",
				"set ebRouteId R", "OnSelectRouteIdPopup");
			Assert.Contains("gridRoute: 2 row(s)", page);
			Assert.Contains("2 | R1 | about R1", page);
			Assert.DoesNotContain("| Q |", page);
			// 3 is route R2's key in the popup grid; OK copies R2's ID back into the transfer
			// window's edit box.
			page = Type("select gridRoute 3", "DefaultOKRule");
			Assert.Contains("ebRouteId = \"R2\"", page);
			Assert.Contains("(SolidWasteTransferAddressesApplet)", page);
		}
	}
}
