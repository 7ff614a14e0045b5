/*
 * Renders the comment list for one article and handles the postbacks that change a comment's
 * status. Refresh reads the article id, asks GetContent for the HTML and puts it into the _Td
 * child that CreateChildControls wraps in a one-row table. GetContent builds the markup for each
 * comment and adds edit, hide and delete links according to the session user; the hide and delete
 * links post back a "Status:id" argument. RaisePostBackEvent parses that argument and passes it to
 * Update, which checks rights before saving, and then calls Refresh so the list shows the new
 * state.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dallenex.Site.BLL.Blogs;
using Dallenex.Site.Common;
using Dallenex.Site.Info;
using Dallenex.Site.Info.Blogs;
using Dallenex.Site.Info.Users;


namespace Dallenex.Site.Controls.Blogs
{
	/// <summary>
	/// 文章回复控件。
	/// </summary>
	public class Comments : WebControl, IPostBackEventHandler
	{
		#region 回复

		/// <summary>
		/// The same instance is kept for the control's lifetime, so Refresh can clear and refill it
		/// without rebuilding the surrounding table.
		/// </summary>
		private Td _Td = new Td();

		/// <summary>
		/// Id of the article whose comments are listed; it stays -1 until Refresh sets it, and
		/// GetComments passes it on as is.
		/// </summary>
		private long _Article = -1;

		/// <summary>
		/// Name of the client-side function that each edit link calls with the comment id and the
		/// ids of its title and content cells.
		/// </summary>
		private string _Function = "Modify";
		/// <summary>
		/// Middle segments of the per-comment cell ids. For example, ClientID "Comments1", the '_'
		/// separator and comment 42 give "Comments1_Title_42" and "Comments1_Content_42".
		/// </summary>
		private string _Title = "Title";
		private string _Content = "Content";

		#endregion


        #region 设置参数

        /// <summary>
        /// 设置参数。
        /// </summary>
        public string Function
        {
            // GetContent writes this value verbatim into each edit link's onclick, so it has to
            // name a function that is available on the client.
            get { return this._Function; }
            set { this._Function = value; }
        }

        /// <summary>
        /// 设置参数。
        /// </summary>
        public string Title
        {
            // Changing this changes both the title cell id and the id the edit link passes, which
            // stay in agreement because both are built from this field.
            get { return this._Title; }
            set { this._Title = value; }
        }

        /// <summary>
        /// 设置参数。
        /// </summary>
        public string Content
        {
            get { return this._Content; }
            set { this._Content = value; }
        }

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
				// This is the only child that changes; everything around it is fixed markup.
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


		#region 回提交事件

		/// <summary>
		/// 回提交事件。
		/// </summary>
		/// <param name="argument"></param>
		public void RaisePostBackEvent(string argument)
		{
			// The argument has the form "Status:id". For example, "Hide:42" gives unique 42 and a
			// call to Update(42, Hide). An argument without ':' or with a non-numeric id throws
			// before any update. Refresh runs after whichever branch matched, even when none did.
			try
			{
				// 获取参数

				long unique = long.Parse(argument.Split(":".ToCharArray()).GetValue(1).ToString());

				// 对评论进行发表

				if (argument.StartsWith(Dallenex.Site.Info.Status.Comment.Normal.ToString()))
					this.Update(unique, Dallenex.Site.Info.Status.Comment.Normal);

				// 对评论进行隐藏

				if (argument.StartsWith(Dallenex.Site.Info.Status.Comment.Hide.ToString()))
					this.Update(unique, Dallenex.Site.Info.Status.Comment.Hide);

				// 对评论进行删除

				if (argument.StartsWith(Dallenex.Site.Info.Status.Comment.Delete.ToString()))
					this.Update(unique, Dallenex.Site.Info.Status.Comment.Delete);

				// 刷新页面

				this.Refresh();
			}
			catch (Exception)
			{
				// 显示异常信息。

				throw;
			}
		}

		#endregion


		#region 刷新回复

		/// <summary>
		/// 刷新回复。
		/// </summary>
		public void Refresh()
		{
			// The article id is read through Function.GetNumber with the key "Unique" on every
			// call. _Td is cleared before the new literal is added, so repeated calls never stack
			// old lists.
			try
			{
				// 获取参数

				this._Article = Dallenex.Site.Common.Function.GetNumber(this.Page, "Unique", true);

				// 显示控件

				this._Td.Controls.Clear();
				// This must come after the _Article assignment, because GetComments reads it.
				string content = this.GetContent();
				this._Td.Controls.Add(new LiteralControl(content));
			}
			catch (Exception)
			{
				// 显示异常信息。

				throw;
			}
		}

		#endregion


		#region 获取回复内容

		/// <summary>
		/// 获取回复内容。
		/// </summary>
		private string GetContent()
		{
			try
			{
				// 获取回复列表

				IList comments = this.GetComments();

				// 生成回复列表

				string content = string.Empty;
				// One sanitizer instance is reused for every comment's content. Titles and names
				// are HTML-encoded instead, so only the content keeps markup.
				Ganss.Xss.HtmlSanitizer sanitizer = new Ganss.Xss.HtmlSanitizer();
				for (int i = 0; i < comments.Count; i++)
				{
					// 进行回复列表列的切割

					content += "<table width=\"100%\" cellspacing=\"3\" cellpadding=\"0\">\n";

					// 获取回复内容

					Dallenex.Site.Info.Blogs.Comment comment = (Dallenex.Site.Info.Blogs.Comment)comments[i];

					// 生成统计字符串

					string states = string.Empty;
					// An author id of -1 marks a comment with no registered author, which shows
					// the Visitor name. The two tests are complementary, so exactly one author
					// label is written.
					if (comment.Author.Unique != -1)
						states = string.Format("[作者：<a href=\"#\" onclick=\"Read('/Users/View.aspx?Unique={0}');\" class=\"A-Main\">{1}</a>]&nbsp;", comment.Author.Unique.ToString(), HttpUtility.HtmlEncode(comment.Author.Username));
					if (comment.Author.Unique == -1)
						states = string.Format("[作者：{0}]&nbsp;", HttpUtility.HtmlEncode(comment.Visitor));
					states += string.Format("[发表：{0}]&nbsp;", comment.Create.ToString("yyyy-MM-dd HH:mm:ss"));
					// The modified time appears only when it differs from the creation time;
					// Update changes it by setting Modify.
					if (comment.Create != comment.Modify)
						states += string.Format("[修改：{0}]&nbsp;", comment.Modify.ToString("yyyy-MM-dd HH:mm:ss"));

                    // 生成命令按钮

                    if (comment.Author.Unique != -1 && this.Page.Session["User"] != null && ((Dallenex.Site.Info.Users.User)this.Page.Session["User"]).Unique == comment.Author.Unique)
                    {
                        // This block is reached only when the session user wrote the comment.
                        // Admins get a different label on this own-comment delete link.
                        string click = "删除";
                        if (((Dallenex.Site.Info.Users.User)this.Page.Session["User"]).Admin) click = "自杀";
                        string remove = Dallenex.Site.Info.Status.Comment.Delete.ToString() + ":" + comment.Unique.ToString();

                        // The edit link jumps to the #Commenter anchor and calls the _Function
                        // script with the comment id and the ids of the title and content cells
                        // written below.
                        states += string.Format("[<a href=\"#Commenter\" onclick=\"{0}('{1}', '{2}', '{3}');\" class=\"A-Main\">修改</a>]&nbsp;", this._Function, comment.Unique.ToString(), this.ClientID + this.ClientIDSeparator + this._Title + this.ClientIDSeparator + comment.Unique.ToString(), this.ClientID + this.ClientIDSeparator + this._Content + this.ClientIDSeparator + comment.Unique.ToString());
                        // This posts back "Delete:id". Update then lets a non-admin author through
                        // because the status is Delete.
                        states += string.Format("[<a href=\"#\" onclick=\"" + this.Page.ClientScript.GetPostBackEventReference(this,remove)+ "\" class=\"A-Main\">{0}</a>]&nbsp;", click);
                    }

					// Admins get hide and delete links on every comment, so an admin viewing their
					// own comment sees two delete links.
					if (this.Page.Session["User"] != null && ((Dallenex.Site.Info.Users.User)this.Page.Session["User"]).Admin)
					{
						string hide = Dallenex.Site.Info.Status.Comment.Hide.ToString() + ":" + comment.Unique.ToString();
						string delete = Dallenex.Site.Info.Status.Comment.Delete.ToString() + ":" + comment.Unique.ToString();
						states += "[<a href=\"#\" onclick=\"" + this.Page.ClientScript.GetPostBackEventReference(this, hide) + "\" class=\"A-Main\">隐藏</a>]&nbsp;";
						states += "[<a href=\"#\" onclick=\"" + this.Page.ClientScript.GetPostBackEventReference(this, delete) + "\" class=\"A-Main\">删除</a>]&nbsp;";
					}

					// TrimEnd removes any trailing characters from the set in "&nbsp;", not the
					// exact word. Every segment ends with "]&nbsp;", so trimming stops at the ']'
					// and removes only the last separator.
					states = states.TrimEnd("&nbsp;".ToCharArray());

					// 获取内容

					string detail = sanitizer.Sanitize(comment.Content);
					// Hidden comments show a placeholder instead of their content; the status is
					// compared by its integer value.
					if (comment.Status.Unique == (int)Dallenex.Site.Info.Status.Comment.Hide) detail = "(该回复已被隐藏。)";

					// 进行标题内容的显示

					content += "  <tr>\n";
					content += "    <td valign=\"top\" width=\"8\"><img src=\"/Images/Item.gif\" width=\"4\" height=\"14\"></td>\n";
					content += "    <td id=\"" + this.ClientID + this.ClientIDSeparator + this._Title + this.ClientIDSeparator + comment.Unique.ToString() + "\">" + HttpUtility.HtmlEncode(comment.Title) + "</td>\n";
					content += "  </tr>\n";
					content += "</table>\n";

					content += "<table width=\"100%\" cellspacing=\"3\" cellpadding=\"0\">\n";
					content += "  <tr>\n";
					// The content is inserted as sanitized HTML rather than encoded, unlike the
					// title. The cell id matches the one the edit link passes.
					content += "    <td class=\"Content\" id=\"" + this.ClientID + this.ClientIDSeparator + this._Content + this.ClientIDSeparator + comment.Unique.ToString() + "\">" + detail + "</td>\n";
					content += "  </tr>\n";
					content += "  <tr>\n";
					content += "    <td class=\"Stat\">" + states + "</td>\n";
					content += "  </tr>\n";
					content += "</table>\n";
				}

				// 查看是否有回复

				if (comments.Count == 0)
				{
					// When there are no comments, a single placeholder table is written instead.
					content += "<table width=\"100%\" cellspacing=\"3\" cellpadding=\"0\">\n";
					content += "  <tr>\n";
					content += "    <td class=\"Content\">(该文章尚未有评论。)</td>\n";
					content += "  </tr>\n";
					content += "</table>\n";
				}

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
			// A new business object is created on each call. GetContent casts every item to
			// Info.Blogs.Comment, so any other item type throws there.
			try
			{
				// 获取业务组件

				Dallenex.Site.BLL.Blogs.Comment comment = new Dallenex.Site.BLL.Blogs.Comment();

				// 返回文章回复列表

				return comment.GetComments(this._Article);
			}
			catch (Exception)
			{
				// 显示异常信息。

				throw;
			}
		}

		#endregion


		#region 更新回复

		/// <summary>
		/// 更新回复。
		/// </summary>
		private void Update(long unique, Dallenex.Site.Info.Status.Comment comment)
		{
			try
			{
				// 设置状态

				Dallenex.Site.Info.Status status = new Dallenex.Site.Info.Status();
				// The stored status id is the enum's integer value.
				status.Unique = (int)comment;

				// 获取业务组件

				Dallenex.Site.BLL.Blogs.Comment business = new Dallenex.Site.BLL.Blogs.Comment();
				Dallenex.Site.Info.Blogs.Comment entity = business.GetComment(unique);

				// 只有管理员，或删除自己评论的作者，才能更改状态

				Dallenex.Site.Info.Users.User user = (Dallenex.Site.Info.Users.User)this.Page.Session["User"];
				// A missing session user means no change. An admin may set any status; anyone else
				// may only set Delete, and only on their own comment. For example, a non-admin
				// author posting "Hide:42" for their own comment returns here with nothing saved.
				if (user == null || (!user.Admin && (user.Unique != entity.Author.Unique || comment != Dallenex.Site.Info.Status.Comment.Delete))) return;
				// The requesting address, the new status and the current time are recorded before
				// saving, so the refreshed list then shows a modified time.
				entity.Ip = this.Page.Request.ServerVariables["REMOTE_ADDR"];
				entity.Status = status;
				entity.Modify = System.DateTime.Now;
				business.Update(entity);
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
