/*
 * Drives the address search windows through the text commands of Type, inherited from Routes, and
 * checks both the page text it returns and the route rows that Addresses reads back as
 * address:index:sequence. Route and OnRoute set up routes and their addresses before a window is
 * opened. The windows search fixture addresses such as 1 (100 N Main St, NORTH, OAKS) and 6 (17
 * Oak Rd, SOUTH, PINES). Appending puts new addresses after a route's last index and sequence. An
 * address that is already on another route halts the append at a transfer prompt, where Skip,
 * Transfer or Stop decides what happens next.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Welririx.SolidWasteManagement.Tests
{
	/// <summary>The address search windows and the append loop with its transfer prompt.</summary>
	public class AddressSearchTests : Routes
	{
		[Fact]
		public void AppendAddsNewAddressesAtTheEndSkipsOnesOnThisRouteAndPromptsForOthers()
		{
			// Route T starts with address 3 at index 1, sequence 1, and route O holds address 1.
			int t = Route("T");
			OnRoute(t, 3, 1, 1);
			int o = Route("O");
			OnRoute(o, 1, 4, 9);
			// With Even, NORTH yields addresses 1 (100) and 3 (12) but not 2 (101), which the All
			// search afterwards adds for three rows.
			string page = Type("open SolidWasteMainApplet", "node trRoutes Route_1", "OnClickNode", "OnAddAddress",
				"set ebArea NORTH", "set ddLoadStreetNo Even", "OnClickSearch");
			Assert.Contains("gridAddr: 2 row(s)", page);
			Assert.Contains("1 | 100 N Main St | NORTH | OAKS", page);
			Assert.Contains("3 | 12 N Main St | NORTH | PINES", page);
			page = Type("set ddLoadStreetNo All", "OnClickSearch", "OnClickSelectAll");
			// Each selected row renders with a leading "* " mark, so three marks means every
			// search row was selected.
			Assert.Equal(3, Regex.Matches(page, @"\* \d").Count);
			// Address 3 is already on T, 2 is on no route and 1 is on O, so the append must stop
			// at the transfer prompt for 1.
			page = Type("OnClickClearAll", "select gridAddr 1 2 3", "OnClickAppendToRoute");
			Assert.Contains("(SolidWasteTransferRouteAddressApplet)", page);
			page = Type("OnClickSkip", "DefaultCloseRule");
			// Skip leaves 1 on O, 3 is not added a second time, and 2 lands after T's only entry
			// at index 2, sequence 2.
			Assert.Equal("3:1:1 2:2:2", Addresses(t));
			Assert.Equal("1:4:9", Addresses(o));
			Assert.Contains("gridAddresses: 2 row(s)", page);
		}

		[Fact]
		public void UsWindowFiltersOddStreetNumbersAndAppends()
		{
			int t = Route("T");
			// The window opens straight on route T, its arguments given as text; Odd keeps 101 N
			// Main St and 17 Oak Rd among three rows.
			string page = Type("open SolidWastAddressUSSearchApplet T 1", "set ddLoadStreetNo Odd", "OnClickSearch");
			Assert.Contains("gridAddr: 3 row(s)", page);
			Assert.Contains("2 | 101 N Main St | NORTH | OAKS", page);
			Assert.Contains("6 | 17 Oak Rd | SOUTH | PINES", page);
			Type("select gridAddr 2 6", "OnClickAppendToRoute");
			// T was empty, so the appended addresses start at index 1 and sequence 1, in the order
			// selected.
			Assert.Equal("2:1:1 6:2:2", Addresses(t));
		}

		[Fact]
		public void GbWindowFiltersByAreaAndSubdivisionAndAppends()
		{
			int t = Route("T");
			// Both edit boxes must match: area SOUTH together with subdivision PINES leaves only
			// addresses 4 and 6.
			string page = Type("open SolidWasteAddressGBSearchApplet T 1", "set ebArea SOUTH", "set ebSubDivisionCode PINES", "OnClickSearch");
			Assert.Contains("gridAddr: 2 row(s)", page);
			Assert.Contains("4 | 205 S Elm Ave | SOUTH | PINES", page);
			Type("OnClickSelectAll", "OnClickAppendToRoute");
			Assert.Equal("4:1:1 6:2:2", Addresses(t));
		}

		[Fact]
		public void TransferPromptNamesAddressAndRoutesAndTransferMovesIt()
		{
			// Address 1 sits on A with a comment, and B's last entry is at index 3, sequence 7.
			OnRoute(Route("A"), 1, 1, 1, "dog");
			int b = Route("B");
			OnRoute(b, 4, 3, 7);
			string page = Type("open SolidWasteAddressSearchApplet B 2", "set ebArea NORTH", "OnClickSearch", "select gridAddr 1", "OnClickAppendToRoute");
			Assert.Contains("lblMeterExists: Address <font color=\"red\"><b>100 N Main St</b></font> is currently a member of A.", page);
			Assert.Contains("lblTransferMeter: Transfer this address from A to B.", page);
			page = Type("OnClickTransfer");
			Assert.Contains("(SolidWasteAddressSearchApplet)", page);
			// Transfer appends after B's last entry, at index 3 + 1 = 4 and sequence 7 + 1 = 8,
			// and then returns to the search window.
			Assert.Equal("4:3:7 1:4:8", Addresses(b));
			// The moved row keeps the comment it had on A.
			Assert.Equal("dog", Sql("select comments from solidwastemanagement.swrtaddr where addrkey = 1"));
		}

		[Fact]
		public void TransferPromptShowsMarkupInAddressAndRouteIdAsText()
		{
			// Adds an address whose street name holds markup; the finally block removes it again
			// even when an assert fails.
			int address = (int) Sql("insert into property.address (streetnumber, streetname, area) values ('9', '<i>Lane', 'MARKUP') returning addrkey");
			try
			{
				OnRoute(Route("<b>A"), address, 1, 1);
				Route("B");
				string page = Type("open SolidWasteAddressSearchApplet B 2", "set ebArea MARKUP", "OnClickSearch", "select gridAddr " + address, "OnClickAppendToRoute");
				// Only the red bold frame is markup: the street name and the route ID "<b>A" must
				// come out encoded as &lt; and &gt;.
				Assert.Contains("lblMeterExists: Address <font color=\"red\"><b>9 &lt;i&gt;Lane</b></font> is currently a member of &lt;b&gt;A.", page);
				Assert.Contains("lblTransferMeter: Transfer this address from &lt;b&gt;A to B.", page);
			}
			finally
			{
				Sql("delete from property.address where addrkey = " + address);
			}
		}

		[Fact]
		public void StopEndsTheAppendAndLeavesTheRestUnprocessed()
		{
			int a = Route("A");
			OnRoute(a, 1, 1, 1);
			OnRoute(a, 2, 2, 2);
			int b = Route("B");
			Type("open SolidWasteAddressSearchApplet B 2", "set ebArea NORTH", "OnClickSearch", "select gridAddr 1 2 3", "OnClickAppendToRoute");
			// Stop ends the append at the prompt for address 1, so address 3, though it is on no
			// route, is not appended either and A keeps both of its addresses.
			string page = Type("OnClickStop");
			Assert.Contains("(SolidWasteAddressSearchApplet)", page);
			Assert.Equal("", Addresses(b));
			Assert.Equal("1:1:1 2:2:2", Addresses(a));
		}
	}
}
