// Stand-in for the AjaxControlToolkit's ModalPopupExtender, which NuGet does not serve here.
// The popup panel shows from Show() until Hide(), across postbacks; it is hidden with display:none otherwise.
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public class ModalPopupExtender : Control
    {
        public string TargetControlID { get; set; }
        public string PopupControlID { get; set; }

        public void Show() { ViewState["Shown"] = true; }
        public void Hide() { ViewState["Shown"] = false; }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ((WebControl)NamingContainer.FindControl(PopupControlID)).Style["display"] = ViewState["Shown"] as bool? == true ? "block" : "none";
        }
    }
}
