/*
 * Generic pager that renders a page summary and first, previous, next and last links into _Td. The
 * caller sets Url, Count, Length and, if needed, Extra, then calls Refresh. Refresh reads the
 * current page number from the request and rebuilds the text, and each link is Url plus a Number
 * parameter plus Extra.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using Dallenex.Site.Common;

namespace Dallenex.Site.Controls
{
    /// <summary>
    /// 分页控件
    /// </summary>
    public class Pager : WebControl
    {
        private Td _Td = new Td();
        private string _Url = String.Empty;
        /// <summary>
        /// Appended verbatim after the Number parameter, so it must start with "&amp;", as in
        /// "&amp;Category=4".
        /// </summary>
        private string _Extra = String.Empty;
        /// <summary>
        /// Records per page; it must not be zero, since GetContent divides by it.
        /// </summary>
        private long _Length = 10;
        private long _Number = 1;
        /// <summary>
        /// Total records. While it is left at -1, GetContent computes -1 / 10 = 0 with a remainder
        /// of -1, so it shows 0 pages and no forward links.
        /// </summary>
        private long _Count = -1;

        /// <summary>
        /// 获取或设置页面url
        /// </summary>
        public string Url
        {
            get { return _Url; }
            set { _Url = value; }
        }

        /// <summary>
        /// 获取或设置额外参数
        /// </summary>
        public string Extra
        {
            get { return _Extra; }
            set { _Extra = value; }
        }
        /// <summary>
        /// 获取或设置页面记录数
        /// </summary>
        public long Length
        {
            get { return _Length; }
            set { _Length = value; }
        }

        /// <summary>
        /// 获取或设置总记录数
        /// </summary>
        public long Count
        {
            get { return _Count; }
            set { _Count = value; }
        }

        /// <summary>
        /// 添加控件到控件集合中
        /// </summary>
        protected override void CreateChildControls()
        {
            try
            {
                Controls.Add(new LiteralControl("<table width=\"100%\" cellpadding=\"0\" cellspacing=\"0\">\n"));
                Controls.Add(new LiteralControl("\t<tr>\n"));
                _Td.Attributes.Add("class", "Pager");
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
        /// 刷新
        /// </summary>
        public void Refresh()
        {
            try
            {
                // 获取相关参数
                _Number = Function.GetNumber(Page, "Number", false);
                // -1 is taken as no page number in the request, so the first page is shown.
                if (_Number == -1)
                    _Number = 1;

                // 添加内容
                _Td.Controls.Clear();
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
                // 计算总页数
                string content = String.Empty;
                // Pages round up: 25 records at 10 per page give 25 / 10 = 2 with remainder 5, so
                // 3 pages.
                long pages = _Count / _Length;
                if (_Count % _Length > 0)
                    pages ++;

                // 记录上一页、下一页的页码
                long pre = _Number - 1;
                long next = _Number + 1;

                // 显示页数
                content += String.Format("【共{0}页，第{1}页】", pages.ToString(), _Number.ToString());

                // 显示导航
                if (_Number > 1) content += String.Format("<a href=\"{0}?Number={1}{2}\" class=\"A-Main\">【第一页】</a>", _Url, "1", _Extra);
                // Back links need Number above 1. Number comes straight from the request and is
                // not capped at pages.
                if (_Number > 1) content += String.Format("<a href=\"{0}?Number={1}{2}\" class=\"A-Main\">【上一页】</a>", _Url, pre.ToString(), _Extra);
                // Forward links appear only below the last page. A Number past the end, such as 5
                // of 3, still gets first and previous links, and the previous link then points to
                // page 4.
                if (_Number < pages) content += String.Format("<a href=\"{0}?Number={1}{2}\" class=\"A-Main\">【下一页】</a>", _Url, next.ToString(), _Extra);
                if (_Number < pages) content += String.Format("<a href=\"{0}?Number={1}{2}\" class=\"A-Main\">【最后一页】</a>", _Url, pages.ToString(), _Extra);
                
                return content;
            }
            catch
            {
                throw;
            }
        }
    }
}
