/*
 * Serves a grid whose rows come from a fixed in-memory list that is rebuilt on each call. The grid
 * holds the search expression, sort expression and direction, page index and page size; each
 * handler stores its change on the grid first and then rebinds. Loading, paging and page sizing go
 * through grdView_GridLoadData, and sorting checks BindSearchInForce the same way, so an active
 * search keeps applying across pages, sorts and size changes. Ordering uses OrderByDynamic from
 * Helpers, by property name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using WebApplication1.DumbyData;

namespace WebApplication1
{
    public partial class GridViewPage : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Guarded so a postback does not reset the sort back to Name descending.
            if (!Page.IsPostBack)
            {
                // Name must match a public FunClass property exactly, since OrderByDynamic looks
                // it up by reflection. Descending string order puts "workds just great..!!" first,
                // so the first page starts with ids 14, 30, 46 and 62 in that order.
                grdView.Sort("Name", SortDirection.Descending);
            }
        }

        /// <summary>
        /// Rows come back in the grid's search and sort; the sort starts as Name descending from
        /// Page_Load.
        /// </summary>
        protected void grdView_GridLoadData(object sender, TorleTro.UI.WebControls.GridViewPageLoadEventArgs e)
        {
            // With a search in force the filtering handler has already bound the rows, so binding
            // again here would replace the filtered list with all entries.
            if (BindSearchInForce(sender))
                return;

            var data = GetData().OrderByDynamic(grdView.SortExpression, grdView.SortDirection).ToList();
            grdView.DataSource = data;
            grdView.DataBind();
        }

        /// <summary>
        /// The page index is set before binding so the grid renders the new page from the list in
        /// the grid's search and sort.
        /// </summary>
        protected void grdView_GridViewPaging(object sender, GridViewPageEventArgs e)
        {
            grdView.PageIndex = e.NewPageIndex;
            // GridLoadData never reads its event argument, so the true passed here does not change
            // what it binds.
            grdView_GridLoadData(sender, new TorleTro.UI.WebControls.GridViewPageLoadEventArgs(true));
        }

        protected void grdView_GridViewFiltering(object sender, TorleTro.UI.WebControls.GridViewFilterEventArgs e)
        {
            List<FunClass> data;
            // Storing the expression on the grid is what lets BindSearchInForce reapply it later
            // on paging, sorting and sizing.
            grdView.Search(e.FilterExpression);

            // TryParse sets voteCount to zero when parsing fails, but voteCount is only read in
            // the integer branch.
            int voteCount = 0;

            // A numeric filter matches an exact vote count or the digits inside a name: "10"
            // matches every row with VoteCount 10, and no name in GetData has digits. A text
            // filter matches names only, ignoring case through ToLower, so "FUN" matches every
            // "fun times" row. An empty expression does not parse, and Contains("") is true, so
            // every row comes back.
            if (Int32.TryParse(e.FilterExpression, out voteCount))
                data = GetData().Where(t => t.VoteCount == voteCount || t.Name.ToLower().Contains(e.FilterExpression.ToLower())).OrderByDynamic(grdView.SortExpression, grdView.SortDirection).ToList();
            else
                data = GetData().Where(t => t.Name.ToLower().Contains(e.FilterExpression.ToLower())).OrderByDynamic(grdView.SortExpression, grdView.SortDirection).ToList();

            grdView.DataSource = data;
            grdView.DataBind();
        }

        protected void grdView_GridViewSorting(object sender, GridViewSortEventArgs e)
        {
            List<FunClass> data;
            // The new sort is stored before the search check because a filtered rebind reads
            // grdView.SortExpression and direction.
            grdView.Sort(e.SortExpression, e.SortDirection);
            if (BindSearchInForce(sender))
                return;

            // Uses the event's values directly; they equal what was just stored on the grid.
            data = GetData().OrderByDynamic(e.SortExpression, e.SortDirection).ToList();

            grdView.DataSource = data;
            grdView.DataBind();
        }

        protected void grdView_GridViewPageSizing(object sender, TorleTro.UI.WebControls.GridViewPageSizeEventArgs e)
        {
            // The size is set before reloading so the rebind pages with it; the page index is left
            // unchanged.
            grdView.PageSize = e.NewPageSize;
            grdView_GridLoadData(sender, new TorleTro.UI.WebControls.GridViewPageLoadEventArgs(true));
        }

        /// <summary>
        /// Keeps a search in force: the filtering handler binds its rows, in the grid's sort. With
        /// no search it binds nothing and returns false.
        /// </summary>
        private bool BindSearchInForce(object sender)
        {
            // Null and empty both count as no search.
            if (String.IsNullOrEmpty(grdView.SearchExpression))
                return false;

            // New filter args are built from the stored expression, so the filter runs as if the
            // user had searched again, and the filtering handler calls Search with the same value.
            grdView_GridViewFiltering(sender, new TorleTro.UI.WebControls.GridViewFilterEventArgs(grdView.SearchExpression));
            return true;
        }

        /// <summary>
        /// Builds a new list of 64 entries on every call, so nothing persists between requests.
        /// Dates are relative to the current time, e.g. AddDays(-7) is one week before the request.
        /// </summary>
        private List<FunClass> GetData()
        {
            // Names repeat and many vote counts are shared, so sorts by Name or VoteCount have
            // ties. LINQ's OrderBy and OrderByDescending are stable, so tied rows keep this
            // insertion order, ascending by Id.
            List<FunClass> _alist = new List<FunClass>();

            // Each id is the list's count plus one, so ids run 1 to 64.
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 10, DateTime.Now.AddDays(-7), 1));
            // The last argument picks the face image; values here run from 1 to 10.
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 107, DateTime.Now.AddDays(-17), 6));
            _alist.Add(new FunClass((_alist.Count + 1), "fun times", 710, DateTime.Now.AddDays(-72), 7));
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 120, DateTime.Now.AddDays(-7), 8));

            _alist.Add(new FunClass((_alist.Count + 1), "fun times", 150, DateTime.Now.AddDays(-5), 2));
            // 1880 is the highest vote count, shared by ids 6, 22, 38 and 54, which lead a
            // VoteCount descending sort in that order.
            _alist.Add(new FunClass((_alist.Count + 1), "its been real", 1880, DateTime.Now.AddDays(-73), 5));
            _alist.Add(new FunClass((_alist.Count + 1), "other test", 10, DateTime.Now.AddDays(-23), 8));
            _alist.Add(new FunClass((_alist.Count + 1), "lets see what you can do", 10, DateTime.Now.AddDays(-7), 9));
            _alist.Add(new FunClass((_alist.Count + 1), "dont give up now", 106, DateTime.Now.AddDays(-7), 3));
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 1440, DateTime.Now.AddDays(-14), 4));
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 10, DateTime.Now.AddDays(-12), 9));
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 190, DateTime.Now.AddDays(-7), 10));
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 410, DateTime.Now.AddDays(-1), 4));
            _alist.Add(new FunClass((_alist.Count + 1), "workds just great..!!", 160, DateTime.Now.AddDays(-45), 3));

            _alist.Add(new FunClass((_alist.Count + 1), "testing", 10, DateTime.Now.AddDays(-54), 10));
            _alist.Add(new FunClass((_alist.Count + 1), "totaly off center", 180, DateTime.Now.AddDays(-7), 1));
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 10, DateTime.Now.AddDays(-10), 5));
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 107, DateTime.Now.AddDays(-7), 2));
            _alist.Add(new FunClass((_alist.Count + 1), "fun times", 710, DateTime.Now.AddDays(-23), 1));
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 120, DateTime.Now.AddDays(-7), 2));

            _alist.Add(new FunClass((_alist.Count + 1), "fun times", 150, DateTime.Now.AddDays(-11), 6));
            _alist.Add(new FunClass((_alist.Count + 1), "its been real", 1880, DateTime.Now.AddDays(-65), 1));
            _alist.Add(new FunClass((_alist.Count + 1), "other test", 10, DateTime.Now.AddDays(-87), 2));
            _alist.Add(new FunClass((_alist.Count + 1), "lets see what you can do", 10, DateTime.Now.AddDays(-7), 3));
            _alist.Add(new FunClass((_alist.Count + 1), "dont give up now", 106, DateTime.Now.AddDays(-7), 7));
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 1440, DateTime.Now.AddDays(-87), 10));
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 10, DateTime.Now.AddDays(-44), 3));
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 190, DateTime.Now.AddDays(-7), 4));
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 410, DateTime.Now.AddDays(-73), 8));
            // With id 62 this is the oldest entry, so a DateAdded ascending sort puts it first.
            // Each row reads DateTime.Now separately, so rows with the same day offset differ by a
            // few ticks and are not exact ties.
            _alist.Add(new FunClass((_alist.Count + 1), "workds just great..!!", 160, DateTime.Now.AddDays(-90), 9));
            
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 10, DateTime.Now.AddDays(-33), 4));
            _alist.Add(new FunClass((_alist.Count + 1), "totaly off center", 180, DateTime.Now.AddDays(-7), 5));
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 10, DateTime.Now.AddDays(-7), 9));
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 107, DateTime.Now.AddDays(-17), 8));
            _alist.Add(new FunClass((_alist.Count + 1), "fun times", 710, DateTime.Now.AddDays(-72), 6));
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 120, DateTime.Now.AddDays(-7), 6));
            
            _alist.Add(new FunClass((_alist.Count + 1), "fun times", 150, DateTime.Now.AddDays(-5), 10));
            _alist.Add(new FunClass((_alist.Count + 1), "its been real", 1880, DateTime.Now.AddDays(-73), 7));
            _alist.Add(new FunClass((_alist.Count + 1), "other test", 10, DateTime.Now.AddDays(-23), 6));
            _alist.Add(new FunClass((_alist.Count + 1), "lets see what you can do", 10, DateTime.Now.AddDays(-7), 7));
            _alist.Add(new FunClass((_alist.Count + 1), "dont give up now", 106, DateTime.Now.AddDays(-7), 1));
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 1440, DateTime.Now.AddDays(-14), 6));
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 10, DateTime.Now.AddDays(-12), 7));
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 190, DateTime.Now.AddDays(-7), 8));
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 410, DateTime.Now.AddDays(-1), 2));
            _alist.Add(new FunClass((_alist.Count + 1), "workds just great..!!", 160, DateTime.Now.AddDays(-45), 5));
            
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 10, DateTime.Now.AddDays(-54), 8));
            _alist.Add(new FunClass((_alist.Count + 1), "totaly off center", 180, DateTime.Now.AddDays(-7), 9));
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 10, DateTime.Now.AddDays(-10), 3));
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 107, DateTime.Now.AddDays(-7), 4));
            _alist.Add(new FunClass((_alist.Count + 1), "fun times", 710, DateTime.Now.AddDays(-23), 9));
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 120, DateTime.Now.AddDays(-7), 10));
            
            _alist.Add(new FunClass((_alist.Count + 1), "fun times", 150, DateTime.Now.AddDays(-11), 4));
            _alist.Add(new FunClass((_alist.Count + 1), "its been real", 1880, DateTime.Now.AddDays(-65), 3));
            _alist.Add(new FunClass((_alist.Count + 1), "other test", 10, DateTime.Now.AddDays(-87), 10));
            _alist.Add(new FunClass((_alist.Count + 1), "lets see what you can do", 10, DateTime.Now.AddDays(-7), 1));
            _alist.Add(new FunClass((_alist.Count + 1), "dont give up now", 106, DateTime.Now.AddDays(-7), 5));
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 1440, DateTime.Now.AddDays(-87), 2));
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 10, DateTime.Now.AddDays(-44), 1));
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 190, DateTime.Now.AddDays(-7), 2));
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 410, DateTime.Now.AddDays(-73), 6));
            _alist.Add(new FunClass((_alist.Count + 1), "workds just great..!!", 160, DateTime.Now.AddDays(-90), 1));
            
            _alist.Add(new FunClass((_alist.Count + 1), "testing", 10, DateTime.Now.AddDays(-33), 2));
            _alist.Add(new FunClass((_alist.Count + 1), "totaly off center", 180, DateTime.Now.AddDays(-7), 3));

            return _alist;
        }
    }
}
