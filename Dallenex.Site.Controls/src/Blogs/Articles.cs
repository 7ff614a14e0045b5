/*
 * Renders one page of the public article list, grouped by day. Refresh reads Category, Number and
 * Date from the request and picks a filter. GetContent then asks BLL.Blogs.Article for that page,
 * the total count and a list of day strings. Pinned articles are written first, one table per day,
 * then unpinned ones in the same day order, each table followed by a spacer. The last spacer is
 * cut off before the HTML replaces _Td's children, and Count is valid only after Refresh.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dallenex.Site.Info.Blogs;


namespace Dallenex.Site.Controls.Blogs
{
    /// <summary>
    /// Summary description for Articles.
    /// </summary>
    public class Articles : WebControl
    {
        #region 定义变量

        private Td _Td = new Td();

        /// <summary>
        /// 分类
        /// </summary>
        private long _Category = -1;
        /// <summary>
        /// 当前页码
        /// </summary>
        private long _Number = 1;
        /// <summary>
        /// 文章发表的日期
        /// </summary>
        private DateTime _Date = DateTime.MinValue;

        /// <summary>
        /// Stays None unless Refresh finds a category or date in the request.
        /// </summary>
        private Filter _Type = Filter.None;
        /// <summary>
        /// 每页条数
        /// </summary>
        private long _Length = 10;
        /// <summary>
        /// 记录条数
        /// </summary>
        private long _Count = 0;

        #endregion

        public enum Filter
        {
            None = 0,
            Category = 1,
            Date = 2
        }

        public long Length
        {
            get
            {
                return _Length;
            }
            set
            {
                _Length = value;
            }
        }

        /// <summary>
        /// 记录条数
        /// </summary>
        public long Count
        {
            get
            {
                return _Count;
            }
        }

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
                _Category = Common.Function.GetNumber(Page, "Category", false);
                // Number -1 falls back to page 1.
                _Number = Common.Function.GetNumber(Page, "Number", false);
                if (_Number == -1)
                {
                    _Number = 1;
                }
                _Date = Common.Function.GetDate(Page, "Date", false);

                if (_Category != -1)
                {
                    _Type = Filter.Category;
                }
                // Date is tested after Category, so when both are present the date filter wins.
                if (_Date != DateTime.MinValue)
                {
                    _Type = Filter.Date;
                }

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
                BLL.Blogs.Article logic = new BLL.Blogs.Article();

                IList list = null;
                IList dates = null;

                // Exactly one overload runs, chosen by the filter; each also fills dates, the day
                // headings that the grouping below matches against.
                if (_Type == Filter.None)
                {
                    list = logic.GetArticles(_Length, _Number, out _Count, out dates);
                }
                if (_Type == Filter.Category)
                {
                    list = logic.GetArticles(_Category, _Length, _Number, out _Count, out dates);
                }
                if (_Type == Filter.Date)
                {
                    list = logic.GetArticles(_Date, _Length, _Number, out _Count, out dates);
                }

                string html = string.Empty;
                // Pinned groups come before unpinned groups, so a day holding both kinds of
                // article appears twice, once in each part.
                html += GetTops(list, dates);
                html += GetOthers(list, dates);

                if (html != string.Empty)
                {
                    // Every non-empty result ends with a separator, so removing
                    // GetSeparator().Length characters drops exactly the last one. An empty page
                    // returns an empty string.
                    html = html.Remove(html.Length - GetSeparator().Length);
                }

                return html;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取置顶页面HTML
        /// </summary>
        /// <param name="list">文章列表</param>
        /// <param name="dates">文章日期列表</param>
        /// <returns>页面HTML</returns>
        private string GetTops(IList list, IList dates)
        {
            try
            {
                string html = string.Empty;

                // For each day, a first pass checks whether any pinned article falls on it, so no
                // empty day table is written. A second pass writes those articles in list order.
                for (int i = 0; i < dates.Count; i++)
                {
                    bool exists = false;
                    for (int j = 0; j < list.Count; j++)
                    {
                        Article article = (Article)list[j];

                        // A day matches when its text equals Create formatted as yyyy-M-d, without
                        // zero padding, so the dates list must use that same text form.
                        string create = article.Create.ToString("yyyy-M-d");
                        if (dates[i].ToString() == create && article.Top)
                        {
                            exists = true;
                        }
                    }
                    if (exists)
                    {
                        html += "<table width=\"100%\" cellspacing=\"9\" cellpadding=\"0\" class=\"Info\">\n";

                        html += "  <tr>\n";
                        html += "    <td class=\"Date\"><b>" + dates[i].ToString() + "</b></td>\n";
                        html += "  </tr>\n";

                        for (int j = 0; j < list.Count; j++)
                        {
                            Article article = (Article)list[j];

                            string create = article.Create.ToString("yyyy-M-d");
                            if (dates[i].ToString() == create && article.Top)
                            {
                                html += GetContent(article);
                            }
                        }

                        html += "</table>\n";

                        // Each day table is followed by a spacer; GetContent trims only the final
                        // one.
                        html += GetSeparator();
                    }
                }

                return html;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取非置顶页面HTML
        /// </summary>
        /// <param name="list">文章列表</param>
        /// <param name="dates">文章日期列表</param>
        /// <returns>页面HTML</returns>
        private string GetOthers(IList list, IList dates)
        {
            try
            {
                string html = string.Empty;

                // Same two-pass grouping as GetTops, selecting articles whose Top is false.
                for (int i = 0; i < dates.Count; i++)
                {
                    bool exists = false;
                    for (int j = 0; j < list.Count; j++)
                    {
                        Article article = (Article)list[j];

                        string create = article.Create.ToString("yyyy-M-d");
                        if (dates[i].ToString() == create && !article.Top)
                        {
                            exists = true;
                        }
                    }
                    if (exists)
                    {
                        html += "<table width=\"100%\" cellspacing=\"9\" cellpadding=\"0\" class=\"Info\">\n";

                        html += "  <tr>\n";
                        html += "    <td class=\"Date\"><b>" + dates[i].ToString() + "</b></td>\n";
                        html += "  </tr>\n";

                        for (int j = 0; j < list.Count; j++)
                        {
                            Article article = (Article)list[j];

                            string create = article.Create.ToString("yyyy-M-d");
                            if (dates[i].ToString() == create && !article.Top)
                            {
                                html += GetContent(article);
                            }
                        }

                        html += "</table>\n";

                        html += GetSeparator();
                    }
                }

                return html;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取页面HTML
        /// </summary>
        /// <param name="info">文章信息</param>
        /// <returns>页面HTML</returns>
        private string GetContent(Article info)
        {
            try
            {
                string html = string.Empty;

                string stat = string.Empty;
                // The stat line shows the author link, then the publish time of day only, since
                // the day heading already shows the date. It adds the full modify stamp when it
                // differs from Create, the read count, and a comment link to the article's
                // Comments anchor.
                stat += string.Format(@"[作者：<a href=""/Users/View.aspx?Unique={0}"" class=""A-Main"">{1}</a>]&nbsp;", info.Author.Unique.ToString(), HttpUtility.HtmlEncode(info.Author.Username));
                stat += string.Format("[发表：{0}]&nbsp;", info.Create.ToString("HH:mm:ss"));
                if (info.Create != info.Modify)
                {
                    stat += string.Format("[修改：{0}]&nbsp;", info.Modify.ToString("yyyy-MM-dd HH:mm:ss"));
                }
                stat += string.Format("[阅读：{0}]&nbsp;", info.Reads.ToString());
                stat += string.Format(@"[<a href=""/Blogs/Read.aspx?Unique={0}#Comments"" class=""A-Main"">评论：{1}</a>]", info.Unique.ToString(), info.Comments.ToString());
                TimeSpan span = DateTime.Now - info.Create;

                string title = string.Format(@"<a href=""/Blogs/Read.aspx?Unique={0}"" class=""A-Main""><b>{1}</b></a>", info.Unique.ToString(), HttpUtility.HtmlEncode(info.Title));
                // Same 48-hour rule for the New image as the other lists: an article created 30
                // hours ago gets it.
                if (span.TotalHours < 48)
                {
                    title += @"&nbsp;<img src=""/Images/New.gif"" width=""21"" height=""9"" />";
                }

                string image = @"<img src=""/Images/Item.gif"" width=""4"" height=""14"">";
                // Pinned articles get the 9-pixel Top image and others the 4-pixel Item image,
                // both in a 9-pixel cell.
                if (info.Top)
                {
                    image = @"<img src=""/Images/Top.gif"" width=""9"" height=""14"">";
                }

                string brief = info.Brief;
                // A Hide status replaces the brief text with the hidden notice.
                if (info.Status.Unique == (int)Dallenex.Site.Info.Status.Article.Hide)
                {
                    brief = "(该文章已被隐藏。)";
                }

                html += "  <tr>\n";
                html += "    <td height=\"3\"></td>\n";
                html += "  </tr>\n";

                html += "  <tr>\n";
                html += "    <td>\n";

                html += "      <table width=\"100%\" cellpadding=\"0\" cellspacing=\"0\">\n";
                html += "        <tr>\n";
                html += "          <td valign=\"top\" width=\"9\">" + image + "</td>\n";
                html += "          <td width=\"6\"></td>\n";
                html += "          <td class=\"Title\">" + title + "</td>\n";
                html += "        </tr>\n";
                html += "      </table>\n";

                html += "    </td>\n";
                html += "  </tr>\n";

                // The test reads the stored Brief rather than brief, so a hidden article with an
                // empty brief shows no brief row at all.
                if (info.Brief != string.Empty)
                {
                    html += "  <tr>\n";
                    html += "    <td class=\"Content\">" + brief + "</td>\n";
                    html += "  </tr>\n";
                }

                html += "  <tr>\n";
                html += "    <td class=\"Stat\">" + stat + "</td>\n";
                html += "  </tr>\n";

                return html;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取分割页面HTML
        /// </summary>
        /// <returns>页面HTML</returns>
        private string GetSeparator()
        {
            // Returns a fixed 3-pixel spacer table. GetContent subtracts its length, so it must
            // produce the same text on every call.
            try
            {
                string html = string.Empty;

                html += "<table width=\"100%\" height=\"3\" cellpadding=\"0\" cellspacing=\"0\">\n";
                html += "  <tr>\n";
                html += "    <td></td>\n";
                html += "  </tr>\n";
                html += "</table>\n";

                return html;
            }
            catch
            {
                throw;
            }
        }
    }
}
