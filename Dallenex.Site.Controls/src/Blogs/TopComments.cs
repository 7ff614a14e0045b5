/*
 * Renders a list of articles with their comment counts, writing the HTML straight to the output in
 * Render instead of building child controls. GetComments asks the Article business object for
 * GetTopComments. GetContent turns each returned Article into a row that links to its read page
 * and shows the title with the count in brackets, or writes one placeholder row when the list is
 * empty.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dallenex.Site.BLL.Blogs;
using Dallenex.Site.Info.Blogs;


namespace Dallenex.Site.Controls.Blogs
{
	/// <summary>
	/// 回复导航控件。
	/// </summary>
	public class TopComments : WebControl
	{
		#region 呈现控件

		/// <summary>
		/// 呈现控件。
		/// </summary>
		/// <param name="writer"></param>
		protected override void Render(HtmlTextWriter writer)
		{
			try
			{
				// 获取内容

				string content = this.GetContent();

				// 显示内容

				writer.Write(content);
			}
			catch (Exception)
			{
				// 显示异常信息。

				throw;
			}
		}

		#endregion


		#region 获取内容

		/// <summary>
		/// 获取内容。
		/// </summary>
		private string GetContent()
		{
			try
			{
				// 获取回复列表

				IList comments = this.GetComments();

				// 生成回复列表

				string content = "<table width=\"100%\" cellspacing=\"3\" cellpadding=\"0\">\n";
				// The items are Article objects, not comments; the cast throws if the list holds
				// anything else.
				for (int i = 0; i < comments.Count; i++)
				{
					// 获取回复内容

					Dallenex.Site.Info.Blogs.Article article = (Dallenex.Site.Info.Blogs.Article)comments[i];

					// 进行回复列表列的切割

					content += "  <tr>\n";
					content += "    <td valign=\"top\" width=\"8\"><img src=\"/Images/Arrow.gif\" width=\"4\" height=\"14\"></td>\n";
					// The title is HTML-encoded, while the id and count are written as is. For
					// example, id 7, title "A&B" and 3 comments give the link text "A&amp;B(3)".
					content += "    <td class=\"Title\"><a href=\"/Blogs/Read.aspx?Unique=" + article.Unique + "\" class=\"A-Main\">" + HttpUtility.HtmlEncode(article.Title) + "(" + article.Comments.ToString() + ")</a></td>\n";
					content += "  </tr>\n";
				}

				// 查看是否有回复

				if (comments.Count == 0)
				{
					content += "  <tr>\n";
					content += "    <td class=\"Content\">(尚未有评论。)</td>\n";
					content += "  </tr>\n";
				}

				// The table is opened once before the loop and closed here, so the empty case
				// still produces a complete table.
				content += "</table>\n";

				return content;
			}
			catch (Exception)
			{
				// 显示异常信息。

				throw;
			}
		}

		#endregion


		#region 获取回复列表

		/// <summary>
		/// 获取回复列表。
		/// </summary>
		private IList GetComments()
		{
			try
			{
				// 获取业务组件

				Dallenex.Site.BLL.Blogs.Article article = new Dallenex.Site.BLL.Blogs.Article();

				// 返回文章回复列表

				return article.GetTopComments();
			}
			catch (Exception)
			{
				// 显示异常信息。

				throw;
			}
		}

		#endregion
	}
}
