/*
 * Writes the latest news items straight into the output as an HTML table. Render calls GetContent,
 * which loads the list through the news business object and builds one row per item. Each row
 * links through a client-side Read call. It shows the title with today's time or an earlier date,
 * plus a new marker for recent items. An empty list yields one placeholder row.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dallenex.Site.BLL.General;

namespace Dallenex.Site.Controls.General
{
    public class LastNewses : WebControl
    {
        /// <summary>
        /// 呈现指定的输出
        /// </summary>
        /// <param name="writer">输出</param>
        protected override void Render(HtmlTextWriter writer)
        {
            try
            {
                string content = GetContent();
                writer.Write(content);
            }
            catch { throw; }
        }

        /// <summary>
        /// 获取最新新闻内容
        /// </summary>
        private string GetContent()
        {
            try
            {
                IList results = GetNewses();

                string content = "<table width=\"100%\" cellspacing=\"3\" cellpadding=\"0\">\n";
                for (int i = 0; i < results.Count; i++)
                {
                    // Every item must be an Info.General.News, or the cast throws an
                    // InvalidCastException.
                    Info.General.News model = (Info.General.News)results[i];

                    string date = model.Create.ToString("yyyy-MM-dd");
                    // An item from the same calendar day shows only its time, such as 09:15:00;
                    // older items show yyyy-MM-dd.
                    if (DateTime.Now.ToString("yyyy-MM-dd") == model.Create.ToString("yyyy-MM-dd")) date = model.Create.ToString("HH:mm:ss");
                    TimeSpan span = DateTime.Now - model.Create;
                    // The title is HTML-encoded; the item number goes into the Read URL's query
                    // string.
                    string anchor = String.Format("<a href=\"#\" onclick=\"Read('/General/Read.aspx?Type=News&Unique={0}');\" class='A-Main'>{1}&nbsp;{2}</a>",
                        model.Unique.ToString(), HttpUtility.HtmlEncode(model.Title), date);
                    // An item 47.5 hours old gets the new icon; one exactly 48 hours old does not.
                    if (span.TotalHours < 48) anchor += "&nbsp;<img src=\"/Images/New.gif\" width=\"21\" height=\"9\" />";
                    
                    content += "  <tr>\n";
                    content += "    <td valign=\"top\" width=\"8\"><img src=\"/Images/Arrow.gif\" width=\"4\" height=\"14\"></td>\n";
                    content += "    <td>" + anchor + "</td>\n";
                    content += "  </tr>\n";
                }
                if (results.Count == 0)
                {
                    content += "  <tr>\n";
                    content += "    <td class=\"Content\">(尚未有最新新闻。)</td>\n";
                    content += "  </tr>\n";
                }
                content += "</table>\n";
                
                return content;
            }
            catch { throw; }
        }
        
        /// <summary>
        /// 获取最新新闻列表
        /// </summary>
        private IList GetNewses()
        {
            try
            {
                News news = new News();
                
                return news.GetLastNewses();
            }
            catch { throw; }
        }
    }
}
