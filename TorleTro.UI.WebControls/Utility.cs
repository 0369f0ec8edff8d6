using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace TorleTro.UI
{
    public static class Utility
    {
        /// <summary>
        /// Links the stylesheet embedded under resourceName, in the control's own assembly, from
        /// the page's head, which must be a server control (runat="server").
        /// </summary>
        public static void AddStylesheetResource(Control control, string resourceName)
        {
            HtmlLink link = new HtmlLink();
            link.Href = control.Page.ClientScript.GetWebResourceUrl(control.GetType(), resourceName);
            link.Attributes.Add("rel", "stylesheet");
            link.Attributes.Add("type", "text/css");
            control.Page.Header.Controls.Add(link);
        }
    }
}
