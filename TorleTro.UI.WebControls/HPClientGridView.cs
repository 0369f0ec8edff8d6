/*
 * Wraps an HPCallBackContainer with a quick search box and a page-size select, so the page has one
 * control to configure and listen to. Most properties pass straight through to the container or
 * its GridView, which means the state lives only there. OnInit must run with this control's ID
 * already set, since it names the three children from it and adds them. OnPreRender then fills the
 * page-size select from the current PageSize. The internal view_ handlers re-raise each grid event
 * as this control's own event, with this control as sender.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace TorleTro.UI.WebControls
{
    /// <summary>
    /// A grid that lists, pages, sorts and searches by client callbacks. It shows a quick search
    /// box and a select of page sizes above an HPCallBackContainer, whose script asks for each
    /// change; the container passes each request on to this control, whose events let the page
    /// bind the data.
    /// </summary>
    [ToolboxData("<{0}:HPClientGridView runat=\"server\"></{0}:HPClientGridView>")]
    public class HPClientGridView : WebControl
    {
        private readonly HPCallBackContainer _rGrid = new HPCallBackContainer();
        private readonly TextBox _quickSearchBox = new TextBox();
        private readonly HtmlSelect _pageSizeList = new HtmlSelect();

        public HPClientGridView() : base(HtmlTextWriterTag.Div)
        {
        }

        #region Events
        public event EventHandler<GridViewPageLoadEventArgs> GridLoadData;
        public event EventHandler<GridViewFilterEventArgs> GridViewFiltering;
        public event GridViewPageEventHandler GridViewPaging;
        public event GridViewSortEventHandler GridViewSorting;
        public event EventHandler<GridViewPageSizeEventArgs> GridViewPageSizing;
        public event EventHandler<GridViewCustomCommandEventArgs> GridViewCustomCommand;
        public event GridViewRowEventHandler GridViewRowDataBound;

        /// <summary>
        /// Each handler below forwards to its public event only when a handler is attached, passing
        /// the same args but replacing the sender with this control.
        /// </summary>
        internal void view_DataBinding(object sender, GridViewPageLoadEventArgs e)
        {
            if (GridLoadData != null) GridLoadData(this, e);
        }

        internal void view_DataFiltering(object sender, GridViewFilterEventArgs e)
        {
            if (GridViewFiltering != null) GridViewFiltering(this, e);
        }

        internal void view_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            if (GridViewPaging != null) GridViewPaging(this, e);
        }

        internal void view_Sorting(object sender, GridViewSortEventArgs e)
        {
            if (GridViewSorting != null) GridViewSorting(this, e);
        }

        internal void view_DataPageChanging(object sender, GridViewPageSizeEventArgs e)
        {
            if (GridViewPageSizing != null) GridViewPageSizing(this, e);
        }

        internal void view_DataPageCustomCommand(object sender, GridViewCustomCommandEventArgs e)
        {
            if (GridViewCustomCommand != null) GridViewCustomCommand(this, e);
        }

        internal void view_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (GridViewRowDataBound != null) GridViewRowDataBound(this, e);
        }
        #endregion

        #region Properties
        internal HPCallBackContainer RGrid
        {
            get { return _rGrid; }
        }

        public TextBox QuickSearchBox
        {
            get { return _quickSearchBox; }
        }

        /// <summary>
        /// Persisted as inner markup, so columns declared inside the tag land in the container's
        /// collection; this control keeps no collection of its own.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public DataControlFieldCollection Columns
        {
            get { return RGrid.Columns; }
        }

        public object DataSource
        {
            get { return RGrid.DataSource; }
            set { RGrid.DataSource = value; }
        }

        public int PageIndex
        {
            get { return RGrid.GridView.PageIndex; }
            set { RGrid.GridView.PageIndex = value; }
        }

        public int PageSize
        {
            get { return RGrid.GridView.PageSize; }
            set { RGrid.GridView.PageSize = value; }
        }

        /// <summary>
        /// Read-only here; this control changes the sort and search state only through Sort and
        /// Search below.
        /// </summary>
        public string SortExpression
        {
            get { return RGrid.GridView.SortExpression; }
        }

        public SortDirection SortDirection
        {
            get { return RGrid.GridView.SortDirection; }
        }

        public string SearchExpression
        {
            get { return RGrid.GridView.SearchExpression; }
        }

        public bool AllowPaging
        {
            get { return RGrid.GridView.AllowPaging; }
            set { RGrid.GridView.AllowPaging = value; }
        }

        public bool AllowSorting
        {
            get { return RGrid.GridView.AllowSorting; }
            set { RGrid.GridView.AllowSorting = value; }
        }

        public bool EnableSortingAndPagingCallbacks
        {
            get { return RGrid.EnableSortingAndPagingCallbacks; }
            set { RGrid.EnableSortingAndPagingCallbacks = value; }
        }

        public string TableCSS
        {
            get { return RGrid.TableCSS; }
            set { RGrid.TableCSS = value; }
        }

        public bool UseStickyHeader
        {
            get { return RGrid.UseStickyHeader; }
            set { RGrid.UseStickyHeader = value; }
        }

        /// <summary>
        /// Has no getter, so the value can be set through this control but not read back from it.
        /// </summary>
        public bool AllowAdvancedFilter
        {
            set { RGrid.AllowAdvancedFilter = value; }
        }
        #endregion

        #region Public Functions
        public void Sort(string sortExpression, SortDirection sortDirection)
        {
            RGrid.Sort(sortExpression, sortDirection);
        }

        public void Search(string searchExpression)
        {
            RGrid.Search(searchExpression);
        }

        /// <summary>
        /// Binds through the container only; base.DataBind is not called, so this control's own
        /// DataBinding event is not raised here.
        /// </summary>
        public override void DataBind()
        {
            RGrid.DataBind();
        }
        #endregion

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Child IDs derive from this ID: grdView gives grdView_QuickSearch, grdView_PageSize
            // and grdView_HPClientGridContainer, and an ID changed after OnInit leaves the
            // children with the old names.
            QuickSearchBox.ID = this.ID + "_QuickSearch";
            _pageSizeList.ID = this.ID + "_PageSize";
            // Without view state the select's items are not restored on a postback, so OnPreRender
            // rebuilds them on every request.
            _pageSizeList.EnableViewState = false;
            // The HPCustomAction script finds the container as this control's ID plus this suffix.
            RGrid.ID = this.ID + "_HPClientGridContainer";

            // The container is added here, after this control's children were initialised, since
            // its own OnInit adds its hidden fields to this control's Controls.
            this.Controls.Add(QuickSearchBox);
            this.Controls.Add(_pageSizeList);
            this.Controls.Add(RGrid);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            // Clearing first keeps a second PreRender from doubling the items.
            _pageSizeList.Items.Clear();
            foreach (int size in new int[] { 10, 15, 25, 50, 100 })
                _pageSizeList.Items.Add(size.ToString());
            // A PageSize missing from the fixed sizes is appended so the select can show it:
            // PageSize 20 adds 20 after 100, while PageSize 25 adds nothing.
            if (_pageSizeList.Items.FindByValue(PageSize.ToString()) == null)
                _pageSizeList.Items.Add(PageSize.ToString());
            // Set after the items exist, so it can select the matching one.
            _pageSizeList.Value = PageSize.ToString();
            // The script gets the container's ClientID and UniqueID plus the select itself; for
            // the grid grdView both are grdView_HPClientGridContainer.
            _pageSizeList.Attributes["onchange"] = "HPClientGridPageSize('" + RGrid.ClientID + "', '" + RGrid.UniqueID + "', this);";
        }
    }
}
