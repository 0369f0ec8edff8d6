using System.Web.Script.Serialization;

namespace TorleTro.UI.WebControls
{
    /// <summary>
    /// One request of the grid's client script, sent as the callback argument in JSON, e.g.
    /// {"ActionName":"HPClientGridPage","PageIndex":2,"FilterText":"","Sort":"Name,Descending","PageSize":15}.
    /// A member the script leaves out keeps its default.
    /// </summary>
    public class ClientGridActions
    {
        public string ActionName { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public string FilterText { get; set; }
        public string Sort { get; set; }
        public string CustomAction { get; set; }
        public string CustomArgs { get; set; }

        public static ClientGridActions Deserialize(string json)
        {
            return new JavaScriptSerializer().Deserialize<ClientGridActions>(json);
        }
    }
}
