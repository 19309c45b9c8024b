/*
 * A Label that Show fills with the text, a CSS class named after the message type, red for errors
 * or green for success, and makes visible.
 */
using System.Drawing;
using System.Web.UI.WebControls;

namespace CeaseFireLibrary
{
    public class Message : Label
    {
        public enum MessageType { Success, Error }

        public void Show(MessageType type, string text)
        {
            Text = text;
            CssClass = type.ToString();
            ForeColor = type == MessageType.Error ? Color.Red : Color.Green;
            Visible = true;
        }
    }
}
