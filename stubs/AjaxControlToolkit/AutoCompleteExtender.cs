// Stand-in for the AjaxControlToolkit's AutoCompleteExtender, which NuGet does not serve here.
// It offers the target text box, as an HTML datalist, the strings that the page's static ServiceMethod returns.
using System;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public class AutoCompleteExtender : Control
    {
        private const int CompletionSetCount = 10;

        public string TargetControlID { get; set; }
        public string ServiceMethod { get; set; }
        public string ContextKey
        {
            get { return ViewState["ContextKey"] as string; }
            set { ViewState["ContextKey"] = value; }
        }
        public bool UseContextKey
        {
            get { return ViewState["UseContextKey"] as bool? ?? false; }
            set { ViewState["UseContextKey"] = value; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            ((WebControl)NamingContainer.FindControl(TargetControlID)).Attributes["list"] = ClientID;
        }

        // Called as the toolkit calls it: (prefixText, count), with contextKey last when UseContextKey is set.
        protected override void Render(HtmlTextWriter writer)
        {
            object[] args = UseContextKey ? new object[] { "", CompletionSetCount, ContextKey } : new object[] { "", CompletionSetCount };
            MethodInfo method = Page.GetType().GetMethod(ServiceMethod, BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            writer.Write("<datalist id=\"" + ClientID + "\">");
            if (method != null && method.GetParameters().Length == args.Length)
            {
                foreach (string item in (string[])method.Invoke(null, args))
                {
                    writer.Write("<option value=\"" + HttpUtility.HtmlAttributeEncode(item) + "\"></option>");
                }
            }
            writer.Write("</datalist>");
        }
    }
}
