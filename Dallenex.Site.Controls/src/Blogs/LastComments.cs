/*
 * Writes the latest blog comments as HTML when the control renders. GetContent fetches them
 * through BLL.Comment and emits, for each one, a linked title, a short body or a notice, and an
 * author line. An empty list yields one placeholder message.
 */
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Common = Dallenex.Site.Common;

namespace Dallenex.Site.Controls.Blogs
{
    using Info = Dallenex.Site.Info.Blogs;
    using BLL = Dallenex.Site.BLL.Blogs;
    /// <summary>
    ///		LastComments 的摘要说明。
    /// </summary>
    public class LastComments : WebControl
    {
        public LastComments()
        {
        }

		// 这个方法将编写 HTML 到传来的 HtmlTextWriter

        protected override void Render(HtmlTextWriter writer)
        {
            try
            {
                string content = GetContent();
                writer.Write(content);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The HTML is built by string concatenation, with two tables per comment: one for the
        /// arrow and title, one for the body and author.
        /// </summary>
        private string GetContent()
        {
            try
            {
                IList comments = GetComments();

                string content = string.Empty;

                for (int i = 0; i < comments.Count; i++)
                {
                    content += "<table width=\"100%\" cellspacing=\"3\" cellpadding=\"0\">\n";

                    Info.Comment comment = (Info.Comment)comments[i];

                    string detail = comment.Content;
                    // Bodies longer than 50 characters are replaced by a fixed notice pointing to
                    // the title link. A 51-character body shows the notice, while a 50-character
                    // one shows its encoded text.
                    if (detail.Length > 50)
                        detail = "　　评论正文太长，请点击标题查看完整的评论。";
                    else
                        detail = HttpUtility.HtmlEncode(detail);

                    string author = string.Empty;
                    // An author number of -1 marks a comment with no user account: the encoded
                    // visitor name is shown as plain text. Otherwise the encoded username links to
                    // the user's view page by number.
                    if (comment.Author.Unique != -1)
                        author = string.Format("[作者：<a href=\"/Users/View.aspx?Unique={0}\" class=\"A-Main\">{1}</a>]",
                            comment.Author.Unique.ToString(), HttpUtility.HtmlEncode(comment.Author.Username));
                    if (comment.Author.Unique == -1)
                        author = string.Format("[作者：{0}]", HttpUtility.HtmlEncode(comment.Visitor));

                    content += "  <tr>\n";
                    content += "    <td valign=\"top\" width=\"8\"><img src=\"/Images/Arrow.gif\" width=\"4\" height=\"14\"></td>\n";
                    // The title links to the article's read page with the #Comments fragment, and
                    // the title text is HTML-encoded.
                    content += "    <td class=\"Title\"><a href=\"/Blogs/Read.aspx?Unique=" + comment.Article.Unique.ToString() + "#Comments\" class=\"A-Main\">" + HttpUtility.HtmlEncode(comment.Title) + "</a></td>\n";
                    content += "  </tr>\n";
                    content += "</table>\n";
                    content += "<table width=\"100%\" cellspacing=\"3\" cellpadding=\"0\">\n";
                    content += "  <tr>\n";
                    content += "    <td class=\"Content\">" + detail + "</td>\n";
                    content += "  </tr>\n";
                    content += "  <tr>\n";
                    content += "    <td class=\"Stat\">" + author + "</td>\n";
                    content += "  </tr>\n";
                    content += "</table>\n";
                }

                // With no comments the loop adds nothing, so this placeholder table is the entire
                // output.
                if (comments.Count == 0)
                {
                    content += "<table width=\"100%\" cellspacing=\"3\" cellpadding=\"0\">\n";
                    content += "  <tr>\n";
                    content += "    <td class=\"Content\">(尚未有评论。)</td>\n";
                    content += "  </tr>\n";
                    content += "</table>\n";
                }

                return content;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// BLL.Comment.GetLastComments decides which comments count as the latest and how many are
        /// returned.
        /// </summary>
        private IList GetComments()
        {
            try
            {
                BLL.Comment comment = new BLL.Comment();
                return comment.GetLastComments();
            }
            catch
            {
                throw;
            }
        }
    }
}
