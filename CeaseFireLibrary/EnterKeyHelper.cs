/*
 * Wires Enter-key handling in the browser. Each public method passes the source control's
 * attributes, the target and either "focus" or "click" to OnEnter. OnEnter writes an onkeydown
 * script that acts on the target when key code 13 comes in. The script then returns false, which
 * stops the browser's default Enter action, such as submitting the form.
 */
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace CeaseFireLibrary
{
    // Enter in the first control moves the focus to the second, or clicks it where it is a button.
    public static class EnterKeyHelper
    {
        public static void AddAttributesTxtBoxToTxtBox(TextBox from, TextBox to) { OnEnter(from.Attributes, to, "focus"); }
        public static void AddAttributesTxtBoxToButton(TextBox from, Button to) { OnEnter(from.Attributes, to, "click"); }
        public static void AddAttributesTxtBoxToHtmlBtn(TextBox from, HtmlButton to) { OnEnter(from.Attributes, to, "click"); }
        public static void AddAttributesTxtBoxToChkBox(TextBox from, CheckBox to) { OnEnter(from.Attributes, to, "focus"); }
        /// <summary>
        /// A CheckBox renders its input inside a span, so InputAttributes puts the handler on the
        /// input itself.
        /// </summary>
        public static void AddAttributesChkBoxToHtmlButton(CheckBox from, HtmlButton to) { OnEnter(from.InputAttributes, to, "click"); }
        public static void AddAttributesddlistToTxtBox(DropDownList from, TextBox to) { OnEnter(from.Attributes, to, "focus"); }
        public static void AddAttributesddlToButton(DropDownList from, Button to) { OnEnter(from.Attributes, to, "click"); }

        private static void OnEnter(AttributeCollection attributes, Control to, string action)
        {
            // Assigning replaces any earlier onkeydown, so the last call made for a source control
            // is the one that takes effect. The target is found by its rendered ClientID.
            attributes["onkeydown"] = "if(event.keyCode==13){document.getElementById('" + to.ClientID + "')." + action + "();return false;}";
        }
    }
}
