/*
 * Wraps an ASP.NET DropDownList in a WebControl and turns it into a jQuery Chosen picker on the
 * client, registering an embedded script and, unless UseCustomCSS is set, an embedded stylesheet.
 * OnInit derives the child IDs from this control's ID, and the page's Init handler then adds the
 * list, plus a hidden field in multi-select mode, as children. In single-select mode the selection
 * lives in the DropDownList, and its SelectedIndexChanged is re-raised from this control. In
 * multi-select mode the client script writes the picked values, comma-joined, into the hidden
 * field. SelectedValue and SelectedArray read that field on the server, and the script reads it
 * back to restore the picker after a postback.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;

[assembly: WebResource("TorleTro.UI.Resources.Common.Javascript.Chosen.js", "text/javascript")]
[assembly: WebResource("TorleTro.UI.Resources.Common.Style.Chosen.css", "text/css")]

namespace TorleTro.UI.WebControls
{
    [ToolboxData("<{0}:ChosenDropDown runat=\"server\"></{0}:ChosenDropDown>")]
    public class ChosenDropDown : WebControl
    {

        #region Variables / Objects
        private DropDownList list;
        /// <summary>
        /// Holds the comma-joined picks in multi-select mode; it is only added to the control tree
        /// when MulitpleSelect is true, so it posts back nothing otherwise.
        /// </summary>
        private HiddenField multiField;
        /// <summary>
        /// Read in OnInit, so it must be set before then, for example in markup.
        /// </summary>
        private bool _useCustomCSS = false;
        #endregion

        #region Constructors / Initialisation
        public ChosenDropDown()
        {
            list = new DropDownList();
            multiField = new HiddenField();
            list.SelectedIndexChanged += new EventHandler(list_SelectedIndexChanged);
        }

        private void list_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Raises only when a handler is attached, with this control as sender rather than the
            // inner list.
            if (SelectedIndexChanged != null) SelectedIndexChanged(this, e);
        }

        /// <summary>
        /// Runs when the page raises Init, which comes after this control's OnInit, so the IDs set
        /// there are in place before the children join the tree.
        /// </summary>
        private void Page_Init(object sender, EventArgs e)
        {
            this.Controls.Add(list);
            if (MulitpleSelect)
            {
                this.Controls.Add(multiField);
            }
        }

        protected override void OnInit(EventArgs e)
        {
            this.Page.Init += new EventHandler(Page_Init);
            this.Page.ClientScript.RegisterClientScriptResource(this.GetType(), "TorleTro.UI.Resources.Common.Javascript.Chosen.js");
            if (!_useCustomCSS) Utility.AddStylesheetResource(this, "TorleTro.UI.Resources.Common.Style.Chosen.css");

            // The client script finds both children by appending "_selector" and "_hidden" to this
            // control's client ID, so these suffixes must match the script.
            list.ID = this.ID + "_selector";
            if (MulitpleSelect)
            {
                list.Attributes.Add("data-placeholder", PlaceHolderText);
                list.Attributes.Add("multiple", "multiple");
                // Changes are gathered client-side into the hidden field, so the list must not
                // post back on each pick.
                AutoPostBack = false;
                multiField.ID = this.ID + "_hidden";
            }  
            base.OnInit(e);
        }

        protected override void CreateChildControls()
        {

            base.CreateChildControls();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);            
            
            if (MulitpleSelect)
            {
                // On each change, the handler joins the picked values with commas, so picks "3"
                // and "7" give "3,7" in the hidden field. On load, a saved value is split back
                // into an array to reselect those items, and an empty value clears the picker.
                string funcDef = 
                    @"     
                    function loadClientChosen(clientID) {                        
                        //var mainC = $(clientID);
                        var ddl = $(clientID + '_selector');
                        var hdn = $(clientID + '_hidden');

                        var picker = ddl.chosen().change(function () {

                            var picked = picker.val(); var allVals = ''; var firstPass = true;

                            $(picked).each(function (i, v) {

                                if (firstPass) {
                                    allVals = v;
                                    firstPass = false;
                                }
                                else { allVals += ',' + v; }
                            });
                            hdn.val(allVals);                    
                        });

                        var saved = hdn.val();
                        if (saved != '') {                            
                            var array = saved.split(',')
                            picker.val(array);
                            picker.trigger('chosen:updated');
                        }
                        else {
                            picker.val([]);
                            picker.trigger('chosen:updated');
                        }
                    }";

                // Passes '#' plus this control's client ID; the loader appends the child suffixes
                // itself.
                string funcCall = @"$(document).ready(function () {
                        loadClientChosen('#" + this.ClientID + @"');                        
                    });";

                // The shared loader function uses one fixed key so it is emitted once per page
                // however many controls use it; the call below is keyed per client ID, so pickers
                // that share an ID in repeated rows each get theirs.
                this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "ChosenDropDownMultiLoader", funcDef, true);
                this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "ChosenDropDownMulti" + this.ClientID, funcCall, true);

            }
            else
            {
                // Single-select mode needs no hidden field, so it targets the list's own client ID
                // directly.
                string script = "$(document).ready(function () { $('#" + list.ClientID + "').chosen(); });";
                this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "ChosenDropDown" + this.ClientID, script, true);
            }
        }
        #endregion

        #region Events
        public event EventHandler SelectedIndexChanged;
        #endregion

        #region Public Functions
        public void LoadDropDown(ICollection collection, string textField, string valueField, string initialSelection)
        {
            list.DataSource = collection;
            list.DataTextField = textField;
            list.DataValueField = valueField;
            list.DataBind();

            // Null, empty or "0" leaves the list at its bound default.
            if (!string.IsNullOrEmpty(initialSelection) && initialSelection != "0")
            {
                try
                {
                    // Any exception from this assignment, such as a value that matches no bound
                    // item, is swallowed, and the list keeps its default selection.
                    list.SelectedValue = initialSelection;
                }
                catch { }
            }
        }
        #endregion

        #region Properties
        public bool UseCustomCSS
        {
            get { return _useCustomCSS; }
            set { _useCustomCSS = value; }
        }
        private int _debouceThreadhold;

        public int DebouceThreadhold
        {
            get { return _debouceThreadhold; }
            set { _debouceThreadhold = value; }
        }

        private bool _mulitpleSelect;

        /// <summary>
        /// Read in OnInit and in the page's Init handler, so it must be set before OnInit runs.
        /// </summary>
        public bool MulitpleSelect
        {
            get
            {
                return _mulitpleSelect;
            }
            set { _mulitpleSelect = value; }
        }

        private string _placeHolderText;

        public string PlaceHolderText
        {
            get { return _placeHolderText; }
            set { _placeHolderText = value; }
        }
        #endregion

        public override string CssClass
        {
            get
            {
                return list.CssClass;
            }
            set
            {
                // Clears the wrapper's class so that only the inner list carries it.
                base.CssClass = "";
                list.CssClass = value;
            }
        }

        public string[] SelectedArray
        {
            // Splits the hidden field: "3,7" gives ["3","7"], while an empty field gives a
            // one-element array holding an empty string.
            get { return multiField.Value.Split(','); }
        }

        public string SelectedValue
        {
            get
            {
                if (MulitpleSelect)
                {
                    // Returns the raw comma-joined string, for example "3,7", not a single item's
                    // value.
                    return multiField.Value;
                }
                else
                {
                    return list.SelectedValue;
                }
            }
            set
            {
                // In multi-select mode a comma-joined value would match no single item, so it goes
                // only to the hidden field, which the client uses to restore the picker.
                if (MulitpleSelect)
                {
                    multiField.Value = value;
                }
                else
                {
                    list.SelectedValue = value;
                }
            }
        }

        public override bool Enabled
        {
            // Only the inner list is enabled or disabled; the wrapper's own Enabled state is left
            // unchanged.
            get { return list.Enabled; }
            set { list.Enabled = value; }
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ListItemCollection Items
        {
            get { return list.Items; }
        }

        public int SelectedIndex
        {
            get { return list.SelectedIndex; }
            set { list.SelectedIndex = value; }
        }

        public ListItem SelectedItem
        {
            get { return list.SelectedItem; }
        }

        public override Unit Width
        {
            get { return base.Width; }
            set
            {
                // Set on both the list and the wrapper, so the list and its container render at
                // the same width.
                list.Width = value;
                base.Width = value;
            }
        }

        public bool AutoPostBack
        {
            get { return list.AutoPostBack; }
            // Proxies to the list. OnInit forces this off in multi-select mode, but a value
            // assigned after OnInit replaces that.
            set { list.AutoPostBack = value; }
        }
    }
}
