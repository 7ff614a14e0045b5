/*
 * Builds the admin list of links for one of three states chosen by Type. The hosting page calls
 * Refresh, which checks the login, clears the single table cell added in CreateChildControls and
 * fills it with HTML from GetContent. GetContent asks GetLinks for the list matching Type and
 * turns each link into an edit row, or writes a single message row when the list is empty. Type
 * must be set before Refresh, since both GetLinks and the empty message read it at that moment.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dallenex.Site.Common;
using Dallenex.Site.Info.General;

namespace Dallenex.Site.Controls.Admin
{
    /// <summary>
    /// Summary description for Links.
    /// </summary>
    public class Links : WebControl
    {
        #region 定义变量

        private Td _Td = new Td();

        /// <summary>
        /// Selects which list GetLinks fetches and which empty message GetContent shows: Normal
        /// fetches GetLastLinks, Expire fetches GetExpireLinks and Error fetches GetErrorLinks.
        /// </summary>
        public enum Status
        {
            Normal = 0,
            Expire = 1,
            Error = 2
        }

        private Status _Type = Status.Normal;

        #endregion

        public Status Type
        {
            get
            {
                return _Type;
            }
            set
            {
                _Type = value;
            }
        }

        /// <summary>
        /// Only the outer one-cell table is built here; Refresh fills its content, so the control
        /// renders an empty cell until Refresh runs.
        /// </summary>
        protected override void CreateChildControls()
        {
            try
            {
                Controls.Add(new LiteralControl("<table width=\"100%\" cellpadding=\"0\" cellspacing=\"0\">\n"));

                Controls.Add(new LiteralControl("\t<tr>\n"));
                Controls.Add(_Td);
                Controls.Add(new LiteralControl("\t</tr>\n"));

                Controls.Add(new LiteralControl("</table>\n"));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 刷新页面
        /// </summary>
        public void Refresh()
        {
            try
            {
                Function.IsLogined(Page, Function.Type.User);

                // Cleared first so a second Refresh in the same request replaces the list instead
                // of appending another copy.
                _Td.Controls.Clear();

                string html = GetContent();
                _Td.Controls.Add(new LiteralControl(html));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取页面HTML
        /// </summary>
        /// <returns>页面HTML</returns>
        private string GetContent()
        {
            try
            {
                IList links = GetLinks();

                string html = "<table width=\"100%\" cellspacing=\"3\" cellpadding=\"0\">\n";
                for (int i = 0; i < links.Count; i++)
                {
                    Link info = (Link)links[i];

                    TimeSpan span = DateTime.Now - info.Create;

                    // Each title links to the edit page by its Unique number; the title is
                    // HTML-encoded, so any markup in it shows as text.
                    string title = string.Format("<a href=\"/Admin/Link.aspx?Unique={0}\" class='A-Main'>{1}</a>", info.Unique.ToString(), HttpUtility.HtmlEncode(info.Title));
                    // A link is marked new when it was created under 48 hours ago by the server's
                    // local clock; for example, 30 hours old shows the icon and 50 hours old does
                    // not.
                    if (span.TotalHours < 48)
                    {
                        title += "&nbsp;<img src=\"/Images/New.gif\" width=\"21\" height=\"9\" />";
                    }

                    html += "  <tr>\n";
                    html += "    <td valign=\"top\" width=\"8\"><img src=\"/Images/Arrow.gif\" width=\"4\" height=\"14\"></td>\n";
                    html += "    <td>" + title + "</td>\n";
                    html += "  </tr>\n";
                }
                // An empty list still yields a well-formed table, with one message row chosen by
                // Type.
                if (links.Count == 0)
                {
                    string title = string.Empty;
                    if (_Type == Status.Normal)
                    {
                        title = "(尚未有友情链接。)";
                    }
                    if (_Type == Status.Expire)
                    {
                        title = "(尚未有过期链接。)";
                    }
                    if (_Type == Status.Error)
                    {
                        title = "(尚未有错误链接。)";
                    }

                    html += "  <tr>\n";
                    html += "    <td class=\"Content\">" + title + "</td>\n";
                    html += "  </tr>\n";
                }
                html += "</table>\n";

                return html;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取链接
        /// </summary>
        /// <returns>链接</returns>
        private IList GetLinks()
        {
            try
            {
                BLL.General.Link logic = new BLL.General.Link();

                IList list = null;
                // The three checks are independent ifs. A Type value outside the enum matches none
                // of them and leaves list null, and GetContent then throws when it reads Count.
                if (_Type == Status.Normal)
                {
                    list = logic.GetLastLinks();
                }
                if (_Type == Status.Expire)
                {
                    list = logic.GetExpireLinks();
                }
                if (_Type == Status.Error)
                {
                    list = logic.GetErrorLinks();
                }

                return list;
            }
            catch
            {
                throw;
            }
        }
    }
}
