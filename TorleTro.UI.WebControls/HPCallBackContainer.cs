/*
 * Fills a panel with grid HTML only through ASP.NET client callbacks. On a normal request it
 * registers a startup call and a block of JavaScript, and the browser then asks the server for the
 * grid. Each callback enters RaiseCallbackEvent, which adds the grid, decodes a JSON action,
 * applies page, size, sort and filter, passes the data work to the parent HPClientGridView, builds
 * paging markup and renders everything into RenderText, which GetCallbackResult returns. Four
 * hidden fields beside the panel carry the state between callbacks. OnInit must run before Sort,
 * OnPreRender or any callback, since it creates those fields.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.Collections.Generic;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Drawing;

namespace TorleTro.UI.WebControls
{        
    /// <summary>
    /// Data work in a callback is handed to the parent only when the parent is an HPClientGridView;
    /// with any other parent, RaiseCallbackEvent just adds the paging markup and renders the grid
    /// as it stands.
    /// </summary>
    internal class HPCallBackContainer : System.Web.UI.WebControls.Panel, ICallbackEventHandler
    {             
        #region "Protected fields"

        /// <summary>
        /// Backing field for GridView, created on first read of the property, so code that goes
        /// through the property never sees it null.
        /// </summary>
        protected HPGridView _view;

        /// <summary>
        /// The four hidden fields hold the client-side paging, sort, filter and page-size state.
        /// They are created in OnInit and added to the parent rather than this panel, so the
        /// scripts that overwrite this panel's innerHTML leave them in place.
        /// </summary>
        protected HiddenField hdnPageIndex;

        /// <summary>
        /// Holds 'expression,Direction', e.g. 'Name,Ascending', the same format the callback
        /// handlers split on the comma.
        /// </summary>
        protected HiddenField hdnSortExpression;

        /// <summary>
        /// Holds the last quick-search text; the client script writes it and sends it back as
        /// FilterText.
        /// </summary>
        protected HiddenField hdnSearchExpression;

        /// <summary>
        /// Written in OnPreRender from the grid's PageSize; HPClientGridLoad falls back to 15 when
        /// it is empty.
        /// </summary>
        protected HiddenField hdnPageSize;

        /// <summary>
        /// The pager and the 'Showing a to b' text are built by AddPagingTable during a callback
        /// and rendered after the grid. They stay null when paging is off or there is a single
        /// page, and RenderGrid skips them then.
        /// </summary>
        private HtmlGenericControl PagingDiv;

        private HtmlGenericControl LowerDiv;

        #endregion

        #region "Render Text property"

        /// <summary>
        /// Holds the HTML produced by a callback, or an exception message when one occurs;
        /// GetCallbackResult returns it unchanged.
        /// </summary>
        [DefaultValue("")]
        [Localizable(true)]
        [Category("Appearance"), Bindable(true)]
        private string sText;

        /// <summary>
        /// Creates the grid at full width on first use, so any member may reach GridView before
        /// OnInit without a null check.
        /// </summary>
        public HPGridView GridView
        {
            get
            {
                if (_view == null)
                {
                    _view = new HPGridView();                    
                    _view.Width = new Unit(100, UnitType.Percentage);
                }
                return _view;
            }
        }

        public string RenderText
        {
            get
            {
                return sText;
            }
            set
            {
                sText = value;
            }
        }
        #endregion

        #region "Public Fields"

        private bool _allowAdvancedFilter = false;

        /// <summary>
        /// Write-only; when true, OnPreRender registers the modal dialog script once per page.
        /// </summary>
        public bool AllowAdvancedFilter
        {
            set
            {
                _allowAdvancedFilter = value;
            }
        }

        private object _dataSource = null;
        /// <summary>
        /// Handed to the grid in DataBind; AddPagingTable counts its items only when it is an
        /// IEnumerable&lt;object&gt;.
        /// </summary>
        public object DataSource
        {
            get
            {
                return _dataSource;
            }
            set
            {
                _dataSource = value;
            }
        }

        private DataControlFieldCollection _dataColumns = null;

        /// <summary>
        /// Created empty on first read, so AddColumns can iterate it even when no columns were
        /// declared. Assigning replaces the whole collection.
        /// </summary>
        public DataControlFieldCollection Columns
        {
            get
            {
                if (_dataColumns == null)
                    _dataColumns = new DataControlFieldCollection();

                return _dataColumns;
            }
            set
            {
                _dataColumns = value;
            }
        }

        private GridViewRowCollection _dataRows = null;

        public GridViewRowCollection Rows
        {
            get
            {
                return _dataRows;
            }
            set
            {
                _dataRows = value;
            }
        }

        private bool _enableSortingAndPagingCallbacks = false;

        /// <summary>
        /// Must be set before OnInit. OnInit then turns on the grid's EnableCallBackAction, and
        /// AddColumns uses the flag to set AllowCallBack on each UITemplateField.
        /// </summary>
        public bool EnableSortingAndPagingCallbacks { get => _enableSortingAndPagingCallbacks; set => _enableSortingAndPagingCallbacks = value; }

        private bool _allowFiltering = false;

        public bool AllowFiltering
        {
            set
            {
                _allowFiltering = value;
            }
        }

        private string _filterDataFields = null;

        public string FilterDataFields
        {
            set
            {
                _filterDataFields = value;
            }
        }
        /// <summary>
        /// Stores the sort as 'expression,Direction' so the next callback can rebuild it, then
        /// sorts the grid. SortDirection.ToString gives Ascending or Descending. The hidden field
        /// is created in OnInit, so calling this earlier throws.
        /// </summary>
        public void Sort(string sortExpression, SortDirection sortDirection)
        {
            hdnSortExpression.Value = sortExpression + "," + sortDirection.ToString();
            GridView.Sort(sortExpression, sortDirection);
        }

        String _addedClickScript;        
        public string AddedClickScript { get => _addedClickScript; set => _addedClickScript = value; }

        string _tableCSS;
        /// <summary>
        /// Copied into the grid's CssClass when OnInit runs. With UseStickyHeader it also becomes
        /// the jQuery selector for the sticky header, so setting it after OnInit changes only the
        /// script.
        /// </summary>
        public string TableCSS { get => _tableCSS; set => _tableCSS = value; }

        private bool _useStickyHeader;
        /// <summary>
        /// Takes effect in DataBind, which sets up the header section, and in OnPreRender, which
        /// emits the script only when TableCSS is also set.
        /// </summary>
        public bool UseStickyHeader { get => _useStickyHeader; set => _useStickyHeader = value; }
                
        #endregion

        #region "Grid build up"

        /// <summary>
        /// Runs at the start of each callback. Columns are copied into the grid first, then the
        /// grid joins this panel's controls so it can be rendered. It is not called on a normal
        /// page request, so the panel goes out empty and is filled by the startup callback.
        /// </summary>
        private void AddGridControl()
        {            
            if (Columns != null)
                AddColumns();
            this.Controls.Add(GridView);
        }

        #endregion

        #region "Paging Table controls"

        /// <summary>
        /// The first item shown is PageIndex*PageSize+1. The last is (PageIndex+1)*PageSize, except
        /// on the last page, where it is totalItems. Example: PageSize 10, 23 items, TotalPages 3:
        /// PageIndex 1 gives 'Showing 11 to 20 of 23 entries' and PageIndex 2 gives 'Showing 21 to
        /// 23 of 23 entries'.
        /// </summary>
        HtmlGenericControl BuildPagingInfoDiv(int totalItems)
        {
            HtmlGenericControl divPageInfo = new HtmlGenericControl("div");
            divPageInfo.ID = "DataTables_Table_1_info";
            divPageInfo.Attributes.Add("class","dataTables_info");
            string pagingString = "";
            if(GridView.PageIndex+1 == GridView.TotalPages)
                pagingString = "Showing " + ((GridView.PageIndex+1) * GridView.PageSize - GridView.PageSize + 1).ToString() + " to " + totalItems.ToString() + " of " + totalItems.ToString() + " entries";
            else
                pagingString = "Showing " + ((GridView.PageIndex+1) * GridView.PageSize - GridView.PageSize + 1).ToString() + " to " + ((GridView.PageIndex+1) * GridView.PageSize).ToString() + " of " + totalItems.ToString() + " entries";
            divPageInfo.InnerHtml = pagingString;
            return divPageInfo;
        }

        /// <summary>
        /// Ceiling division, or -1 for zero records, so TotalPages stays below 2 and no pager is
        /// built. Example: 23 records at 10 per page: 23 % 10 is 3, so the result is 23 / 10 + 1 =
        /// 3. 20 records give exactly 2. recordsPerPage must not be zero.
        /// </summary>
        int CountPages(int totalRecords, int recordsPerPage)
        {
            if (totalRecords == 0) return -1;
            return totalRecords % recordsPerPage == 0 ? totalRecords / recordsPerPage : totalRecords / recordsPerPage + 1;
        }
        /// <summary>
        /// Returns a div whose inner HTML is a row of anchors: First, Previous, up to five numbered
        /// pages around the current one, Next and Last. Labels are one-based, while each data-click
        /// script passes the zero-based index to HPClientGridPage. Disabled buttons get no
        /// data-click, so the handler bound in HPClientGridUpdateDisplay finds nothing to run for
        /// them.
        /// </summary>
        HtmlGenericControl BuildPagingDiv()
        {            
            HtmlGenericControl btnDiv = new HtmlGenericControl("div");
            btnDiv.ID = "DataTables_Table_1_paginate";
            btnDiv.Attributes.Add("class", "dataTables_paginate paging_full_numbers");

            StringBuilder htmlBuilder = new StringBuilder();

            Table pagerTable = new Table();
            pagerTable.Width = new Unit(100, UnitType.Percentage);
            pagerTable.CellPadding = 0;
            pagerTable.CellSpacing = 0;

            TableRow pagerRow = new TableRow();
            TableCell gridCell = new TableCell();
            gridCell.VerticalAlign = VerticalAlign.Middle;
            pagerRow.Cells.Add(gridCell);

            pagerTable.Rows.Add(pagerRow);

            // Script stored in each button's data-click. The word value is later replaced with the
            // target zero-based index, so the button for the fourth page calls HPClientGridPage
            // with 3.
            string template = "HPClientGridPage(\"" + this.ClientID + "\", \"" + this.UniqueID + "\", value);";

            // Throws when ID is null. The exception is caught in RaiseCallbackEvent, and its
            // message becomes the callback result.
            if (this.ID == null)
                throw new Exception(this.ToString() + " ID property can not be NULL.");

            Table gridTable = new Table();
            gridTable.CssClass = "ms-globalTitleArea";
            gridTable.Width = new Unit(100, UnitType.Percentage);
            gridTable.CellPadding = 4;
            gridTable.CellSpacing = 0;
            gridTable.Height = new Unit(30, UnitType.Pixel);

            TableRow row = new TableRow();
            TableCell labelCell = new TableCell();
            TableCell buttonCell = new TableCell();
            row.Cells.Add(labelCell);
            row.Cells.Add(buttonCell);
            gridTable.Rows.Add(row);

            gridCell.Controls.Add(gridTable);

            gridCell.BackColor = ColorTranslator.FromHtml("#F4F4F4");
            
            // Add the statistics text to the foot of the grid
            Label pageLabel = new Label();
            labelCell.Controls.Add(pageLabel);
            labelCell.Style.Add(HtmlTextWriterStyle.TextAlign, "left");
            if (GridView.TotalPages > 1)
                pageLabel.Text = "Page " + (GridView.PageIndex + 1) + " of " + GridView.TotalPages;
                        

            // First and Previous are live only from the second page on (PageIndex 1 or more).
            // First targets index 0 and Previous targets PageIndex - 1.
            if (GridView.PageIndex >= 1)
            {
                //First
                htmlBuilder.Append("<a tabindex='0' data-click='" + template.Replace("value", "0") + "' class='first paginate_button paginate_button'>First</a>");
            }
            else
            {
                //First disable
                htmlBuilder.Append("<a tabindex='0' class='first paginate_button paginate_button_disabled'>First</a>");
            }

            //Previous
            if (GridView.PageIndex >= 1)
            {
                htmlBuilder.Append("<a tabindex='0' data-click='" + template.Replace("value", (GridView.PageIndex - 1).ToString()) + "' class='previous paginate_button paginate_button'>Previous</a>");
            }
            else
            {
                htmlBuilder.Append("<a tabindex='0' class='previous paginate_button paginate_button_disabled'>Previous</a>");
            }

            htmlBuilder.Append("<span>");

            // Counts the numbered links so the window holds five. Extra earlier pages are added
            // only near the end, and extra later pages only while fewer than five links exist.
            int pageNumberCount = 0;

            // On the last page two more earlier pages fill the window. Example: TotalPages 10,
            // PageIndex 9: indexes 5 and 6 are added here, 7 and 8 below, then the active page,
            // labelled 6 to 10.
            if ((GridView.PageIndex) == ((GridView.TotalPages) - 1))
            {
                if ((GridView.PageIndex - 4) >= 0)
                {
                    htmlBuilder.Append("<a tabindex='0' data-click='" + template.Replace("value", (GridView.PageIndex - 4).ToString()) + "' class='paginate_button'>" + (GridView.PageIndex - 3).ToString() + "</a>");
                    pageNumberCount++;
                }

                if ((GridView.PageIndex - 3) >= 0)
                {
                    htmlBuilder.Append("<a tabindex='0' data-click='" + template.Replace("value", (GridView.PageIndex - 3).ToString()) + "' class='paginate_button'>" + (GridView.PageIndex - 2).ToString() + "</a>");
                    pageNumberCount++;
                }
            }
            // On the second-to-last page one extra earlier page is added. Example: TotalPages 10,
            // PageIndex 8: index 5 is added here, 6 and 7 below, then the active index 8 and index
            // 9 after it, labelled 6 to 10.
            if ((GridView.PageIndex) == ((GridView.TotalPages) - 2))
            {              
                if ((GridView.PageIndex - 3) >= 0)
                {
                    htmlBuilder.Append("<a tabindex='0' data-click='" + template.Replace("value", (GridView.PageIndex - 3).ToString()) + "' class='paginate_button'>" + (GridView.PageIndex - 2).ToString() + "</a>");
                    pageNumberCount++;
                }               
            }

            // Adds up to two pages before the current one, each only when its index is not
            // negative; each label is its index plus one.
            if ((GridView.PageIndex - 2) >= 0)
            {
                htmlBuilder.Append("<a tabindex='0' data-click='" + template.Replace("value", (GridView.PageIndex - 2).ToString()) + "' class='paginate_button'>" + (GridView.PageIndex-1) .ToString()+ "</a>");
                pageNumberCount++;
            }

            if ((GridView.PageIndex - 1) >= 0)
            {
                htmlBuilder.Append("<a tabindex='0' data-click='" + template.Replace("value", (GridView.PageIndex - 1).ToString()) + "' class='paginate_button'>" + (GridView.PageIndex).ToString() + "</a>");
                pageNumberCount++;
            }

            //The after prev
            htmlBuilder.Append("<a tabindex='0' class='paginate_active'>" + (GridView.PageIndex + 1).ToString() + "</a>");

            // The current page always counts toward the five and carries no data-click, so
            // clicking it sends nothing.
            pageNumberCount++;

            // Adds up to two pages after the current one while their index stays below TotalPages.
            if ((GridView.PageIndex + 1) < (GridView.TotalPages))
            {
                htmlBuilder.Append("<a tabindex='0' data-click='" + template.Replace("value", (GridView.PageIndex + 1).ToString()) + "' class='paginate_button'>" + (GridView.PageIndex + 2).ToString() + "</a>");
                pageNumberCount++;
            }

            if ((GridView.PageIndex + 2) < (GridView.TotalPages))
            {
                htmlBuilder.Append("<a tabindex='0' data-click='" + template.Replace("value", (GridView.PageIndex + 2).ToString()) + "' class='paginate_button'>" + (GridView.PageIndex + 3).ToString() + "</a>");
                pageNumberCount++;
            }

            // Near the start fewer than five links exist, so up to two more later pages are added.
            // Example: TotalPages 10, PageIndex 0: labels 1, 2 and 3 give a count of 3, then
            // indexes 3 and 4 add labels 4 and 5.
            if (pageNumberCount < 5)
            {
                if ((GridView.PageIndex + 3) < (GridView.TotalPages))
                {
                    htmlBuilder.Append("<a tabindex='0' data-click='" + template.Replace("value", (GridView.PageIndex + 3).ToString()) + "' class='paginate_button'>" + (GridView.PageIndex + 4).ToString() + "</a>");
                    pageNumberCount++;
                }
            }

            if (pageNumberCount < 5)
            {
                if ((GridView.PageIndex + 4) < (GridView.TotalPages))
                {
                    htmlBuilder.Append("<a tabindex='0' data-click='" + template.Replace("value", (GridView.PageIndex + 4).ToString()) + "' class='paginate_button'>" + (GridView.PageIndex + 5).ToString() + "</a>");
                }
            }

            htmlBuilder.Append("</span>");


            // Next and Last are live while PageIndex is below TotalPages - 1. Next targets
            // PageIndex + 1 and Last targets TotalPages - 1.
            if (GridView.PageIndex < (GridView.TotalPages - 1))
            {
                htmlBuilder.Append("<a data-click='" + template.Replace("value", (GridView.PageIndex + 1).ToString()) + "' tabindex='0' class='next paginate_button paginate_button'>Next</a>");                
            }
            else
            {
                htmlBuilder.Append("<a tabindex='0' class='next paginate_button paginate_button_disabled'>Next</a>");
            }

            if (GridView.PageIndex < (GridView.TotalPages - 1))
            {
                htmlBuilder.Append("<a tabindex='0' data-click='" + template.Replace("value", (GridView.TotalPages - 1).ToString()) + "' class='last paginate_button paginate_button'>Last</a>");                
            }
            else
            {
                htmlBuilder.Append("<a tabindex='0' class='last paginate_button paginate_button_disabled'>Last</a>");
            }

            buttonCell.Style.Add(HtmlTextWriterStyle.TextAlign, "right");

            btnDiv.InnerHtml = htmlBuilder.ToString();
            return btnDiv;
        }


        

        #endregion

        #region "Grid Behaviour"

        /// <summary>
        /// Renders the grid, then the info div, then the pager into one string for
        /// GetCallbackResult. A rendering exception replaces the HTML with the exception message,
        /// which the client writes into the panel like grid markup.
        /// </summary>
        private void RenderGrid()
        {
            try
            {
                TextWriter stringWrite = new StringWriter();
                HtmlTextWriter htmlWrite = new HtmlTextWriter(stringWrite);
                this.GridView.RenderControl(htmlWrite);
                if (LowerDiv != null)
                    LowerDiv.RenderControl(htmlWrite);
                if (PagingDiv != null)
                    PagingDiv.RenderControl(htmlWrite);

                RenderText = stringWrite.ToString();
            }
            catch (Exception excp)
            {
                RenderText = excp.Message;
            }
        }

        /// <summary>
        /// Copies every declared column into the grid in order, first marking each UITemplateField
        /// AllowCallBack when callbacks are enabled. It is called once per callback, from
        /// AddGridControl.
        /// </summary>
        private void AddColumns()
        {
            foreach (DataControlField dcf in Columns)
            {
                if(EnableSortingAndPagingCallbacks)
                {
                    if(dcf is UITemplateField)
                    {
                        ((UITemplateField)dcf).AllowCallBack = true;
                    }
                }
                GridView.Columns.Add(dcf);
            }
        }

        /// <summary>
        /// Called once, from OnInit, so the handler is attached only once per request.
        /// </summary>
        private void AttachEvents()
        {            
            GridView.RowDataBound += new GridViewRowEventHandler(View_RowDataBound);            
        }

        /// <summary>
        /// Header cells get the header classes. Data rows are tagged with checkedGridRow='false'
        /// and rowNumber, which doSelected in the client script reads to match each row with the
        /// selector checkbox whose ID ends in '_Selector_' plus that number. Every row type is then
        /// passed on to the parent when it is an HPClientGridView.
        /// </summary>
        private void View_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.Header)
            {
                e.Row.CssClass = "ms-viewheadertr ms-vhltr";
                if (e.Row.Cells != null)
                {
                    foreach (TableCell cell in e.Row.Cells)
                    {
                        cell.CssClass = "ms-vh2";
                    }
                }
            }
            else if (e.Row.RowType == DataControlRowType.DataRow)
            {                
                e.Row.Attributes.Add("checkedGridRow", "false");
                e.Row.Attributes.Add("rowNumber", e.Row.RowIndex.ToString());

            }

            if(this.Parent is HPClientGridView)
            {
                ((HPClientGridView)this.Parent).view_RowDataBound(sender, e);
            }
        }

        /// <summary>
        /// Binds the grid to DataSource as it is at call time, so DataSource must be assigned
        /// before this call.
        /// </summary>
        public override void DataBind()
        {
            GridView.DataSource = this.DataSource;
            // The header row exists only after binding, so the sticky header setup has to follow
            // DataBind; with no data rows HeaderRow is null and there is no header to set up.
            GridView.DataBind();
            if(UseStickyHeader && GridView.HeaderRow != null)
            {
                GridView.UseAccessibleHeader = true;
                GridView.HeaderRow.TableSection = TableRowSection.TableHeader;
            }
        }

        #endregion

        #region "Event Registration"  

        /// <summary>
        /// Runs on every request, callbacks included. It writes the page size into its hidden field
        /// and registers the client script. A startup call to HPClientGridLoad is added only on
        /// normal requests, and that call is how the empty panel gets its first grid HTML. Any
        /// exception in the try is swallowed, leaving this control without its script.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            try
            {                
                // Collects this instance's JavaScript. Each request function puts a spinner into
                // the panel, reads and writes the hidden fields named clientID plus a suffix, and
                // sends a JSON action through WebForm_DoCallback.
                StringBuilder sb = new StringBuilder();

                string template = this.Page.ClientScript.GetCallbackEventReference(this, "#ACTION#", "HPClientGridUpdateDisplay", "'" + this.ClientID + "'", "HPClientGridCallbackError", true);
                // uniqueID and clientID are not filled in here; they are the parameter names of
                // the generated JavaScript functions. #ACTION# is replaced with each function's
                // JSON expression. HPClientGridUpdateDisplay receives the HTML with clientID as
                // context, HPClientGridCallbackError receives failures, and the final true makes
                // the call asynchronous.
                template = "WebForm_DoCallback(uniqueID,#ACTION#,HPClientGridUpdateDisplay,clientID,HPClientGridCallbackError,true);";

                hdnPageSize.Value = this.GridView.PageSize.ToString();

                string loadStartKey = null;
                //register the callback

                if (!Page.IsCallback)
                {
                    // Runs once the page has loaded and requests the first grid HTML.
                    // HPClientGridLoad sets an empty page index to 0 and an empty page size to 15,
                    // then sends a load action built from the hidden fields.
                    loadStartKey = "HPClientGridLoad('" + this.ClientID + "', '" + this.UniqueID + "', true);";
                    // The key includes the client ID, so each container on the page gets its own
                    // load call.
                    this.Page.ClientScript.RegisterStartupScript(this.GetType(), "startCallKey_" + this.ClientID, loadStartKey, true);
                }

                // The script reads pCont.QuickSearchBox and pCont.RGrid, so with any other parent
                // pCont is null and the exception ends in the empty catch. Typing runs a quick
                // search 1000 ms after the last keyup. In doSelected, a row click (checkEvent
                // false) checks that row's selector and clears all others. A checkbox click
                // (checkEvent true, set by doCheckboxSelection) changes only its own row.
                // Unchecked rows get hover classes by index parity.
                HPClientGridView pCont = this.Parent as HPClientGridView;

                //build up the helper script  
                sb.Append(@"   
                             var checkEvent = false; 

                            var sortValue_" + this.ClientID + @" = '';
                            var pageValue_" + this.ClientID + @" = 0;
                            var searchValue_" + this.ClientID + @" = '';  
                            var pageSizeValue_" + this.ClientID + @" = 0; 
                            
                            $(document).ready(function () {
                                $('#" + pCont.QuickSearchBox.ClientID + @"').keyup($.debounce(1000, function() {
                                    var textedValue = $('#" + pCont.QuickSearchBox.ClientID + @"').val();
                                    HPClientGridQuickSearch('" + pCont.RGrid.ClientID + @"','" + pCont.RGrid.UniqueID  + @"',textedValue);                                    

                                }));
                            });

                            function doCheckboxSelection(checkBox)
                            {
                                if (checkBox.checked) {                                 
                                    checkBox.attributes['itemChecked'].value = 'true';                                                                      
                                }
                                else {                                                                    
                                    checkBox.attributes['itemChecked'].value = 'false'; 
                                }
                                checkEvent = true;
                            }                           

                            function CheckThisRow(cell) {
                                doSelected(cell.parentElement.parentElement);     
                            }

                            function doSelected(row)
                            {                                
                                var rowNumber = row.attributes['rowNumber'].value;
                                var table = row.parentElement.parentElement; 
                                var inputs = table.getElementsByTagName('input');                                   
                           
                                for (var x=inputs.length-1; x > -1; x--) {                                 
                                    if (inputs[x].id.indexOf('_Selector_') > -1 && inputs[x].attributes['itemChecked'] != null) {                                                                            
                                        var parentRow = inputs[x].parentElement.parentElement;
                                        if (parentRow.attributes['checkedGridRow'] != null) {                                         
                                            var splitter = inputs[x].id.split('_Selector_');
                                            if (splitter[1] == rowNumber) {                                            
                                                
                                                if (!checkEvent) {
                                                    inputs[x].checked = true;
                                                    inputs[x].attributes['itemChecked'].value = 'true';
                                                }

                                                if (inputs[x].attributes['itemChecked'].value == 'true') {                                                
                                                    parentRow.attributes['checkedGridRow'].value = 'true';                                                                                                    
                                                }
                                                else {                                                
                                                    parentRow.attributes['checkedGridRow'].value = 'false';  
                                                    inputs[x].checked = false;                                                   
                                                }
                                            }
                                            else if (!checkEvent) {
                                                inputs[x].checked = false;
                                                parentRow.attributes['checkedGridRow'].value = 'false';
                                            }
                                            else if (parentRow.attributes['checkedGridRow'].value == 'false') {
                                                    inputs[x].checked = false;                                                   
                                            }
                                        }
                                    }                                    
                                }           
                                
                                //clear selection style on other rows                                    
                                for(var i=table.rows.length-1; i > 0; i--) {   
                                    if (table.rows[i].className != 'ms-viewheadertr' && table.rows[i].className != 'ms-viewheadertr ms-vhltr') {                              
                                        if (checkEvent && table.rows[i].attributes['checkedGridRow'] == null) {                                     
                                            table.rows[i].className = (i % 2) == 1 ? 'ms-itmhover' : 'ms-itmhover ms-alternating';   
                                        }
                                        else if (table.rows[i].attributes['checkedGridRow'] != null && table.rows[i].attributes['checkedGridRow'].value == 'false') {                                     
                                            table.rows[i].className = (i % 2) == 1 ? 'ms-itmhover' : 'ms-itmhover ms-alternating';        
                                        }
                                    }
                                }                           
                                
                                if (checkEvent && row.attributes['checkedGridRow'].value == 'true')
                                    row.className = 's4-itm-selected';
                                else if (!checkEvent)
                                    row.className = 's4-itm-selected';
                                                                
                                checkEvent = false;
                            } 

                            function refreshGridView()
                            {                               
                                HPClientGridLoad('" + this.ClientID + @"', '" + this.UniqueID + @"', false);
                            }

                            function HPClientGridLoad(clientID, uniqueID, useViewState)
                            {
                                var myGrid = document.getElementById(clientID); 
                                myGrid.innerHTML = spinnerWaiter();                              

                                var currentPageIndex = document.getElementById(clientID + '_currentPageIndex').value; 
                                var currentSort = document.getElementById(clientID + '_currentSortExpression').value; 
                                var currentQuickSearch = document.getElementById(clientID + '_currentFilterExpression').value; 
                                var currentPageSize = document.getElementById(clientID + '_currentPageSize').value;  

                                if (currentPageIndex == '') {
                                    currentPageIndex = '0';  
                                    document.getElementById(clientID + '_currentPageIndex').value = currentPageIndex;
                                }   

                                if (currentPageSize == '') {
                                    currentPageSize = '15';
                                    document.getElementById(clientID + '_currentPageSize').value = '15';
                                }

                                " + template.Replace("#ACTION#", "'{\"ActionName\":\"HPClientGridLoad\",\"PageIndex\":' + currentPageIndex + ',\"FilterText\":\"' + currentQuickSearch + '\",\"Sort\":\"' + currentSort + '\"}'") + @"                                   
                            }
                            ");

                // Search text holding a double quote or a backslash is never sent, since it would
                // break the hand-built JSON; the searching flag is cleared instead.
                sb.Append(@"function HPClientGridQuickSearch(clientID, uniqueID, value) {
                                if (value.indexOf(""\"""") < 0 && value.indexOf(""\\"") < 0)
                                {
                                    var myGrid = document.getElementById(clientID);                               
                                    myGrid.innerHTML = spinnerWaiter();      

                                    var searchTextValue = value;      

                                    var currentPageIndex = document.getElementById(clientID + '_currentPageIndex').value; 
                                    var currentSort = document.getElementById(clientID + '_currentSortExpression').value;                                 
                                    var currentPageSize = document.getElementById(clientID + '_currentPageSize').value; 
                                    document.getElementById(clientID + '_currentFilterExpression').value = searchTextValue; 
                        
                                    //do quick search
                                    " + template.Replace("#ACTION#", "'{\"ActionName\":\"HPClientGridQuickSearch\",\"PageIndex\":' + currentPageIndex + ',\"FilterText\":\"' + searchTextValue + '\",\"Sort\":\"' + currentSort + '\",\"PageSize\":' + currentPageSize + '}'") + @"        
                                }   
                                else
                                {
                                    SearchTextBox_Searhing = false;
                                }
                               
                            }
                            ");

                // Stores the chosen drop-down value as the page size before reading it back, so
                // the JSON carries the new size with the current index, sort and filter. The
                // server hands it to the parent's view_DataPageChanging.
                sb.Append(@"function HPClientGridPageSize(clientID, uniqueID, ddl) {
                                var pageSizeTextValue = ddl.value;   

                                var myGrid = document.getElementById(clientID);                               
                                myGrid.innerHTML = spinnerWaiter();       

                                document.getElementById(clientID + '_currentPageSize').value = pageSizeTextValue;

                                var currentPageIndex = document.getElementById(clientID + '_currentPageIndex').value; 
                                var currentSort = document.getElementById(clientID + '_currentSortExpression').value; 
                                var currentQuickSearch = document.getElementById(clientID + '_currentFilterExpression').value; 
                                var currentPageSize = document.getElementById(clientID + '_currentPageSize').value;     

                                //do paging
                                " + template.Replace("#ACTION#", "'{\"ActionName\":\"HPClientGridPageSize\",\"PageIndex\":' + currentPageIndex + ',\"FilterText\":\"' + currentQuickSearch + '\",\"Sort\":\"' + currentSort + '\",\"PageSize\":' + currentPageSize + '}'") + @"    
                               
                            }
                            ");

                // Lets a caller pass IDs without the '_HPClientGridContainer' suffix; the suffix
                // is appended to both before the lookup. The action name and arguments go as
                // CustomAction and CustomArgs, along with the current page, size, sort and filter.
                sb.Append(@"function HPCustomAction(clientID, uniqueID, actionName, actionArgs) {   
                                if (clientID.indexOf('_HPClientGridContainer') < 0) {
                                    clientID = clientID + '_HPClientGridContainer';
                                    uniqueID = uniqueID + '_HPClientGridContainer';
                                }
                                
                                var myGrid = document.getElementById(clientID);                               
                                myGrid.innerHTML = spinnerWaiter();    

                                var currentPageIndex = document.getElementById(clientID + '_currentPageIndex').value; 
                                var currentSort = document.getElementById(clientID + '_currentSortExpression').value;                                 
                                var currentPageSize = document.getElementById(clientID + '_currentPageSize').value; 
                                var currentQuickSearch = document.getElementById(clientID + '_currentFilterExpression').value; 

                                //do user custom action
                                " + template.Replace("#ACTION#", "'{\"ActionName\":\"HPCustomAction\",\"PageIndex\":' + currentPageIndex + ',\"FilterText\":\"' + currentQuickSearch + '\",\"Sort\":\"' + currentSort + '\",\"PageSize\":' + currentPageSize + ',\"CustomAction\":\"' + actionName + '\",\"CustomArgs\":\"' + actionArgs + '\"}'") + @"    
                               
                            }
                            ");

                // Saves 'value,sortOrder' in the sort field in the format the server splits on the
                // comma. The server sorts ascending only when sortOrder reads Ascending, ignoring
                // case; any other text sorts descending.
                sb.Append(@"function HPClientGridSort(clientID, uniqueID, value, sortOrder) {
                                var myGrid = document.getElementById(clientID); 
                                myGrid.innerHTML = spinnerWaiter();

                                var sortingValue = value + ',' + sortOrder;        
                                document.getElementById(clientID + '_currentSortExpression').value = sortingValue;

                                var currentPageIndex = document.getElementById(clientID + '_currentPageIndex').value;                                                        
                                var currentPageSize = document.getElementById(clientID + '_currentPageSize').value; 
                                var currentQuickSearch = document.getElementById(clientID + '_currentFilterExpression').value; 

                                //do sort
                                " + template.Replace("#ACTION#", "'{\"ActionName\":\"HPClientGridSort\",\"PageIndex\":' + currentPageIndex + ',\"FilterText\":\"' + currentQuickSearch + '\",\"Sort\":\"' + sortingValue + '\",\"PageSize\":' + currentPageSize + '}'") + @"
                                                                
                            }
                            ");

                // Stores the requested zero-based index and sends it as PageIndex; the pager's
                // data-click scripts call this function.
                sb.Append(@"function HPClientGridPage(clientID, uniqueID, value) {
                                var myGrid = document.getElementById(clientID);
                                myGrid.innerHTML = spinnerWaiter();      

                                document.getElementById(clientID + '_currentPageIndex').value = value;                                

                                var currentSort = document.getElementById(clientID + '_currentSortExpression').value;                                 
                                var currentPageSize = document.getElementById(clientID + '_currentPageSize').value; 
                                var currentQuickSearch = document.getElementById(clientID + '_currentFilterExpression').value; 
                                 
                                //do paging  
                                " + template.Replace("#ACTION#", "'{\"ActionName\":\"HPClientGridPage\",\"PageIndex\":' + value + ',\"FilterText\":\"' + currentQuickSearch + '\",\"Sort\":\"' + currentSort + '\",\"PageSize\":' + currentPageSize + '}'") + @" 
                                
                                
                            }
                            ");

                // Returns the placeholder markup that each request function puts into the panel
                // while its callback runs. Its parameters are not read.
                sb.Append(@"function spinnerWaiter(value, context)
                            {
                                return '<div id=""s4-titletext"">' +                                        			
                                        '<br />&nbsp;<a id=""gearsImageLink"">' +
                                        	'<img id=""gearsImage"" src=""images/spinner.gif"" style=""width:24px; height:24px; font-size:0px;"" align=""absmiddle"" />' +
                                        '</a>&nbsp;&nbsp;&nbsp;Processing...' +                                        				                                      				
                                '</div>';
                            }
                            ");

                // Success handler: context is the client ID given to WebForm_DoCallback, and value
                // is the server's RenderText. After replacing the panel's HTML it binds click
                // handlers to elements with the classes data-action-click and paginate_button,
                // which run the element's data-click script after 50 ms. The binding must be
                // redone because the old elements were replaced. It also clears
                // SearchTextBox_Searhing.
                sb.Append(@"function HPClientGridUpdateDisplay(value, context) {
                                //this is where we will update the grid
                                var myGrid = document.getElementById(context);    
                                SearchTextBox_Searhing = false;                            
                                if (myGrid != null)
                                {                                   
                                    myGrid.innerHTML = value;
                                }
                                try
                                {
                                    var linkClicks = $('.data-action-click');
                                    if (linkClicks) {                                       
                                        linkClicks.click(function() {
                                            var goTo = $(this).attr('data-click');
                                            if (goTo != null) { 
                                                setTimeout(goTo, 50);
                                            }
                                        });    
                                    }    

                                    var linkClicks = $('.paginate_button');
                                    if (linkClicks) {                                       
                                        linkClicks.click(function() {
                                            var goTo = $(this).attr('data-click');
                                            if (goTo != null) { 
                                                setTimeout(goTo, 50);
                                            }
                                        });    
                                    }  
                                }
                                catch (e) { }");
                // The call is emitted under the same condition that emits setStickyHeader below,
                // so it never refers to a missing function.
                if (UseStickyHeader && !String.IsNullOrEmpty(TableCSS))
                {
                    sb.Append(@"
                                 try {                   
                                    setStickyHeader();
                                }
                                catch (e) {}");

                }

                // Closes the success handler. runResize is called inside a try, so pages that do
                // not define it are unaffected.
                sb.Append(@"
                                try { 
                                    runResize(context);
                                }
                                catch (e) {}
                           }
                            ");

                if (UseStickyHeader && !String.IsNullOrEmpty(TableCSS))
                {

                    // With several classes, only the first becomes the selector. Example: TableCSS
                    // 'grid striped' gives $('.grid'), since GetLowerBound(0) of the split array
                    // is 0.
                    if(TableCSS.Contains(" "))
                    {
                        String[] cssClasses = TableCSS.Split(' ');
                        sb.Append(@"function setStickyHeader() {
                            $('." + cssClasses[cssClasses.GetLowerBound(0)] + @"').stickyheader();
                        }");
                    }
                    else
                    {
                        sb.Append(@"function setStickyHeader() {
                            $('." +TableCSS + @"').stickyheader();
                        }");
                    }                    
                }

                // Shows failed callbacks in an alert. Exceptions thrown in RaiseCallbackEvent do
                // not reach it, since they are caught there and returned as normal results.
                sb.Append(@"function HPClientGridCallbackError(err) {
                               //this is where we will update handle the callback error. This needs to be done another way
                                alert('An error has occured:' + err);
                            }
                            ");

                // The key holds the client ID, so each of these controls on one page registers its
                // own script block; refreshGridView is bound to the last one.
                this.Page.ClientScript.RegisterStartupScript(this.GetType(), "HPClientGridScript" + this.ClientID, sb.ToString(), true);

                // The modal script is registered by a fixed key, so a page gets it at most once
                // however many containers enable advanced filtering.
                if (_allowAdvancedFilter)
                {
                    // Opens a dialog through SP.UI.ModalDialog.showModalDialog with the title and
                    // properties passed in args. FilterFinish is the return callback and does
                    // nothing.
                    string modalScript = @"           
                function viewWebModal(Title, Url, WindowHeight, WindowWidth, Properties ) 
                {	
	                var o = new Object;
	                o.Title = Title;
	                o.Properties = Properties;          		
	                       		
                    var options = {
                    url: Url,
                    title: Title,
                    allowMaximize: false,
                    args: o,
                    showClose: true,
                    width: WindowWidth,
                    height: WindowHeight,
                    dialogReturnValueCallback: FilterFinish
                    };

                    modalDialog = SP.UI.ModalDialog.showModalDialog(options); 

                }


                function FilterFinish()
                {    
                }

                ";


                    if (!this.Page.ClientScript.IsClientScriptBlockRegistered("FilterConfig"))
                    {
                        this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "FilterConfig", modalScript, true);
                    }
                }
            }
            catch (Exception)
            {
                //Nothing to do
            }
        }

        /// <summary>
        /// Runs in OnInit, before any binding. Columns come only from Columns, the CSS class is
        /// copied from TableCSS at this moment, and the grid's ID derives from this control's ID,
        /// e.g. 'Orders' gives 'Orders_HPGridView'.
        /// </summary>
        private void IntializeGrid()
        {           
            this.GridView.AutoGenerateColumns = false;
            this.GridView.CssClass = this.TableCSS;
            this.GridView.ID = this.ID + "_HPGridView";
            this.GridView.EmptyDataText = "There is no data to display";
        }

        #endregion

        #region "Events"

        /// <summary>
        /// Builds the grid and the four hidden fields. The fields get IDs such as ID +
        /// '_currentPageIndex', which the client script finds as clientID + '_currentPageIndex'.
        /// The two match because the fields are siblings of this panel in the same parent and share
        /// its naming prefix. Parent must not be null here.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {            
            base.OnInit(e);

            this.Attributes.Add("class", "dataTables_wrapper");
           
            IntializeGrid();
            AttachEvents();

            if (EnableSortingAndPagingCallbacks)
                this.GridView.EnableCallBackAction = true;

            hdnSortExpression = new HiddenField();
            hdnSortExpression.ID = this.ID + "_currentSortExpression";
            hdnSortExpression.Value = "";

            hdnPageIndex = new HiddenField();
            hdnPageIndex.ID = this.ID + "_currentPageIndex";
            hdnPageIndex.Value = "";

            hdnSearchExpression = new HiddenField();
            hdnSearchExpression.ID = this.ID + "_currentFilterExpression";
            hdnSearchExpression.Value = "";

            hdnPageSize = new HiddenField();
            hdnPageSize.ID = this.ID + "_currentPageSize";
            hdnPageSize.Value = "";

            // Adding the fields to the parent keeps them out of the innerHTML that each callback
            // replaces, so their values survive between requests.
            this.Parent.Controls.Add(hdnSortExpression);
            this.Parent.Controls.Add(hdnPageIndex);
            this.Parent.Controls.Add(hdnSearchExpression);
            this.Parent.Controls.Add(hdnPageSize);            
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Records the grid's page index on every request, callbacks included; the client
            // overwrites it when paging.
            hdnPageIndex.Value = this.GridView.PageIndex.ToString();
        }

        #endregion

        #region "Callback Controls"

        /// <summary>
        /// Returns what RaiseCallbackEvent left in RenderText; ASP.NET calls this after
        /// RaiseCallbackEvent on the same instance.
        /// </summary>
        public String GetCallbackResult()
        {
            return RenderText;
        }

        /// <summary>
        /// Handles one callback whose argument is the JSON built by the client script. Unknown
        /// action names, including HPClientGridLoad, fall through to DoLoad. Without an
        /// HPClientGridView parent no action runs. Any exception, such as a sort string without a
        /// comma, becomes the result text; otherwise the finally block renders the grid, the info
        /// text and the pager.
        /// </summary>
        public void RaiseCallbackEvent(String eventArgument)
        {
            try
            {
                AddGridControl();
                HPClientGridView pCont = this.Parent as HPClientGridView;               
                if (pCont != null)
                {
                    ClientGridActions clientAction = ClientGridActions.Deserialize(eventArgument);
                    switch (clientAction.ActionName)
                    {
                        case "HPClientGridQuickSearch":
                            DoQuickSearch(pCont, clientAction);
                            break;
                        case "HPClientGridPageSize":
                            DoPageSizing(pCont, clientAction);
                            break;
                        case "HPClientGridSort":
                            DoSort(pCont, clientAction);
                            break;
                        case "HPClientGridPage":
                            DoPaging(pCont, clientAction);
                            break;
                        case "HPCustomAction":
                            DoCustomAction(pCont, clientAction);
                            break;
                        default:
                            DoLoad(pCont, clientAction);
                            break;
                    }
                }
                
                // Runs after the action so the pager reflects the page index, page size and data
                // the parent has just set.
                AddPagingTable();
            }
            catch (Exception excp)
            {
                RenderText = excp.Message;
            }
            finally
            {
                if (string.IsNullOrEmpty(RenderText))
                    RenderGrid();
            }            
        }

        #region "Callback Action Perform"
        /// <summary>
        /// A PageIndex or PageSize of 0 leaves the grid's value unchanged. For 'Name,Descending'
        /// the second part is compared with 'ascending' ignoring case; anything else sorts
        /// descending, and a value with no comma throws. With filter text the parent filters;
        /// without it the parent rebinds as a page load.
        /// </summary>
        private void DoQuickSearch(HPClientGridView ParentContainer, ClientGridActions eventArgument)
        {
            if (eventArgument.PageIndex != 0)
                this.GridView.PageIndex = eventArgument.PageIndex;

            if(eventArgument.PageSize != 0)
                this.GridView.PageSize = eventArgument.PageSize;

            if (!String.IsNullOrEmpty(eventArgument.Sort))
            {
                string[] sortSplit = eventArgument.Sort.Split(',');
                SortDirection sortDirection = SortDirection.Ascending;
                if (sortSplit[1].Trim().ToLower() != sortDirection.ToString().ToLower())
                    sortDirection = SortDirection.Descending;
                Sort(sortSplit[0].Trim(), sortDirection);
            }

            if (!String.IsNullOrEmpty(eventArgument.FilterText))
                ParentContainer.view_DataFiltering(ParentContainer, new GridViewFilterEventArgs(eventArgument.FilterText));
            else
                ParentContainer.view_DataBinding(ParentContainer, new GridViewPageLoadEventArgs(true));
        }

        /// <summary>
        /// Filter and sort are applied to the grid first. The new page size goes only to the
        /// parent's view_DataPageChanging, not directly to GridView.PageSize.
        /// </summary>
        private void DoPageSizing(HPClientGridView ParentContainer, ClientGridActions eventArgument)
        {
            if (eventArgument.PageIndex != 0)
                this.GridView.PageIndex = eventArgument.PageIndex;

            if (!String.IsNullOrEmpty(eventArgument.FilterText))
                Search(eventArgument.FilterText.Trim());

            if (!String.IsNullOrEmpty(eventArgument.Sort))
            {
                string[] sortSplit = eventArgument.Sort.Split(',');
                SortDirection sortDirection = SortDirection.Ascending;
                if (sortSplit[1].Trim().ToLower() != sortDirection.ToString().ToLower())
                    sortDirection = SortDirection.Descending;
                Sort(sortSplit[0].Trim(), sortDirection);
            }

            ParentContainer.view_DataPageChanging(ParentContainer, new GridViewPageSizeEventArgs(eventArgument.PageSize));
        }

        /// <summary>
        /// The sort is not applied through Sort here. The parent's view_Sorting receives the
        /// untrimmed expression and the direction, and nothing is sorted when Sort is empty.
        /// </summary>
        private void DoSort(HPClientGridView ParentContainer, ClientGridActions eventArgument)
        {
            if (eventArgument.PageIndex != 0)
                this.GridView.PageIndex = eventArgument.PageIndex;

            if(eventArgument.PageSize != 0)
                this.GridView.PageSize = eventArgument.PageSize;

            if (!String.IsNullOrEmpty(eventArgument.FilterText))
                Search(eventArgument.FilterText.Trim());

            if (!String.IsNullOrEmpty(eventArgument.Sort))
            {
                string[] sortSplit = eventArgument.Sort.Split(',');
                SortDirection sortDirection = SortDirection.Ascending;
                if (sortSplit[1].Trim().ToLower() != sortDirection.ToString().ToLower())
                    sortDirection = SortDirection.Descending;

                ParentContainer.view_Sorting(ParentContainer, new GridViewSortEventArgs(sortSplit[0], sortDirection));
            }
        }

        /// <summary>
        /// Restores the page, size, filter and sort, then hands CustomAction and CustomArgs to the
        /// parent's view_DataPageCustomCommand.
        /// </summary>
        private void DoCustomAction(HPClientGridView ParentContainer, ClientGridActions eventArgument)
        {
            if (eventArgument.PageIndex != 0)
                this.GridView.PageIndex = eventArgument.PageIndex;

            if(eventArgument.PageSize != 0)
                this.GridView.PageSize = eventArgument.PageSize;

            if (!String.IsNullOrEmpty(eventArgument.FilterText))
                Search(eventArgument.FilterText.Trim());

            if (!String.IsNullOrEmpty(eventArgument.Sort))
            {
                string[] sortSplit = eventArgument.Sort.Split(',');
                SortDirection sortDirection = SortDirection.Ascending;
                if (sortSplit[1].Trim().ToLower() != sortDirection.ToString().ToLower())
                    sortDirection = SortDirection.Descending;
                Sort(sortSplit[0].Trim(), sortDirection);
            }

            ParentContainer.view_DataPageCustomCommand(ParentContainer, new GridViewCustomCommandEventArgs(eventArgument.CustomAction, eventArgument.CustomArgs));
        }

        /// <summary>
        /// Page size, sort and filter are set first so the parent sees them. The requested index
        /// then goes to the parent's view_PageIndexChanging instead of straight onto the grid.
        /// </summary>
        private void DoPaging(HPClientGridView ParentContainer, ClientGridActions eventArgument)
        {                      
            if(eventArgument.PageSize != 0)
                this.GridView.PageSize = eventArgument.PageSize;

            if (!String.IsNullOrEmpty(eventArgument.Sort))
            {
                string[] sortSplit = eventArgument.Sort.Split(',');
                SortDirection sortDirection = SortDirection.Ascending;
                if (sortSplit[1].Trim().ToLower() != sortDirection.ToString().ToLower())
                    sortDirection = SortDirection.Descending;
                Sort(sortSplit[0].Trim(), sortDirection);
            }

            if (!String.IsNullOrEmpty(eventArgument.FilterText))
                Search(eventArgument.FilterText.Trim());

            ParentContainer.view_PageIndexChanging(ParentContainer, new GridViewPageEventArgs(eventArgument.PageIndex));
        }

        /// <summary>
        /// Used for HPClientGridLoad and any unrecognised action: restores the sort, the filter and
        /// a nonzero page index, then asks the parent to bind with GridViewPageLoadEventArgs(true).
        /// </summary>
        private void DoLoad(HPClientGridView ParentContainer, ClientGridActions eventArgument)
        {
            if (!String.IsNullOrEmpty(eventArgument.Sort))
            {
                string[] sortSplit = eventArgument.Sort.Split(',');
                SortDirection sortDirection = SortDirection.Ascending;
                if (sortSplit[1].Trim().ToLower() != sortDirection.ToString().ToLower())
                    sortDirection = SortDirection.Descending;
                Sort(sortSplit[0].Trim(), sortDirection);
            }

            if (!String.IsNullOrEmpty(eventArgument.FilterText))
                Search(eventArgument.FilterText.Trim());

            if (eventArgument.PageIndex != 0)
                this.GridView.PageIndex = eventArgument.PageIndex;
            
            ParentContainer.view_DataBinding(ParentContainer, new GridViewPageLoadEventArgs(true));            
        }
        #endregion

        /// <summary>
        /// Builds the info text and pager only when paging is on and there is more than one page.
        /// Example: 23 items with PageSize 10 give TotalPages 3, so both divs are added to this
        /// panel.
        /// </summary>
        private void AddPagingTable()
        {
            if (this.GridView.AllowPaging)
            {
                int dataSourceCount = 1;
                // Matches sequences of reference types; a DataTable or a sequence of value types
                // does not match, since IEnumerable<T> covariance does not cover value types, and
                // TotalPages is then not recomputed.
                IEnumerable<object> dataSource = this.DataSource as IEnumerable<object>;
                if (dataSource != null) {
                    dataSourceCount = dataSource.Count();
                    GridView.TotalPages = CountPages(dataSourceCount, GridView.PageSize);
                }   

                if (GridView.TotalPages > 1)
                {
                    LowerDiv = BuildPagingInfoDiv(dataSourceCount);
                    PagingDiv = BuildPagingDiv();

                    if (PagingDiv != null)
                    {
                       this.Controls.Add(this.LowerDiv);
                        this.Controls.Add(this.PagingDiv);
                    }
                }
            }
        }

        /// <summary>
        /// Passes the filter text to the grid's own Search; the handlers call it with trimmed text.
        /// </summary>
        internal void Search(string searchExpression)
        {
            GridView.Search(searchExpression);
        }       
        #endregion
    }
}
