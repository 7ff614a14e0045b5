/*
 * Renders the admin list of articles as one HTML string. Refresh is not called by any lifecycle
 * method here, so the control's user must call it. It checks the admin login, reads the page
 * Number from the request and asks BLL.Blogs.Article for that page of Length items. It then
 * replaces _Td's children with a table of category, linked title and status. The total reported by
 * the business layer is exposed through Count.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dallenex.Site.Common;
using Dallenex.Site.BLL.Blogs;
using Dallenex.Site.Info.Blogs;

namespace Dallenex.Site.Controls.Admin
{
    public class Articles : WebControl
    {
        private Td _Td = new Td();
        private long _Length = 10;
        private long _Number = 1;
        /// <summary>
        /// Holds -1 until Refresh fills it through the out parameter of GetArticles, so Count is
        /// meaningful only after Refresh.
        /// </summary>
        private long _Count = -1;

        #region 属性

        /// <summary>
        /// 获取或设置每页显示的文章数量
        /// </summary>
        public long Length
        {
            get { return _Length; }
            set { _Length = value; }
        }
        
        /// <summary>
        /// 获取文章总数
        /// </summary>
        public long Count
        {
            get { return _Count; }
        }
        
        #endregion

        #region 方法

        /// <summary>
        /// 创建用于表示 Web 服务器控件的表单项
        /// </summary>
        protected override void CreateChildControls()
        {
            try
            {
                this.Controls.Add(new LiteralControl("<table width=\"100%\" cellpadding=\"0\" cellspacing=\"0\">\n"));
                this.Controls.Add(new LiteralControl("\t<tr>\n"));
                this.Controls.Add(_Td);
                this.Controls.Add(new LiteralControl("\t</tr>\n"));
                this.Controls.Add(new LiteralControl("</table>\n"));
            }
            catch { throw; }
        }
        
        /// <summary>
        /// 刷新文章列表界面
        /// </summary>
        public void Refresh()
        {
            try
            {
                Function.IsLogined(this.Page, Function.Type.Admin);

                _Number = Function.GetNumber(this.Page, "Number", false);
                // A Number of -1 falls back to page 1.
                if (_Number == -1) _Number = 1;
                
                // Cleared before adding, so repeated Refresh calls replace the list instead of
                // appending to it.
                _Td.Controls.Clear();
                string content = GetContent();
                _Td.Controls.Add(new LiteralControl(content));
            }
            catch { throw; }
        }
        
        /// <summary>
        /// 获取文章列表内容
        /// </summary>
        private string GetContent()
        {
            try
            {
                IList results = GetArticles();

                string content = "<table width=\"100%\" cellspacing=\"3\" cellpadding=\"0\">\n";
                content += "  <tr>\n";
                content += "    <td width=\"8\"></td>\n";
                content += "    <td class=\"Title\">类别</td>\n";
                content += "    <td class=\"Title\">标题</td>\n";
                content += "    <td class=\"Title\">状态</td>\n";
                content += "  </tr>\n";
                // One row per returned article; an empty page leaves only the header row.
                for (int i = 0; i < results.Count; i++)
                {
                    Info.Blogs.Article model = (Info.Blogs.Article)results[i];
                    
                    string categoryname = HttpUtility.HtmlEncode(model.Category.Name);
                    // The title links to /Admin/Write.aspx with the article's Unique under the
                    // same query name the admin Articler reads. The title and category name are
                    // HTML-encoded.
                    string articletitle = String.Format("<a href=\"/Admin/Write.aspx?Unique={0}\" class='A-Main'>{1}</a>",
                        model.Unique, HttpUtility.HtmlEncode(model.Title));
                    string state = model.Status.Name;
                    
                    content += "  <tr>\n";
                    content += "    <td valign=\"top\" width=\"8\"><img src=\"/Images/Item.gif\" width=\"4\" height=\"14\"></td>\n";
                    content += "    <td class=\"Content\">" + categoryname + "</td>\n";
                    content += "    <td class=\"Content\">" + articletitle + "</td>\n";
                    content += "    <td class=\"Content\">" + state + "</td>\n";
                    content += "  </tr>\n";
                }
                content += "</table>\n";
                
                return content;
            }
            catch { throw; }
        }
        
        /// <summary>
        /// 获取文章列表
        /// </summary>
        private IList GetArticles()
        {
            try
            {
                BLL.Blogs.Article article = new BLL.Blogs.Article();

                // Passes page size and page number; _Count receives the total through the out
                // argument.
                return article.GetArticles(_Length, _Number, out _Count);
            }
            catch { throw; }
        }
        
        #endregion
    }
}
