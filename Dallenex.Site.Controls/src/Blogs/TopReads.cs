/*
 * Renders a table of the most-read blog articles from the article layer, each row linking to the
 * article by its Unique value and showing its title and read count. Render asks GetContent for the
 * whole markup, and GetContent calls GetReads. An empty list yields a single placeholder row
 * instead.
 */
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dallenex.Site.Controls.Blogs
{
    /// <summary>
    /// TopReads 的摘要说明。
    /// </summary>
    public class TopReads : WebControl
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
                IList _Reads = GetReads();

                string _Content = "<table width=\"100%\" cellspacing=\"3\" cellpadding=\"0\">\n";
                // Each item is cast explicitly to the article info type, so any other item type
                // throws InvalidCastException here.
                for (int i = 0; i < _Reads.Count; i++)
                {
                    Dallenex.Site.Info.Blogs.Article _Article = (Dallenex.Site.Info.Blogs.Article)_Reads[i];

                    _Content += "  <tr>\n";
                    _Content += "    <td valign=\"top\" width=\"8\"><img src=\"/Images/Arrow.gif\" width=\"4\" height=\"14\"></td>\n";
                    // Only the title is HTML-encoded. For example, a title A&B with 12 reads is
                    // written as A&amp;B(12). Unique goes into the link in its plain string form.
                    _Content += "    <td><a href=\"/Blogs/Read.aspx?Unique=" + _Article.Unique + "\" class=\"A-Main\">" + HttpUtility.HtmlEncode(_Article.Title) + "(" + _Article.Reads.ToString() + ")</a></td>\n";
                    _Content += "  </tr>\n";
                }

                // This check follows the loop, so the placeholder row appears only when no article
                // row was written.
                if (_Reads.Count == 0)
                {
                    _Content += "  <tr>\n";
                    _Content += "    <td class=\"Content\">(尚未有阅读。)</td>\n";
                    _Content += "  </tr>\n";
                }

                _Content += "</table>\n";

                return _Content;
            }
            catch
            {
                throw;
            }
        }

        private IList GetReads()
        {
            try
            {
                Dallenex.Site.BLL.Blogs.Article bll = new Dallenex.Site.BLL.Blogs.Article();

                return bll.GetTopReads();
            }
            catch
            {
                throw;
            }
        }
    }
}
