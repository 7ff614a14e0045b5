/*
 * Shows one blog article to readers. OnLoad calls Refresh, which reads the Unique number from the
 * request and loads the article to decide whether the visitor is its author. It then renders the
 * article into _Td as an HTML table and increments the read count. The stat line lists category,
 * author link, publish time, modify time when it differs, and an edit link for the author only.
 * Brief and body appear only for the Normal status.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dallenex.Site.BLL.Blogs;
using Dallenex.Site.Common;
using Dallenex.Site.Info.Blogs;


namespace Dallenex.Site.Controls.Blogs
{
	/// <summary>
	/// 文章浏览控件。
	/// </summary>
	public class Articler : WebControl
	{
		#region 内容

		private Td _Td = new Td();

		/// <summary>
		/// Set from the request in Refresh before GetArticle, GetContent and AddReads read it, so
		/// those methods depend on that order.
		/// </summary>
		private long _Unique = -1;
		/// <summary>
		/// Set in Refresh before GetContent runs; it decides whether the edit link appears.
		/// </summary>
		private bool _IsAuthor = false;

		#endregion


		#region 初始化控件

		/// <summary>
		/// 初始化控件。
		/// </summary>
		protected override void CreateChildControls()
		{
			try
			{
				// 对控件的生成

				this.Controls.Add(new LiteralControl("<table width=\"100%\" cellpadding=\"0\" cellspacing=\"0\">\n"));
				this.Controls.Add(new LiteralControl("\t<tr>\n"));
				this.Controls.Add(this._Td);
				this.Controls.Add(new LiteralControl("\t</tr>\n"));
				this.Controls.Add(new LiteralControl("</table>\n"));
			}
			catch (Exception)
			{
				// 显示异常信息。

				throw;
			}
		}

		#endregion


		#region 加载控件

		/// <summary>
		/// 加载控件。
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			try
			{
				base.OnLoad(e);

				this.Refresh();
			}
			catch (Exception)
			{
				// 显示异常信息。

				throw;
			}
		}

		#endregion


		#region 刷新文章

		/// <summary>
		/// 刷新文章。
		/// </summary>
		private void Refresh()
		{
			try
			{
				// 获取文章

				this._Unique = Function.GetNumber(this.Page, "Unique", true);
				Dallenex.Site.Info.Blogs.Article article = this.GetArticle();

				// 判断是否为文章作者

				this._IsAuthor = Function.IsAuthor(this.Page, article.Author.Unique);

				// 显示内容

				this._Td.Controls.Clear();
				string content = this.GetContent();
				this._Td.Controls.Add(new LiteralControl(content));

				// 增加文章阅读数

				this.AddReads();
			}
			catch (Exception)
			{
				// 显示异常信息。

				throw;
			}
		}

		#endregion


		#region 获取文章内容

		/// <summary>
		/// 获取文章内容。
		/// </summary>
		private string GetContent()
		{
			try
			{
				// 获取文章

				Dallenex.Site.Info.Blogs.Article article = this.GetArticle();

				// 生成统计字符串

				string states = string.Format("[分类：{0}]&nbsp;", HttpUtility.HtmlEncode(article.Category.Name));
				// The author name calls a client-side Read function with /Users/View.aspx and the
				// author's Unique; the username is HTML-encoded.
				states += string.Format("[作者：<a href=\"#\" onclick=\"Read('/Users/View.aspx?Unique={0}');\" class=\"A-Main\">{1}</a>]&nbsp;", article.Author.Unique.ToString(), HttpUtility.HtmlEncode(article.Author.Username));
				states += string.Format("[发表：{0}]&nbsp;", article.Create.ToString("yyyy-MM-dd HH:mm:ss"));
				// The modify stamp appears whenever Modify differs from Create by any amount.
				if (article.Create != article.Modify) states += string.Format("[修改：{0}]&nbsp;", article.Modify.ToString("yyyy-MM-dd HH:mm:ss"));
				if (this._IsAuthor) states += string.Format("[<a href=\"/Admin/Write.aspx?Unique={0}\" class=\"A-Main\">管理</a>]&nbsp;", this._Unique);
				// TrimEnd strips any trailing run of the characters &, n, b, s, p and ; rather
				// than the literal entity. On "...]&nbsp;" it stops at "]", which is outside that
				// set.
				states = states.TrimEnd("&nbsp;".ToCharArray());

				// 创建标题

				System.TimeSpan ts = System.DateTime.Now - article.Create;
				string title = string.Format("<b>{0}</b>", HttpUtility.HtmlEncode(article.Title));
				if (ts.TotalHours < 48) title += "&nbsp;<img src=\"/Images/New.gif\" width=\"21\" height=\"9\" />";

				// 显示内容

				string content = "<table width=\"100%\" cellspacing=\"3\" cellpadding=\"0\">\n";
				content += "  <tr>\n";
				content += "    <td class=\"Title\">" + title + "</td>\n";
				content += "  </tr>\n";
				content += "  <tr>\n";
				content += "    <td height=\"6\"></td>\n";
				content += "  </tr>\n";
				// Only a Normal status shows the brief and body; any other status shows the hidden
				// notice. The title and stat line appear in both cases.
				if (article.Status.Unique == (int)Dallenex.Site.Info.Status.Article.Normal)
				{
					// An empty brief skips the whole brief block, heading and spacers included.
					if (article.Brief != string.Empty)
					{
						content += "  <tr>\n";
						content += "    <td class=\"Title\"><b>摘要</b></td>\n";
						content += "  </tr>\n";
						content += "  <tr>\n";
						content += "    <td height=\"6\"></td>\n";
						content += "  </tr>\n";
						content += "  <tr>\n";
						content += "    <td class=\"Content\">" + article.Brief + "</td>\n";
						content += "  </tr>\n";
						content += "  <tr>\n";
						content += "    <td height=\"6\"></td>\n";
						content += "  </tr>\n";
					}

					content += "  <tr>\n";
					content += "    <td class=\"Title\"><b>正文</b></td>\n";
					content += "  </tr>\n";
					content += "  <tr>\n";
					content += "    <td height=\"6\"></td>\n";
					content += "  </tr>\n";
					content += "  <tr>\n";
					content += "    <td class=\"Content\">" + article.Content + "</td>\n";
					content += "  </tr>\n";
					content += "  <tr>\n";
					content += "    <td height=\"6\"></td>\n";
					content += "  </tr>\n";
				}
				else
				{
					content += "  <tr>\n";
					content += "    <td class=\"Content\">(该文章已被隐藏。)</td>\n";
					content += "  </tr>\n";
				}
				content += "  <tr>\n";
				content += "    <td class=\"Stat\">" + states + "</td>\n";
				content += "  </tr>\n";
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


		#region 增加阅读数

		/// <summary>
		/// 增加阅读数。
		/// </summary>
		private void AddReads()
		{
			try
			{
				// 获取业务组件
	
				Dallenex.Site.BLL.Blogs.Article article = new Dallenex.Site.BLL.Blogs.Article();

				// 增加阅读数

				article.AddReads(this._Unique);
			}
			catch (Exception)
			{
				// 显示异常信息。

				throw;
			}
		}

		#endregion


		#region 获取文章

		/// <summary>
		/// 获取文章。
		/// </summary>
		private Dallenex.Site.Info.Blogs.Article GetArticle()
		{
			try
			{
				// 获取业务组件

				Dallenex.Site.BLL.Blogs.Article article = new Dallenex.Site.BLL.Blogs.Article();
	
				// 返回文章资料

				return article.GetArticle(this._Unique);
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
