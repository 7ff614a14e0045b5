/*
 * Drop-down list styled to full width in a 12px font. It renders inside a one-cell table with a
 * grey border and a white-bordered span, so the list appears within that frame.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dallenex.Site.Controls
{
    public class Select : DropDownList
    {
        #region 构造函数

        /// <summary>
        /// 初始化 Select 类的新实例
        /// </summary>
        public Select()
        {
            try
            {
                this.Style.Add("width", "100%");
                this.Style.Add("font", "12px 宋体");
                
                // Pulls the list 2px outward on every side inside its wrapping span.
                this.Style.Add("margin", "-2px");
            }
            catch { throw; }
        }
        #endregion
        #region 重写的方法

        /// <summary>
        /// 呈现指定的输出
        /// </summary>
        /// <param name="writer">输出</param>
        protected override void Render(HtmlTextWriter writer)
        {
            try
            {
                writer.Write("<table width=\"100%\" cellpadding=\"0px\" cellspacing=\"0px\" style=\"border: 1px solid #7F9DB9;\">\n");
                writer.Write("  <tr>\n");
                writer.Write("    <td height=\"18px\">");
                writer.Write("<span style=\"border: 1px solid white; overflow: hidden; margin-left: 4px;\">");
                // The base class writes the select element itself between the wrapper's opening
                // and closing markup.
                base.Render(writer);
                writer.Write("</span>");
                writer.Write("</td>\n");
                writer.Write("  </tr>\n");
                writer.Write("</table>\n");
            }
            catch { throw; }
        }
        #endregion
    }
}
