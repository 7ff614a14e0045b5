/*
 * Reads and writes blog comments through a shared Provider. Each method builds Jet SQL text with
 * string.Format. Writes run through ExecuteNonQuery. Reads open a reader with GetReader, map each
 * row by column position into Info objects, and call CloseReader in a finally block. The two list
 * queries keep only comments in Hide or Normal status. They also keep only comments whose author
 * either has no User row or is in Validation, Lock or Normal status.
 */
using System;
using System.Globalization;
using System.Data;
using System.Data.OleDb;
using System.Collections;

namespace Dallenex.Site.DAL.Blogs
{
	//	评论。
	public class Comment
	{
		/// <summary>
		/// Shared by every statement. Each read method opens one reader through GetReader and
		/// releases it with CloseReader in its finally block, even when row mapping throws.
		/// </summary>
		private Dallenex.Site.Data.Provider _Data;
		#region 构造函数
		public Comment(Dallenex.Site.Data.Provider data)
		{
			try {
				this._Data = data;
			} catch { throw; }
		}
		#endregion //构造函数
		#region 添加评论
		public void Insert(Dallenex.Site.Info.Blogs.Comment info)
		{
			try {
				// Unique is supplied by the caller, not generated by the table. Article, Author
				// and Status must be non-null, because only their Unique values are written.
				// String fields pass through Convert.ToSql before being placed between quotes.
				string strSql = "insert into [Comment] ([Unique], [Article], [Title], [Content], [Author], [Visitor], [Ip], [Status], [Create], [Modify]) values (";
				// Dates sit inside # delimiters as Jet date literals. ToString with the invariant
				// culture writes them month first, the order Jet expects in a # literal.
				strSql += "{0}, {1}, '{2}', '{3}', {4}, '{5}', '{6}', {7}, #{8}#, #{9}#)";
				strSql = string.Format(strSql, info.Unique.ToString(), info.Article.Unique.ToString(), Convert.ToSql(info.Title), Convert.ToSql(info.Content), info.Author.Unique.ToString(), Convert.ToSql(info.Visitor), Convert.ToSql(info.Ip), info.Status.Unique.ToString(), info.Create.ToString(CultureInfo.InvariantCulture), info.Modify.ToString(CultureInfo.InvariantCulture));
				this._Data.ExecuteNonQuery(strSql);
			} catch { throw; }
		}
		#endregion //添加评论
		#region 更新评论
		public void Update(Dallenex.Site.Info.Blogs.Comment info)
		{
			try {
				// Only Title, Content, Ip, Status and Modify change. Article, Author, Visitor and
				// Create keep their stored values. If no row has info.Unique, nothing changes and
				// no error is raised.
				string strSql = "update [Comment] set";
				strSql += " [Title] = '{0}',";
				strSql += " [Content] = '{1}',";
				strSql += " [Ip] = '{2}',";
				strSql += " [Status] = {3},";
				strSql += " [Modify] = #{4}#";
				strSql += " where [Unique] = {5}";
				strSql = string.Format(strSql, Convert.ToSql(info.Title), Convert.ToSql(info.Content), Convert.ToSql(info.Ip), info.Status.Unique.ToString(), info.Modify.ToString(CultureInfo.InvariantCulture), info.Unique.ToString());
				this._Data.ExecuteNonQuery(strSql);
			} catch { throw; }
		}
		#endregion //更新评论
		#region 获取评论
		public Dallenex.Site.Info.Blogs.Comment GetComment(long unique)
		{
			try {
				Dallenex.Site.Info.Blogs.Comment comment = new Dallenex.Site.Info.Blogs.Comment();
				// Unlike the list queries, this one has no status filter, and the User join adds
				// no selected column. A missing row returns a blank Comment rather than null. If
				// several rows matched, the loop would keep the last one.
				string strSql = "select [Comment].[Unique], [Comment].[Title], [Comment].[Content], [Comment].[Author] from ([Comment]";
				strSql += " left join [User] on [Comment].[Author] = [User].[Unique])";
				strSql += " where [Comment].[Unique] = {0}";
				strSql = string.Format(strSql, unique.ToString());
				OleDbDataReader dr = this._Data.GetReader(strSql);
				while (dr.Read()) {
					Dallenex.Site.Info.Users.User author = new Dallenex.Site.Info.Users.User();				
					// The author is returned as a User with only Unique set. A DBNull Author turns
					// into an empty string here, which long.Parse rejects.
					author.Unique = long.Parse(dr.GetValue(3).ToString());
					comment.Unique = long.Parse(dr.GetValue(0).ToString());
					comment.Title = dr.GetValue(1).ToString();
					comment.Content = dr.GetValue(2).ToString();
					comment.Author = author;
				}
				return comment;
			} catch { throw; } finally { this._Data.CloseReader(); }
		}
		public IList GetComments(long article)
		{
			try {
				IList comments = new ArrayList();
				// Reader indexes are 0 Unique, 1 Title, 2 Content, 3 Author id, 4 Username, 5
				// Visitor, 6 status id, 7 status name, 8 Create, 9 Modify. The parentheses let Jet
				// chain the two joins.
				string strSql = "select [Comment].[Unique], [Comment].[Title], [Comment].[Content], [Comment].[Author], [User].[Username], [Comment].[Visitor], [Comment].[Status], [Status].[Name], [Comment].[Create], [Comment].[Modify] from (([Comment]";
				strSql += " inner join [Status] on [Comment].[Status] = [Status].[Unique])";
				strSql += " left join [User] on [Comment].[Author] = [User].[Unique])";
				strSql += " where ([Comment].[Status] = {0} or [Comment].[Status] = {1})";
				// The is-null test keeps comments whose Author matches no User row. For those rows
				// column 4 is DBNull, and the author's Username becomes an empty string.
				strSql += " and ([User].[Status] is null or [User].[Status] = {2} or [User].[Status] = {3} or [User].[Status] = {4})";
				strSql += " and [Comment].[Article] = {5}";
				strSql += " order by [Comment].[Create]";
				// Each enum is cast to int, so the numbers compared with the Status columns are
				// the enum values themselves.
				strSql = string.Format(strSql, ((int)Dallenex.Site.Info.Status.Comment.Hide).ToString(), ((int)Dallenex.Site.Info.Status.Comment.Normal).ToString(), ((int)Dallenex.Site.Info.Status.User.Validation).ToString(), ((int)Dallenex.Site.Info.Status.User.Lock).ToString(), ((int)Dallenex.Site.Info.Status.User.Normal).ToString(), article.ToString());
				OleDbDataReader dr = this._Data.GetReader(strSql);
				while (dr.Read()) {
					Dallenex.Site.Info.Blogs.Comment comment = new Dallenex.Site.Info.Blogs.Comment();				
					Dallenex.Site.Info.Users.User author = new Dallenex.Site.Info.Users.User();				
					Dallenex.Site.Info.Status status = new Dallenex.Site.Info.Status();				
					author.Unique = long.Parse(dr.GetValue(3).ToString());
					author.Username = dr.GetValue(4).ToString();
					status.Unique = long.Parse(dr.GetValue(6).ToString());
					status.Name = dr.GetValue(7).ToString();
					comment.Unique = long.Parse(dr.GetValue(0).ToString());
					comment.Title = dr.GetValue(1).ToString();
					comment.Content = dr.GetValue(2).ToString();
					comment.Author = author;
					comment.Visitor = dr.GetValue(5).ToString();
					comment.Status = status;
					// The reader turns dates into text and DateTime.Parse reads them back, so both
					// steps use the current culture.
					comment.Create = DateTime.Parse(dr.GetValue(8).ToString());
					comment.Modify = DateTime.Parse(dr.GetValue(9).ToString());
					comments.Add(comment);
				}
				return comments;
			} catch { throw; } finally { this._Data.CloseReader(); }
		}
		public IList GetLastComments()
		{
			try {
				IList comments = new ArrayList();
				// Returns the newest five comments across all articles, and Jet TOP can return
				// more rows when Create values tie at the cut. Only Article.Unique, Title,
				// Content, Author and Visitor are filled. The comment's own Unique, Status and
				// dates stay at their defaults.
				string strSql = "select top 5 [Comment].[Article], [Comment].[Title], [Comment].[Content], [Comment].[Author], [User].[Username], [Comment].[Visitor] from ([Comment]";
				strSql += " left join [User] on [Comment].[Author] = [User].[Unique])";
				strSql += " where ([Comment].[Status] = {0} or [Comment].[Status] = {1})";
				strSql += " and ([User].[Status] is null or [User].[Status] = {2} or [User].[Status] = {3} or [User].[Status] = {4})";
				strSql += " order by [Comment].[Create] desc";
				strSql = string.Format(strSql, ((int)Dallenex.Site.Info.Status.Comment.Hide).ToString(), ((int)Dallenex.Site.Info.Status.Comment.Normal).ToString(), ((int)Dallenex.Site.Info.Status.User.Validation).ToString(), ((int)Dallenex.Site.Info.Status.User.Lock).ToString(), ((int)Dallenex.Site.Info.Status.User.Normal).ToString());
				OleDbDataReader dr = this._Data.GetReader(strSql);
				while (dr.Read()) {
					Dallenex.Site.Info.Blogs.Comment comment = new Dallenex.Site.Info.Blogs.Comment();				
					Dallenex.Site.Info.Blogs.Article article = new Dallenex.Site.Info.Blogs.Article();				
					Dallenex.Site.Info.Users.User author = new Dallenex.Site.Info.Users.User();				
					article.Unique = long.Parse(dr.GetValue(0).ToString());
					author.Unique = long.Parse(dr.GetValue(3).ToString());
					author.Username = dr.GetValue(4).ToString();
					comment.Article = article;
					comment.Title = dr.GetValue(1).ToString();
					comment.Content = dr.GetValue(2).ToString();
					comment.Author = author;
					comment.Visitor = dr.GetValue(5).ToString();
					comments.Add(comment);
				}
				return comments;
			} catch { throw; } finally { this._Data.CloseReader(); }
		}
		#endregion //获取评论
	}
}
