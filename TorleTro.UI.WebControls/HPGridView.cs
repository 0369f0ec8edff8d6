using System.Web.UI.WebControls;

namespace TorleTro.UI.WebControls
{
    /// <summary>
    /// The GridView that HPCallBackContainer renders into its callback result. The container
    /// draws the pager, so the GridView's own pager row is not shown.
    /// </summary>
    public class HPGridView : GridView
    {
        private string _sortExpression;
        private SortDirection _sortDirection;

        public HPGridView()
        {
            PagerSettings.Visible = false;
        }

        /// <summary>
        /// The page count that the container works out from its data source.
        /// </summary>
        public int TotalPages { get; set; }

        /// <summary>
        /// Makes each sortable column's header a link that sorts through the container's script.
        /// </summary>
        public bool EnableCallBackAction { get; set; }

        public string SearchExpression { get; private set; }

        public void Search(string searchExpression)
        {
            SearchExpression = searchExpression;
        }

        public override string SortExpression
        {
            get { return _sortExpression; }
        }

        public override SortDirection SortDirection
        {
            get { return _sortDirection; }
        }

        /// <summary>
        /// Records the sort that the bound data already has; the data itself is sorted by whoever
        /// binds it.
        /// </summary>
        public override void Sort(string sortExpression, SortDirection sortDirection)
        {
            _sortExpression = sortExpression;
            _sortDirection = sortDirection;
        }

        protected override void InitializeRow(GridViewRow row, DataControlField[] fields)
        {
            base.InitializeRow(row, fields);
            if (row.RowType != DataControlRowType.Header || !EnableCallBackAction || !AllowSorting)
                return;

            for (int i = 0; i < fields.Length; i++)
            {
                if (string.IsNullOrEmpty(fields[i].SortExpression))
                    continue;

                // The column sorted now asks for the opposite direction, the others for Ascending.
                SortDirection next = SortDirection.Ascending;
                if (fields[i].SortExpression == _sortExpression && _sortDirection == SortDirection.Ascending)
                    next = SortDirection.Descending;

                HyperLink link = new HyperLink();
                link.CssClass = "data-action-click";
                link.Text = fields[i].HeaderText;
                link.Attributes.Add("data-click", "HPClientGridSort(\"" + Parent.ClientID + "\", \"" + Parent.UniqueID + "\", \"" + fields[i].SortExpression + "\", \"" + next + "\");");
                row.Cells[i].Controls.Clear();
                row.Cells[i].Controls.Add(link);
            }
        }
    }
}
