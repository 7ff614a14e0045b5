/*
 * Renders the blog category navigation straight into the output during Render, with no child
 * controls and no state. Each render fetches all categories and writes one row per category,
 * linking to the blog index filtered by that category's Unique number.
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
	/// 分类导航控件。
	/// </summary>
	public class Categories : WebControl
	{
		#region 呈现控件

		/// <summary>
		/// 呈现控件。
		/// </summary>
		/// <param name="writer"></param>
		protected override void Render(HtmlTextWriter writer)
		{
			// Nothing is cached, so every render of the control reads the categories again.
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
				// 获取分类列表

				IList categories = this.GetCategories();

				// 生成分类列表

				string content = "<table width=\"100%\" cellspacing=\"3\" cellpadding=\"0\">\n";
				// An empty list gives a table with no rows and no message.
				for (int i = 0; i < categories.Count; i++)
				{
					// 获取分类实体

					Dallenex.Site.Info.Blogs.Category category = (Dallenex.Site.Info.Blogs.Category)categories[i];

					// 进行分类名称的显示

					content += "  <tr>\n";
					content += "    <td valign=\"top\" width=\"8\"><img src=\"/Images/Arrow.gif\" width=\"4\" height=\"14\"></td>\n";
					// Only the name is HTML-encoded; the Unique number is written into the query
					// string as it is.
					content += "    <td><a href=\"/Blogs/Index.aspx?Category=" + category.Unique + "\" class=\"A-Main\">" + HttpUtility.HtmlEncode(category.Name) + "</a></td>\n";
					content += "  </tr>\n";
				}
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


		#region 获取分类列表

		/// <summary>
		/// 获取分类列表。
		/// </summary>
		private IList GetCategories()
		{
			try
			{
				// 获取业务组件

				Dallenex.Site.BLL.Blogs.Category category = new Dallenex.Site.BLL.Blogs.Category();

				// 返回分类列表

				return category.GetCategories();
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
