/*
 * A TextBox that carries a fixed inline size and font, and renders inside a bordered one-cell
 * table so that the border, not the input, draws the box.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dallenex.Site.Controls
{
    public class Textbox : TextBox
    {
        public Textbox()
        {
            try
            {
                // Set in the constructor, so every instance starts with these styles before any
                // page code changes them.
                Style.Add("width", "100%");
                Style.Add("height", "14px");
                Style.Add("font", "12px 宋体");
                Style.Add("margin", "-3px");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The wrapper markup is written around base.Render; the span's hidden overflow clips the
        /// input to the 18px cell.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            try
            {
                writer.Write("<table width=\"100%\" cellpadding=\"0px\" cellspacing=\"0px\" style=\"border: 1px solid #7F9DB9;\">\n");
                writer.Write("  <tr>\n");
                writer.Write("    <td height=\"18px\">");
                writer.Write("<span style=\"overflow: hidden; margin-top: 2px;\">");
                base.Render(writer);
                writer.Write("</span>");
                writer.Write("</td>\n");
                writer.Write("  </tr>\n");
                writer.Write("</table>\n");
            }
            catch
            {
                throw;
            }
        }
    }
}
