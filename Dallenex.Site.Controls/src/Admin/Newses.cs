/*
 * Builds the admin list of news items, either latest or expired as chosen by Type. The hosting
 * page sets Type and calls Refresh, which checks the admin login, empties the cell placed by
 * CreateChildControls and fills it with the HTML table from GetContent. GetContent takes the list
 * from GetNewses and writes one edit link per item with its title and creation time, or a message
 * row when the list is empty.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Common = Dallenex.Site.Common;

namespace Dallenex.Site.Controls.Admin
{
    using Info = Dallenex.Site.Info.General;
    using BLL = Dallenex.Site.BLL.General;
    /// <summary>
    ///		Newses 的摘要说明。
    /// </summary>
    public class Newses : WebControl
    {
        /// <summary>
        /// Normal selects GetLastNewses and Expire selects GetExpireNewses; the value also picks
        /// the empty message.
        /// </summary>
        public enum Status
        {
            Normal = 0,
            Expire = 1
        }

        private Td _Td = new Td();
        private Status _Type = Status.Normal;
        
        public Status Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        public Newses()
		{
		}

        // 要创建数据绑定页，请重写 CreateChildControls()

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

        public void Refresh()
        {
            try
            {
                Common.Function.IsLogined(Page, Common.Function.Type.Admin);

                // Cleared first so repeated Refresh calls replace the list rather than add another
                // copy.
                _Td.Controls.Clear();

                string content = GetContent();
                _Td.Controls.Add(new LiteralControl(content));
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
                IList newses = GetNewses();

                string content = "<table width=\"100%\" cellspacing=\"3\" cellpadding=\"0\">\n";

                for (int i = 0; i < newses.Count; i++)
                {
                    Info.News news = (Info.News)newses[i];

                    // The time label depends on the calendar day. The creation date and today's
                    // date are formatted the same way and compared as strings, so an item created
                    // today shows its time as HH:mm:ss and an item from an earlier day shows
                    // yyyy-MM-dd.
                    string create = news.Create.ToString("yyyy-MM-dd");
                    if (DateTime.Now.ToString("yyyy-MM-dd") == news.Create.ToString("yyyy-MM-dd"))
                        create = news.Create.ToString("HH:mm:ss");

                    // The new icon uses elapsed hours, not calendar days, so an item created
                    // yesterday evening and 20 hours old shows its date and also the icon.
                    TimeSpan Span = DateTime.Now - news.Create;
                    // The title and the time label share one link to the edit page, separated by a
                    // non-breaking space; only the title is HTML-encoded.
                    string title = string.Format("<a href=\"/Admin/News.aspx?Unique={0}\" class='A-Main'>{1}&nbsp;{2}</a>",
                        news.Unique.ToString(), HttpUtility.HtmlEncode(news.Title), create);
                    if (Span.TotalHours < 48)
                        title += "&nbsp;<img src=\"/Images/New.gif\" width=\"21\" height=\"9\" />";

                    content += "  <tr>\n";
                    content += "    <td valign=\"top\" width=\"8\"><img src=\"/Images/Arrow.gif\" width=\"4\" height=\"14\"></td>\n";
                    content += "    <td>" + title + "</td>\n";
                    content += "  </tr>\n";
                }

                if (newses.Count == 0)
                {
                    string message = string.Empty;
                    if (_Type == Status.Normal)
                        message = "(尚未有最新新闻。)";
                    if (_Type == Status.Expire)
                        message = "(尚未有过期新闻。)";

                    content += "  <tr>\n";
                    content += "    <td class=\"Content\">" + message + "</td>\n";
                    content += "  </tr>\n";
                }

                content += "</table>\n";

                return content;
            }
            catch
            {
                throw;
            }
        }

        private IList GetNewses()
        {
            try
            {
                // Here BLL is the alias for the General business namespace, so this is its News
                // class.
                BLL.News news = new BLL.News();
                IList newses = null;

                // A Type outside the two values matches neither check and returns null, which
                // makes GetContent throw when it reads Count.
                if (_Type == Status.Normal)
                    newses = news.GetLastNewses();

                if (_Type == Status.Expire)
                    newses = news.GetExpireNewses();

                return newses;
            }
            catch
            {
                throw;
            }
        }
    }
}
