/*
 * Blog statistics bar that shows read and comment counts, plus an article count and a label, for
 * whatever the request is filtered by. On each load Refresh reads the Category, Date and Unique
 * request values and picks a display type from them. GetContent then asks GetStat for the matching
 * figures and writes one line of bracketed text into _Td. The figures come from the blog article
 * business layer, either site-wide, per category, per date, or for a single article.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using Dallenex.Site.Common;

namespace Dallenex.Site.Controls.Blogs
{
    /// <summary>
    /// 统计器
    /// </summary>
    public class Stater : WebControl
    {
        /// <summary>
        /// 统计器显示类型
        /// </summary>
        public enum Display
        {
            /// <summary>
            /// 无
            /// </summary>
            None,
            /// <summary>
            /// 分类
            /// </summary>
            Category,
            /// <summary>
            /// 日期
            /// </summary>
            Date,
            /// <summary>
            /// 文章
            /// </summary>
            Article,
        }
        
        private Td _Td = new Td();
        /// <summary>
        /// Stays None when none of the three request values is present, which selects the site-wide
        /// totals.
        /// </summary>
        private Display _Type = Display.None;
        private long _Category = -1;
        private DateTime _Date = DateTime.MinValue;
        private long _Article = -1;

        /// <summary>
        /// 添加控件到控件集合中
        /// </summary>
        protected override void CreateChildControls()
        {
            try
            {
                Controls.Add(new LiteralControl("<table width=\"100%\" cellpadding=\"0\" cellspacing=\"0\">\n"));
                Controls.Add(new LiteralControl("\t<tr>\n"));
                _Td.Attributes.Add("class", "Stat");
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
        /// 引发 Load 事件
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            try
            {
                base.OnLoad(e);

                Refresh();
            }
            catch
            {
                throw;
            }
        }
        
        /// <summary>
        /// 刷新
        /// </summary>
        private void Refresh()
        {
            try
            {
                // 获取相关参数
                _Category = Function.GetNumber(Page, "Category", false);
                _Date = Function.GetDate(Page, "Date", false);
                _Article = Function.GetNumber(Page, "Unique", false);

                // 设置统计器显示类型
                if (_Category != -1) _Type = Display.Category;
                // The later checks win, so Article takes priority over Date, and Date over
                // Category. A request with both Category=3 and a date shows the date statistics.
                if (_Date != DateTime.MinValue) _Type = Display.Date;
                if (_Article != -1) _Type = Display.Article;

                // 添加内容
                _Td.Controls.Clear();
                // The statistics text is added as one literal, so it is written out as is.
                string content = GetContent();
                _Td.Controls.Add(new LiteralControl(content));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取内容
        /// </summary>
        /// <returns></returns>
        private string GetContent()
        {
            try
            {
                // 获取统计信息
                long articles = -1, reads = -1, comments = -1;
                // GetStat fills the three values, and any it does not set stay -1.
                GetStat(out articles, out reads, out comments);
                
                // 整理统计信息
                string content = String.Empty;
                // The category label costs an extra lookup through GetName. The article count is
                // left out for a single article, whose GetStat path never sets it.
                if (_Type == Display.Category) content += String.Format("【分类：{0}】", GetName());
                if (_Type == Display.Date) content += String.Format("【时间：{0}】", _Date.ToString("yyyy-MM-dd"));
                if (_Type != Display.Article) content += String.Format("【文章：{0}】", articles.ToString());
                content += String.Format("【阅读：{0}】", reads.ToString());
                content += String.Format("【评论：{0}】", comments.ToString());

                return content;
            }
            catch
            {
                throw;
            }
        }
        
        /// <summary>
        /// 获取统计信息
        /// </summary>
        /// <param name="articles"></param>
        /// <param name="reads"></param>
        /// <param name="comments"></param>
        private void GetStat(out long articles, out long reads, out long comments)
        {
            try
            {
                Dallenex.Site.BLL.Blogs.Article bll = new Dallenex.Site.BLL.Blogs.Article();
                // Assigning -1 first meets C#'s rule that out parameters be set on every path,
                // since the Article branch does not set articles.
                articles = -1;
                reads = -1;
                comments = -1;

                // Exactly one of these branches matches the current type, and each uses its own
                // business-layer call.
                if (_Type == Display.None) bll.GetStat(out articles, out reads, out comments);
                if (_Type == Display.Category) bll.GetStat(_Category, out articles, out reads, out comments);
                if (_Type == Display.Date) bll.GetStat(_Date, out articles, out reads, out comments);
                if (_Type == Display.Article)
                {
                    // A single article has no article count, only its own reads and comments.
                    reads = bll.GetReads(_Article);
                    comments = bll.GetComments(_Article);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取分类名称
        /// </summary>
        /// <returns></returns>
        private string GetName()
        {
            try
            {
                Dallenex.Site.BLL.Blogs.Category bll = new Dallenex.Site.BLL.Blogs.Category();
                // Called only for the Category type, with the id read from the request; the
                // fetched category's name is returned unchanged.
                Dallenex.Site.Info.Blogs.Category info = bll.GetCategory(_Category);
                return info.Name;
            }
            catch
            {
                throw;
            }
        }
    }
}
