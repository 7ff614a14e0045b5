/*
 * Renders an admin list of blog categories as an HTML table. Each category becomes a link to its
 * edit page, and a "new" image is added for categories created within the last 48 hours. The Type
 * property chooses whether normal, hidden or deleted categories are fetched. It also chooses the
 * matching message shown when that list is empty. Nothing in the class calls Refresh, so the list
 * only appears once the page calls it after setting Type.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dallenex.Site.Common;
using Dallenex.Site.Info.Blogs;

namespace Dallenex.Site.Controls.Admin
{
    /// <summary>
    /// 文章分类显示控件。
    /// </summary>
    public class Categories : WebControl
    {
        #region 成员段

        /// <summary>
        /// 分类状态定义。
        /// </summary>
        public enum Status
        {
            /// <summary>
            /// Selects which of the three BLL lists GetCategories reads and which empty-list
            /// message GetContent shows.
            /// </summary>
            Normal,
            Hide,
            Delete
        }

        /// <summary>
        /// Single cell that Refresh fills with one literal holding the whole generated table.
        /// </summary>
        private readonly Td _Td = new Td();

        private Status _Type = Status.Normal;

        #endregion

        #region 属性段

        /// <summary>
        /// 获取或设置分类状态。
        /// </summary>
        public Status Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        #endregion

        #region 虚拟方法

        /// <summary>
        /// 将所有控件对象添加到System.Web.UI.WebControls.WebControl对象的System.Web.UI.ControlCollection对象中。
        /// </summary>
        protected override void CreateChildControls()
        {
            Controls.Add(new LiteralControl("<table width=\"100%\" cellpadding=\"0\" cellspacing=\"0\">\n"));
            Controls.Add(new LiteralControl("\t<tr>\n"));
            Controls.Add(_Td);
            Controls.Add(new LiteralControl("\t</tr>\n"));
            Controls.Add(new LiteralControl("</table>\n"));
        }

        #endregion

        #region 公有方法

        /// <summary>
        /// 重新绑定文章分类显示控件。
        /// </summary>
        public void Refresh()
        {
            Function.IsLogined(Page, Function.Type.Admin);

            // Clearing first means repeated calls replace the list rather than append to it.
            _Td.Controls.Clear();
            var content = GetContent();
            _Td.Controls.Add(new LiteralControl(content));
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 获取文章分类显示控件显示内容。
        /// </summary>
        private string GetContent()
        {
            var categories = GetCategories();

            var content = string.Empty;
            content += "<table width=\"100%\" cellspacing=\"3\" cellpadding=\"0\">\n";

            for (var i = 0; i < categories.Count; i++)
            {
                var category = (Category) categories[i];
                // The age is measured against the server clock. A category created 30 hours ago
                // gets the New.gif badge; one created 50 hours ago does not.
                var span = DateTime.Now - category.Create;
                // The name is HTML-encoded before going into the link text. Unique is numeric and
                // is used as the query value as-is.
                var line = string.Format("<a href=\"/Admin/Category.aspx?Unique={0}\" class='A-Main'>{1}</a>",
                                         category.Unique.ToString(), HttpUtility.HtmlEncode(category.Name));
                if (span.TotalHours < 48) line += "&nbsp;<img src=\"/Images/New.gif\" width=\"21\" height=\"9\" />";

                content += "  <tr>\n";
                content += "    <td valign=\"top\" width=\"8\"><img src=\"/Images/Arrow.gif\" width=\"4\" height=\"14\"></td>\n";
                content += "    <td>" + line + "</td>\n";
                content += "  </tr>\n";
            }

            // An empty list still produces a single row, holding a message that depends on _Type.
            if (categories.Count == 0)
            {
                var message = string.Empty;
                if (_Type == Status.Normal) message = "(尚未有文章分类。)";
                if (_Type == Status.Hide) message = "(尚未有隐藏分类。)";
                if (_Type == Status.Delete) message = "(尚未有删除分类。)";

                content += "  <tr>\n";
                content += "    <td class=\"Content\">" + message + "</td>\n";
                content += "  </tr>\n";
            }

            content += "</table>\n";

            return content;
        }

        /// <summary>
        /// 根据指定的类型，从数据库中获取文章分类集。
        /// </summary>
        private IList GetCategories()
        {
            var bll = new BLL.Blogs.Category();

            IList categories = null;
            // Each enum value picks exactly one BLL call. A value outside the three members would
            // leave categories null.
            if (_Type == Status.Normal) categories = bll.GetCategories();
            if (_Type == Status.Hide) categories = bll.GetHideCategories();
            if (_Type == Status.Delete) categories = bll.GetDeleteCategories();

            return categories;
        }

        #endregion
    }
}
