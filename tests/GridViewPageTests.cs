/*
 * Drives the grid page through ASP.NET callbacks. Each test posts __CALLBACKID with the
 * container's ID and __CALLBACKPARAM with the JSON that ClientGridActions reads, then parses rows,
 * pager numbers and the entries text out of the returned markup. The page's data has 64 entries.
 * The last two tests build HPClientGridView in-process.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.UI;
using TorleTro.UI.WebControls;
using Xunit;

[Collection("site")]
public class GridViewPageTests
{
    /// <summary>
    /// The grid's ID, grdView, plus the suffix that HPClientGridView.OnInit adds.
    /// </summary>
    private const string Container = "grdView_HPClientGridContainer";
    private readonly SiteFixture _site;

    public GridViewPageTests(SiteFixture site)
    {
        _site = site;
    }

    /// <summary>Posts the callback that the page's script functions send.</summary>
    private string Callback(string action, int pageIndex = 0, string filter = "", string sort = "Name,Descending", int pageSize = 15)
    {
        // Defaults match the page's opening state, name descending and 15 rows; CustomAction and
        // CustomArgs are left out and keep their defaults.
        string json = "{\"ActionName\":\"" + action + "\",\"PageIndex\":" + pageIndex + ",\"FilterText\":\"" + filter
            + "\",\"Sort\":\"" + sort + "\",\"PageSize\":" + pageSize + "}";
        return _site.Post("GridViewPage.aspx", "__CALLBACKID", Container, "__CALLBACKPARAM", json);
    }

    private static string[][] Rows(string grid)
    {
        // Data rows carry checkedGridRow and rowNumber, so the header row is skipped; groups 1 to
        // 3 are the Id, name and vote count cells.
        return Regex.Matches(grid, "<tr checkedGridRow=\"false\" rowNumber=\"\\d+\">\\s*<td>(.*?)</td><td>(.*?)</td><td>(.*?)</td>")
            .Cast<Match>().Select(m => new[] { m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value }).ToArray();
    }

    private static int[] PageNumbers(string grid)
    {
        // Takes both plain and active pager buttons in page order, so the active page is among
        // them.
        return Regex.Matches(grid, "class='paginate_(?:button|active)'>(\\d+)<").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToArray();
    }

    [Fact]
    public void OpenLoadsTheFirstPageSortedByNameDescending()
    {
        string page = _site.Get("GridViewPage.aspx");
        Assert.Contains("HPClientGridLoad('" + Container + "', '" + Container + "', true);", page);
        Assert.Contains("value=\"Name,Descending\"", page);

        string grid = Callback("HPClientGridLoad");

        Assert.Contains("Showing 1 to 15 of 64 entries", grid);
        Assert.Equal(15, Rows(grid).Length);
        Assert.Equal("workds just great..!!", Rows(grid)[0][1]);
        // At 15 per page, 64 rows make 5 pages: four of 15 and a last one of 4.
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, PageNumbers(grid));
    }

    [Fact]
    public void UnknownActionLoads()
    {
        Assert.Contains("Showing 1 to 15 of 64 entries", Callback("NoSuchAction"));
    }

    [Fact]
    public void PagerLinkShowsThatPage()
    {
        string grid = Callback("HPClientGridPage", pageIndex: 2, sort: "Id,Ascending");

        // PageIndex is zero-based: index 2 at 15 rows is rows 31 to 45, and the active pager label
        // reads 3.
        Assert.Contains("Showing 31 to 45 of 64 entries", grid);
        Assert.Equal("31", Rows(grid)[0][0]);
        Assert.Contains("class='paginate_active'>3<", grid);
    }

    /// <summary>
    /// At 5 rows, 64 entries make 13 pages. Index 0 shows 1 to 5, index 6 (page 7) centres 5 to 9,
    /// and index 12, the last page, stops at 13, so 9 to 13.
    /// </summary>
    [Theory]
    [InlineData(0, 1, "Showing 1 to 5 of 64 entries")]
    [InlineData(6, 5, "Showing 31 to 35 of 64 entries")]
    [InlineData(12, 9, "Showing 61 to 64 of 64 entries")]
    public void PagerShowsFiveNumbersAroundThePage(int pageIndex, int firstNumber, string info)
    {
        string grid = Callback("HPClientGridPage", pageIndex: pageIndex, pageSize: 5);

        Assert.Equal(Enumerable.Range(firstNumber, 5), PageNumbers(grid));
        Assert.Contains(info, grid);
    }

    [Fact]
    public void HeaderSortsAndSortsBackTheOtherWay()
    {
        // Ascending by vote count puts the lowest, 10, first; descending puts 1880 first.
        string grid = Callback("HPClientGridSort", sort: "VoteCount,Ascending");
        Assert.Equal("10", Rows(grid)[0][2]);

        // The sorted column's header asks for the other direction.
        string click = Regex.Match(grid, "data-click=\"(HPClientGridSort\\([^\"]*VoteCount[^\"]*)\"").Groups[1].Value;
        // The quotes around each argument are HTML-encoded inside the attribute.
        Assert.Equal("HPClientGridSort(&quot;" + Container + "&quot;, &quot;" + Container + "&quot;, &quot;VoteCount&quot;, &quot;Descending&quot;);", click);

        grid = Callback("HPClientGridSort", sort: "VoteCount,Descending");
        Assert.Equal("1880", Rows(grid)[0][2]);
    }

    /// <summary>
    /// Case and surrounding spaces still read as ascending, while anything else, like Desc, sorts
    /// descending.
    /// </summary>
    [Theory]
    [InlineData("VoteCount, ascending ", "10")]
    [InlineData("VoteCount,Desc", "1880")]
    public void SortDirectionIsAscendingOnlyWhenItSaysSo(string sort, string firstVotes)
    {
        Assert.Equal(firstVotes, Rows(Callback("HPClientGridSort", sort: sort))[0][2]);
    }

    [Fact]
    public void QuickSearchFiltersNamesAndVoteCounts()
    {
        // fun matches 8 names, all fun times; 10 matches a name containing 10 or a vote count of
        // 10, 20 in all; an empty filter restores 64.
        string[][] rows = Rows(Callback("HPClientGridQuickSearch", filter: "fun"));
        Assert.Equal(8, rows.Length);
        Assert.All(rows, row => Assert.Equal("fun times", row[1]));

        string grid = Callback("HPClientGridQuickSearch", filter: "10");
        Assert.Contains("of 20 entries", grid);
        Assert.All(Rows(grid), row => Assert.True(row[2] == "10" || row[1].Contains("10")));

        Assert.Contains("Showing 1 to 15 of 64 entries", Callback("HPClientGridQuickSearch", filter: ""));
    }

    [Fact]
    public void PageSizeChangesRowsPagerAndInfo()
    {
        string grid = Callback("HPClientGridPageSize", pageSize: 25);

        Assert.Equal(25, Rows(grid).Length);
        Assert.Contains("Showing 1 to 25 of 64 entries", grid);
        Assert.Equal(new[] { 1, 2, 3 }, PageNumbers(grid));
    }

    /// <summary>
    /// Every action reads the filter and sort from the same JSON: testing keeps 32 of 64 entries
    /// with ids descending.
    /// </summary>
    [Theory]
    [InlineData("HPClientGridLoad", "testing", 32)]
    [InlineData("HPClientGridPage", "testing", 32)]
    [InlineData("HPClientGridPageSize", "testing", 32)]
    [InlineData("HPClientGridSort", "testing", 32)]
    [InlineData("HPClientGridQuickSearch", "testing", 32)]
    [InlineData("HPClientGridQuickSearch", "", 64)]
    public void EveryActionKeepsTheSearchAndTheSort(string action, string filter, int entries)
    {
        string grid = Callback(action, filter: filter, sort: "Id,Descending");

        Assert.Contains("of " + entries + " entries", grid);
        string[][] rows = Rows(grid);
        Assert.All(rows, row => Assert.Contains(filter, row[1]));
        int[] ids = rows.Select(row => int.Parse(row[0])).ToArray();
        Assert.Equal(ids.OrderByDescending(id => id), ids);
    }

    [Fact]
    public void StickyHeaderGridBindsNoRows()
    {
        // An empty data source with the sticky header must bind without throwing, with no page
        // involved.
        HPClientGridView grid = new HPClientGridView { UseStickyHeader = true, DataSource = new object[0] };

        Assert.Null(Record.Exception(() => grid.DataBind()));
    }

    private class InitGrid : HPClientGridView
    {
        public void RunInit()
        {
            OnInit(EventArgs.Empty);
        }
    }

    [Fact]
    public void CustomActionReachesTheCustomCommandEvent()
    {
        InitGrid grid = new InitGrid();
        grid.ID = "grdView";
        // The ID must be set first, since OnInit names the container from it.
        grid.RunInit();
        GridViewCustomCommandEventArgs command = null;
        grid.GridViewCustomCommand += (sender, e) => command = e;

        // Single needs exactly one child that handles callbacks, the container.
        ICallbackEventHandler container = grid.Controls.OfType<ICallbackEventHandler>().Single();
        // Calls the container's callback entry directly with an HPCustomAction request;
        // CustomAction and CustomArgs should reach the event unchanged.
        container.RaiseCallbackEvent("{\"ActionName\":\"HPCustomAction\",\"PageIndex\":0,\"FilterText\":\"\",\"Sort\":\"\",\"PageSize\":15,\"CustomAction\":\"approve\",\"CustomArgs\":\"7\"}");

        Assert.Equal("approve", command.CustomAction);
        Assert.Equal("7", command.CustomArgs);
    }
}
