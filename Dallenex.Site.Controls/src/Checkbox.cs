/*
 * Wraps the standard HTML checkbox input in nested tables that draw a 1px bordered 13px frame
 * around it. Negative margins set in the constructor pull the native box into that frame. Render
 * writes the surrounding markup itself and lets the base class emit the input element in the
 * middle, adding a label cell when Text is non-empty.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dallenex.Site.Controls
{
    /// <summary>
    /// Checkbox 的摘要说明。
    /// </summary>
    public class Checkbox : System.Web.UI.HtmlControls.HtmlInputCheckBox
    {
        private string _Text = string.Empty;

        public Checkbox()
        {
            try
            {
                // Negative margins on all four sides shrink the space around the native box so
                // that it fits inside the 13px cell drawn in Render.
                Style.Add("margin-right", "-5px");
                Style.Add("margin-top", "-6px");
                Style.Add("margin-left", "-6px");
                Style.Add("margin-bottom", "-5px");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// This is the label shown to the right of the box. An empty value leaves the label cell
        /// out entirely.
        /// </summary>
        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            try
            {
                writer.Write("<table cellpadding=\"0px\" cellspacing=\"0px\">\n");
                writer.Write("  <tr>\n");
                writer.Write("    <td height=\"18px\">\n");
                writer.Write("      <table cellpadding=\"0px\" cellspacing=\"0px\" style=\"border: 1px solid #7F9DB9;\">\n");
                writer.Write("        <tr>\n");
                writer.Write("          <td height=\"13px\" width=\"13px\">");
                writer.Write("<span style=\"border: 1px solid white; overflow: hidden; margin-left: 1px; margin-top: 1px;\">");
                // The base class writes the input element itself, placing it inside the
                // white-bordered span of the framed inner cell.
                base.Render(writer);
                writer.Write("</span>");
                writer.Write("</td>\n");
                writer.Write("        </tr>\n");
                writer.Write("      </table>\n");
                writer.Write("    </td>\n");
                // A null Text is not equal to string.Empty, so setting null still writes the label
                // cell, with nothing inside it, because concatenating null adds no text.
                if (_Text != string.Empty)
                {
                    writer.Write("    <td>\n");
                    writer.Write("      <table cellpadding=\"2px\" cellspacing=\"2px\">\n");
                    writer.Write("        <tr>\n");
                    writer.Write("          <td>" + _Text + "</td>\n");
                    writer.Write("        </tr>\n");
                    writer.Write("      </table>\n");
                    writer.Write("    </td>\n");
                }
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
