/*
 * Code-behind for a page whose dropdown change registers a browser alert naming the selected item.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace WebApplication1
{
    public partial class ChosenForm : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
          
        }

        protected void ddlChosen_SelectedIndexChanged(object sender, EventArgs e)
        {
            // JavaScriptStringEncode escapes quotes in the item text so it cannot end the
            // single-quoted literal; true makes ASP.NET add the script tags.
            this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "SelectedItemAlert", "alert('You just clicked on " + HttpUtility.JavaScriptStringEncode(ddlChosen.SelectedItem.Text) + "');", true);
        }

        protected void ddNext_SelectedIndexChanged(object sender, EventArgs e)
        {

        }
    }
}
