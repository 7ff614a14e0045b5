/*
 * Renders a two-row site summary showing the first-run date and the visit count, both taken from
 * the parameter record that GetParameter fetches through the business layer. Render calls
 * GetContent, which builds the whole table as one string. Exceptions pass up unchanged through the
 * rethrowing catch blocks.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dallenex.Site.Controls
{
    /// <summary>
    /// Parameter 的摘要说明。
    /// </summary>
    public class Parameter : WebControl
    {
        protected override void Render(HtmlTextWriter writer)
        {
            try
            {
                string _Content = GetContent();

                writer.Write(_Content);
            }
            catch
            {
                throw;
            }
        }

        private string GetContent()
        {
            try
            {
                Dallenex.Site.Info.Parameter _Parameter = GetParameter();

                string _Content = string.Empty;

                _Content += "<table width=\"100%\" cellspacing=\"3\" cellpadding=\"0\">\n";
                _Content += "  <tr>\n";
                // Only the first row's arrow cell sets a width of 8. Table layout applies that
                // column width to the second row's arrow cell too.
                _Content += "    <td valign=\"top\" width=\"8\"><img src=\"/Images/Arrow.gif\" width=\"4\" height=\"14\"></td>\n";
                // Start is shown as year-month-day only, so its time part is dropped. Visit is
                // written in its default string form.
                _Content += "    <td class=\"Content\">首次运行：" + _Parameter.Start.ToString("yyyy-MM-dd") + "</td>\n";
                _Content += "  </tr>\n";
                _Content += "  <tr>\n";
                _Content += "    <td valign=\"top\"><img src=\"/Images/Arrow.gif\" width=\"4\" height=\"14\"></td>\n";
                _Content += "    <td class=\"Content\">访问次数：" + _Parameter.Visit.ToString() + "</td>\n";
                _Content += "  </tr>\n";
                _Content += "</table>\n";

                return _Content;
            }
            catch
            {
                throw;
            }
        }

        private Dallenex.Site.Info.Parameter GetParameter()
        {
            try
            {
                Dallenex.Site.BLL.Parameter bll = new Dallenex.Site.BLL.Parameter();

                // A new business object is created on every call, so each render asks the business
                // layer for the values again.
                return bll.GetParameter();
            }
            catch
            {
                throw;
            }
        }
    }
}
