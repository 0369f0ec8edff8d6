using System.Web.UI.WebControls;

namespace TorleTro.UI.WebControls
{
    /// <summary>
    /// A TemplateField that a grid may render in a callback once AllowCallBack is set.
    /// </summary>
    public class UITemplateField : TemplateField
    {
        public bool AllowCallBack { get; set; }

        public override void ValidateSupportsCallback()
        {
            if (!AllowCallBack)
                base.ValidateSupportsCallback();
        }
    }
}
