/*
 * Maps blog articles between the Info article objects and an [Article] table reached through an
 * OLE DB provider, using Access-style SQL with bracketed names and #...# date literals. Every
 * query is built as text with string.Format and run through the shared _Data provider. Write
 * methods call ExecuteNonQuery. Reading methods open a reader with GetReader and call CloseReader
 * in a finally block. Public listings keep only articles whose status is Normal or Hide and whose
 * author's status is Normal, Validation or Lock. GetArticle, the update methods and the counters
 * do not apply that filter.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Data;
using System.Data.OleDb;

namespace Dallenex.Site.DAL.Blogs
{
	/// <summary>
	/// 博客-文章的数据访问类
	/// </summary>
	public class Article
	{
		/// <summary>
		/// The single provider handed in by the constructor; every method sends its SQL through it
		/// and, for readers, relies on it to close the reader afterwards via CloseReader.
		/// </summary>
		private Dallenex.Site.Data.Provider _Data;

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="data">数据对象</param>
		public Article(Dallenex.Site.Data.Provider data)
		{
			// The catch blocks in this class only rethrow with the original stack, so exceptions
			// from the provider or from parsing reach the caller unchanged.
			try
			{
				_Data = data;
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// 添加文章
		/// </summary>
		/// <param name="info">文章对象</param>
		public void Insert(Dallenex.Site.Info.Blogs.Article info)
		{
			try
			{
				// The caller supplies [Unique]; nothing here generates or checks it, so a
				// duplicate key is left to the database to accept or reject.
				string szSql = "insert into [Article] ([Unique], [Category], [Title], [Brief], [Content], [Author], [Ip], [Reads], [Comments], [Top], [Status], [Create], [Modify]) values (";
				szSql += "{0}, {1}, '{2}', '{3}', '{4}', {5}, '{6}', {7}, {8}, {9}, {10}, #{11}#, #{12}#)";
				// Text fields go through Convert.ToSql before being placed between single quotes;
				// numeric ids and counters are inserted unquoted. Top becomes True or False
				// through bool.ToString. Create and Modify are formatted with the invariant
				// culture inside #...#, so the literal does not depend on the server's regional
				// settings.
				szSql = string.Format(szSql, info.Unique.ToString(), info.Category.Unique.ToString(), Convert.ToSql(info.Title), Convert.ToSql(info.Brief), Convert.ToSql(info.Content), info.Author.Unique.ToString(), Convert.ToSql(info.Ip), info.Reads.ToString(), info.Comments.ToString(), info.Top.ToString(), info.Status.Unique.ToString(), info.Create.ToString(CultureInfo.InvariantCulture), info.Modify.ToString(CultureInfo.InvariantCulture));
				_Data.ExecuteNonQuery(szSql);
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// 修改文章
		/// </summary>
		/// <param name="info">文章对象</param>
		public void Update(Dallenex.Site.Info.Blogs.Article info)
		{
			try
			{
				// Only category, title, brief, content, ip, top flag, status and modify time are
				// rewritten. Author, Reads, Comments and Create keep their stored values, so
				// counters are changed only through AddReads and AddComments.
				string szSql = "update [Article] set";
				szSql += " [Category] = {0},";
				szSql += " [Title] = '{1}',";
				szSql += " [Brief] = '{2}',";
				szSql += " [Content] = '{3}',";
				szSql += " [Ip] = '{4}',";
				szSql += " [Top] = {5},";
				szSql += " [Status] = {6},";
				szSql += " [Modify] = #{7}#";
				szSql += " where [Unique] = {8}";
				// Argument order must follow the placeholders: {8} is info.Unique for the where
				// clause, and {0} is the category's id rather than the article's own.
				szSql = string.Format(szSql, info.Category.Unique.ToString(), Convert.ToSql(info.Title), Convert.ToSql(info.Brief), Convert.ToSql(info.Content), Convert.ToSql(info.Ip), info.Top.ToString(), info.Status.Unique.ToString(), info.Modify.ToString(CultureInfo.InvariantCulture), info.Unique.ToString());
				_Data.ExecuteNonQuery(szSql);
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// 增加文章阅读次数
		/// </summary>
		/// <param name="unique">文章编号</param>
		public void AddReads(long unique)
		{
			try
			{
				string szSql = "update [Article] set";
				// The increment is done inside the SQL statement rather than by reading, adding
				// and writing back in C#. A second call for the same article adds one more, and an
				// unknown id updates no row without raising anything.
				szSql += " [Reads] = [Reads] + 1";
				szSql += " where [Unique] = {0}";
				szSql = string.Format(szSql, unique.ToString());
				_Data.ExecuteNonQuery(szSql);
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// 增加文章评论次数
		/// </summary>
		/// <param name="unique">文章编号</param>
		public void AddComments(long unique)
		{
			try
			{
				string szSql = "update [Article] set";
				// Same pattern as AddReads, applied to the [Comments] counter.
				szSql += " [Comments] = [Comments] + 1";
				szSql += " where [Unique] = {0}";
				szSql = string.Format(szSql, unique.ToString());
				_Data.ExecuteNonQuery(szSql);
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// 获取文章
		/// </summary>
		/// <param name="unique">文章编号</param>
		/// <returns>文章对象</returns>
		public Dallenex.Site.Info.Blogs.Article GetArticle(long unique)
		{
			try
			{
				// The object is created before the query, so when no row matches it is returned
				// with default field values instead of null; callers cannot tell "not found" from
				// the result's nullness.
				Dallenex.Site.Info.Blogs.Article info = new Dallenex.Site.Info.Blogs.Article();
				// Column positions 0 to 15 are relied on by the GetValue indices below: 0 article
				// id, 1 and 2 category id and name, 3 to 5 title, brief, content, 6 and 7 author
				// id and username, 8 ip, 9 reads, 10 comments, 11 top, 12 and 13 status id and
				// name, 14 create, 15 modify. Reordering this list means changing every index in
				// this method and in the three GetArticles overloads.
				string szSql = "select [Article].[Unique], [Article].[Category], [Category].[Name], [Article].[Title], [Article].[Brief], [Article].[Content], [Article].[Author], [User].[Username], [Article].[Ip], [Article].[Reads], [Article].[Comments], [Article].[Top], [Article].[Status], [Status].[Name], [Article].[Create], [Article].[Modify] from ((([Article]";
				// These are inner joins, so an article whose category, author or status row is
				// missing is not returned at all. No status filter is applied here, so a hidden
				// article or one by any author can be fetched by id.
				szSql += " inner join [Category] on [Article].[Category] = [Category].[Unique])";
				szSql += " inner join [User] on [Article].[Author] = [User].[Unique])";
				szSql += " inner join [Status] on [Article].[Status] = [Status].[Unique])";
				szSql += " where [Article].[Unique] = {0}";
				szSql = string.Format(szSql, unique.ToString());
				OleDbDataReader drData = _Data.GetReader(szSql);
				// Only the first row is read; the where clause on the key is expected to match at
				// most one.
				if (drData.Read())
				{
					Dallenex.Site.Info.Blogs.Category cate = new Dallenex.Site.Info.Blogs.Category();
					// Each value is turned into text and parsed again. A DBNull gives an empty
					// string, which makes long.Parse throw a FormatException. The finally block
					// still closes the reader in that case.
					cate.Unique = long.Parse(drData.GetValue(1).ToString());
					cate.Name = drData.GetValue(2).ToString();
					Dallenex.Site.Info.Users.User user = new Dallenex.Site.Info.Users.User();
					user.Unique = long.Parse(drData.GetValue(6).ToString());
					user.Username = drData.GetValue(7).ToString();
					Dallenex.Site.Info.Status stat = new Dallenex.Site.Info.Status();
					stat.Unique = long.Parse(drData.GetValue(12).ToString());
					stat.Name = drData.GetValue(13).ToString();

					info.Unique = long.Parse(drData.GetValue(0).ToString());
					info.Category = cate;
					info.Title = drData.GetValue(3).ToString();
					info.Brief = drData.GetValue(4).ToString();
					info.Content = drData.GetValue(5).ToString();
					info.Author = user;
					info.Ip = drData.GetValue(8).ToString();
					info.Reads = long.Parse(drData.GetValue(9).ToString());
					info.Comments = long.Parse(drData.GetValue(10).ToString());
					// bool.Parse accepts only "True" or "False" (case-insensitive), which is what
					// a boolean column's value produces through ToString.
					info.Top = bool.Parse(drData.GetValue(11).ToString());
					info.Status = stat;
					// The stored date is rendered with ToString and parsed back with
					// DateTime.Parse, both under the current culture, so the round trip keeps the
					// value as long as the culture does not change between the two calls.
					info.Create = DateTime.Parse(drData.GetValue(14).ToString());
					info.Modify = DateTime.Parse(drData.GetValue(15).ToString());
				}
				return info;
			}
			catch
			{
				throw;
			}
			finally
			{
				// Runs on success, on a parse failure and after the return value is computed, so
				// the reader opened above is always handed back to the provider for closing.
				_Data.CloseReader();
			}
		}

		/// <summary>
		/// 列出文章
		/// </summary>
		/// <param name="length">长度</param>
		/// <param name="number">编号</param>
		/// <returns>集合</returns>
		public IList GetArticles(long length, long number)
		{
			try
			{
				IList list = new ArrayList();
				string szSql = "select [Article].[Unique], [Article].[Category], [Category].[Name], [Article].[Title], [Article].[Brief], [Article].[Content], [Article].[Author], [User].[Username], [Article].[Ip], [Article].[Reads], [Article].[Comments], [Article].[Top], [Article].[Status], [Status].[Name], [Article].[Create], [Article].[Modify] from ((([Article]";
				szSql += " inner join [Category] on [Article].[Category] = [Category].[Unique])";
				szSql += " inner join [User] on [Article].[Author] = [User].[Unique])";
				szSql += " inner join [Status] on [Article].[Status] = [Status].[Unique])";
				// The enum members are cast to int and written as plain numbers. Hidden articles
				// are listed together with normal ones, and locked or unvalidated authors do not
				// exclude their articles.
				szSql += " where ([Article].[Status] = {0} or [Article].[Status] = {1})";
				szSql += " and ([User].[Status] = {2} or [User].[Status] = {3} or [User].[Status] = {4})";
				// Newest first; the paging applied next works on this ordered query.
				szSql += " order by [Article].[Create] desc";
				szSql = string.Format(szSql, ((int)Dallenex.Site.Info.Status.Article.Normal).ToString(), ((int)Dallenex.Site.Info.Status.Article.Hide).ToString(), ((int)Dallenex.Site.Info.Status.User.Normal).ToString(), ((int)Dallenex.Site.Info.Status.User.Validation).ToString(), ((int)Dallenex.Site.Info.Status.User.Lock).ToString());
				// Convert.ToPager rewrites the finished query from the page size (length) and the
				// page number; the reader then consumes whatever rows that rewritten query yields.
				szSql = Convert.ToPager(szSql, length, number);
				OleDbDataReader drData = _Data.GetReader(szSql);
				// A fresh Article, Category, User and Status is built per row, so list entries
				// share no objects.
				while (drData.Read())
				{
					Dallenex.Site.Info.Blogs.Article info = new Dallenex.Site.Info.Blogs.Article();
					Dallenex.Site.Info.Blogs.Category cate = new Dallenex.Site.Info.Blogs.Category();
					cate.Unique = long.Parse(drData.GetValue(1).ToString());
					cate.Name = drData.GetValue(2).ToString();
					Dallenex.Site.Info.Users.User user = new Dallenex.Site.Info.Users.User();
					user.Unique = long.Parse(drData.GetValue(6).ToString());
					user.Username = drData.GetValue(7).ToString();
					Dallenex.Site.Info.Status stat = new Dallenex.Site.Info.Status();
					stat.Unique = long.Parse(drData.GetValue(12).ToString());
					stat.Name = drData.GetValue(13).ToString();

					info.Unique = long.Parse(drData.GetValue(0).ToString());
					info.Category = cate;
					info.Title = drData.GetValue(3).ToString();
					info.Brief = drData.GetValue(4).ToString();
					info.Content = drData.GetValue(5).ToString();
					info.Author = user;
					info.Ip = drData.GetValue(8).ToString();
					info.Reads = long.Parse(drData.GetValue(9).ToString());
					info.Comments = long.Parse(drData.GetValue(10).ToString());
					info.Top = bool.Parse(drData.GetValue(11).ToString());
					info.Status = stat;
					info.Create = DateTime.Parse(drData.GetValue(14).ToString());
					info.Modify = DateTime.Parse(drData.GetValue(15).ToString());

					list.Add(info);
				}
				return list;
			}
			catch
			{
				throw;
			}
			finally
			{
				_Data.CloseReader();
			}
		}

		/// <summary>
		/// 列出文章
		/// </summary>
		/// <param name="category">类别</param>
		/// <param name="length">长度</param>
		/// <param name="number">编号</param>
		/// <returns>集合</returns>
		public IList GetArticles(long category, long length, long number)
		{
			try
			{
				IList list = new ArrayList();
				string szSql = "select [Article].[Unique], [Article].[Category], [Category].[Name], [Article].[Title], [Article].[Brief], [Article].[Content], [Article].[Author], [User].[Username], [Article].[Ip], [Article].[Reads], [Article].[Comments], [Article].[Top], [Article].[Status], [Status].[Name], [Article].[Create], [Article].[Modify] from ((([Article]";
				szSql += " inner join [Category] on [Article].[Category] = [Category].[Unique])";
				szSql += " inner join [User] on [Article].[Author] = [User].[Unique])";
				szSql += " inner join [Status] on [Article].[Status] = [Status].[Unique])";
				szSql += " where ([Article].[Status] = {0} or [Article].[Status] = {1})";
				szSql += " and ([User].[Status] = {2} or [User].[Status] = {3} or [User].[Status] = {4})";
				// Adds only a category restriction to the listing filter; the category id is
				// placeholder {5}, after the five status values.
				szSql += " and [Article].[Category] = {5}";
				szSql += " order by [Article].[Create] desc";
				szSql = string.Format(szSql, ((int)Dallenex.Site.Info.Status.Article.Normal).ToString(), ((int)Dallenex.Site.Info.Status.Article.Hide).ToString(), ((int)Dallenex.Site.Info.Status.User.Normal).ToString(), ((int)Dallenex.Site.Info.Status.User.Validation).ToString(), ((int)Dallenex.Site.Info.Status.User.Lock).ToString(), category.ToString());
				szSql = Convert.ToPager(szSql, length, number);
				OleDbDataReader drData = _Data.GetReader(szSql);
				while (drData.Read())
				{
					Dallenex.Site.Info.Blogs.Article info = new Dallenex.Site.Info.Blogs.Article();
					Dallenex.Site.Info.Blogs.Category cate = new Dallenex.Site.Info.Blogs.Category();
					cate.Unique = long.Parse(drData.GetValue(1).ToString());
					cate.Name = drData.GetValue(2).ToString();
					Dallenex.Site.Info.Users.User user = new Dallenex.Site.Info.Users.User();
					user.Unique = long.Parse(drData.GetValue(6).ToString());
					user.Username = drData.GetValue(7).ToString();
					Dallenex.Site.Info.Status stat = new Dallenex.Site.Info.Status();
					stat.Unique = long.Parse(drData.GetValue(12).ToString());
					stat.Name = drData.GetValue(13).ToString();

					info.Unique = long.Parse(drData.GetValue(0).ToString());
					info.Category = cate;
					info.Title = drData.GetValue(3).ToString();
					info.Brief = drData.GetValue(4).ToString();
					info.Content = drData.GetValue(5).ToString();
					info.Author = user;
					info.Ip = drData.GetValue(8).ToString();
					info.Reads = long.Parse(drData.GetValue(9).ToString());
					info.Comments = long.Parse(drData.GetValue(10).ToString());
					info.Top = bool.Parse(drData.GetValue(11).ToString());
					info.Status = stat;
					info.Create = DateTime.Parse(drData.GetValue(14).ToString());
					info.Modify = DateTime.Parse(drData.GetValue(15).ToString());

					list.Add(info);
				}
				return list;
			}
			catch
			{
				throw;
			}
			finally
			{
				_Data.CloseReader();
			}
		}

		/// <summary>
		/// 列出文章
		/// </summary>
		/// <param name="date">日期</param>
		/// <param name="length">长度</param>
		/// <param name="number">编号</param>
		/// <returns>集合</returns>
		public IList GetArticles(DateTime date, long length, long number)
		{
			try
			{
				IList list = new ArrayList();
				// Both bounds cover one calendar day inclusively, 00:00:00 through 23:59:59, taken
				// from the date part of the argument; its time of day is ignored.
				string szBegin = date.ToString("yyyy-MM-dd") + " 00:00:00";
				string szEnd = date.ToString("yyyy-MM-dd") + " 23:59:59";
				string szSql = "select [Article].[Unique], [Article].[Category], [Category].[Name], [Article].[Title], [Article].[Brief], [Article].[Content], [Article].[Author], [User].[Username], [Article].[Ip], [Article].[Reads], [Article].[Comments], [Article].[Top], [Article].[Status], [Status].[Name], [Article].[Create], [Article].[Modify] from ((([Article]";
				szSql += " inner join [Category] on [Article].[Category] = [Category].[Unique])";
				szSql += " inner join [User] on [Article].[Author] = [User].[Unique])";
				szSql += " inner join [Status] on [Article].[Status] = [Status].[Unique])";
				szSql += " where ([Article].[Status] = {0} or [Article].[Status] = {1})";
				szSql += " and ([User].[Status] = {2} or [User].[Status] = {3} or [User].[Status] = {4})";
				// The bounds are placed inside #...# as date literals, so the Create comparison is
				// done by the database as a date comparison.
				szSql += " and [Article].[Create] >= #{5}#";
				szSql += " and [Article].[Create] <= #{6}#";
				szSql += " order by [Article].[Create] desc";
				szSql = string.Format(szSql, ((int)Dallenex.Site.Info.Status.Article.Normal).ToString(), ((int)Dallenex.Site.Info.Status.Article.Hide).ToString(), ((int)Dallenex.Site.Info.Status.User.Normal).ToString(), ((int)Dallenex.Site.Info.Status.User.Validation).ToString(), ((int)Dallenex.Site.Info.Status.User.Lock).ToString(), szBegin, szEnd);
				szSql = Convert.ToPager(szSql, length, number);
				OleDbDataReader drData = _Data.GetReader(szSql);
				while (drData.Read())
				{
					Dallenex.Site.Info.Blogs.Article info = new Dallenex.Site.Info.Blogs.Article();
					Dallenex.Site.Info.Blogs.Category cate = new Dallenex.Site.Info.Blogs.Category();
					cate.Unique = long.Parse(drData.GetValue(1).ToString());
					cate.Name = drData.GetValue(2).ToString();
					Dallenex.Site.Info.Users.User user = new Dallenex.Site.Info.Users.User();
					user.Unique = long.Parse(drData.GetValue(6).ToString());
					user.Username = drData.GetValue(7).ToString();
					Dallenex.Site.Info.Status stat = new Dallenex.Site.Info.Status();
					stat.Unique = long.Parse(drData.GetValue(12).ToString());
					stat.Name = drData.GetValue(13).ToString();

					info.Unique = long.Parse(drData.GetValue(0).ToString());
					info.Category = cate;
					info.Title = drData.GetValue(3).ToString();
					info.Brief = drData.GetValue(4).ToString();
					info.Content = drData.GetValue(5).ToString();
					info.Author = user;
					info.Ip = drData.GetValue(8).ToString();
					info.Reads = long.Parse(drData.GetValue(9).ToString());
					info.Comments = long.Parse(drData.GetValue(10).ToString());
					info.Top = bool.Parse(drData.GetValue(11).ToString());
					info.Status = stat;
					info.Create = DateTime.Parse(drData.GetValue(14).ToString());
					info.Modify = DateTime.Parse(drData.GetValue(15).ToString());

					list.Add(info);
				}
				return list;
			}
			catch
			{
				throw;
			}
			finally
			{
				_Data.CloseReader();
			}
		}

		/// <summary>
		/// 列出所有文章日期
		/// </summary>
		/// <param name="length">长度</param>
		/// <param name="number">编号</param>
		/// <returns>集合</returns>
		public IList GetDates(long length, long number)
		{
			try
			{
				IList list = new ArrayList();
				// Only [Unique] and [Create] are selected because ToDates wraps this query and
				// reads [Create] from it; dropping that column would break the outer query.
				string szSql = "select [Article].[Unique], [Article].[Create] from (([Article]";
				szSql += " inner join [User] on [Article].[Author] = [User].[Unique])";
				szSql += " inner join [Status] on [Article].[Status] = [Status].[Unique])";
				szSql += " where ([Article].[Status] = {0} or [Article].[Status] = {1})";
				szSql += " and ([User].[Status] = {2} or [User].[Status] = {3} or [User].[Status] = {4})";
				szSql += " order by [Article].[Create] desc";
				szSql = string.Format(szSql, ((int)Dallenex.Site.Info.Status.Article.Normal).ToString(), ((int)Dallenex.Site.Info.Status.Article.Hide).ToString(), ((int)Dallenex.Site.Info.Status.User.Normal).ToString(), ((int)Dallenex.Site.Info.Status.User.Validation).ToString(), ((int)Dallenex.Site.Info.Status.User.Lock).ToString());
				// Paging is applied before ToDates. A page is therefore taken over article rows
				// and only then collapsed to distinct days, so a page of articles written on fewer
				// days yields fewer date strings than its length.
				szSql = Convert.ToPager(szSql, length, number);
				szSql = ToDates(szSql);
				OleDbDataReader drData = _Data.GetReader(szSql);
				while (drData.Read())
				{
					// Column 0 of the ToDates query is the [Date] text, so the list holds strings
					// such as year-month-day without zero padding, not DateTime values.
					string szDate = drData.GetValue(0).ToString();

					list.Add(szDate);
				}
				return list;
			}
			catch
			{
				throw;
			}
			finally
			{
				_Data.CloseReader();
			}
		}

		/// <summary>
		/// 列出所有文章日期
		/// </summary>
		/// <param name="category">类别</param>
		/// <param name="length">长度</param>
		/// <param name="number">编号</param>
		/// <returns>集合</returns>
		public IList GetDates(long category, long length, long number)
		{
			try
			{
				IList list = new ArrayList();
				string szSql = "select [Article].[Unique], [Article].[Create] from (([Article]";
				szSql += " inner join [User] on [Article].[Author] = [User].[Unique])";
				szSql += " inner join [Status] on [Article].[Status] = [Status].[Unique])";
				szSql += " where ([Article].[Status] = {0} or [Article].[Status] = {1})";
				szSql += " and ([User].[Status] = {2} or [User].[Status] = {3} or [User].[Status] = {4})";
				// Same as the unfiltered GetDates, with the category id placed as {5}.
				szSql += " and [Article].[Category] = {5}";
				szSql += " order by [Article].[Create] desc";
				szSql = string.Format(szSql, ((int)Dallenex.Site.Info.Status.Article.Normal).ToString(), ((int)Dallenex.Site.Info.Status.Article.Hide).ToString(), ((int)Dallenex.Site.Info.Status.User.Normal).ToString(), ((int)Dallenex.Site.Info.Status.User.Validation).ToString(), ((int)Dallenex.Site.Info.Status.User.Lock).ToString(), category.ToString());
				szSql = Convert.ToPager(szSql, length, number);
				szSql = ToDates(szSql);
				OleDbDataReader drData = _Data.GetReader(szSql);
				while (drData.Read())
				{
					string szDate = drData.GetValue(0).ToString();

					list.Add(szDate);
				}
				return list;
			}
			catch
			{
				throw;
			}
			finally
			{
				_Data.CloseReader();
			}
		}

		/// <summary>
		/// 列出所有文章日期
		/// </summary>
		/// <param name="date">日期</param>
		/// <param name="length">长度</param>
		/// <param name="number">编号</param>
		/// <returns>集合</returns>
		public IList GetDates(DateTime date, long length, long number)
		{
			try
			{
				IList list = new ArrayList();
				// Since the query covers a single day, the result holds at most one distinct date
				// string.
				string szBegin = date.ToString("yyyy-MM-dd") + " 00:00:00";
				string szEnd = date.ToString("yyyy-MM-dd") + " 23:59:59";
				string szSql = "select [Article].[Unique], [Article].[Create] from (([Article]";
				szSql += " inner join [User] on [Article].[Author] = [User].[Unique])";
				szSql += " inner join [Status] on [Article].[Status] = [Status].[Unique])";
				szSql += " where ([Article].[Status] = {0} or [Article].[Status] = {1})";
				szSql += " and ([User].[Status] = {2} or [User].[Status] = {3} or [User].[Status] = {4})";
				szSql += " and [Article].[Create] >= #{5}#";
				szSql += " and [Article].[Create] <= #{6}#";
				szSql += " order by [Article].[Create] desc";
				szSql = string.Format(szSql, ((int)Dallenex.Site.Info.Status.Article.Normal).ToString(), ((int)Dallenex.Site.Info.Status.Article.Hide).ToString(), ((int)Dallenex.Site.Info.Status.User.Normal).ToString(), ((int)Dallenex.Site.Info.Status.User.Validation).ToString(), ((int)Dallenex.Site.Info.Status.User.Lock).ToString(), szBegin, szEnd);
				szSql = Convert.ToPager(szSql, length, number);
				szSql = ToDates(szSql);
				OleDbDataReader drData = _Data.GetReader(szSql);
				while (drData.Read())
				{
					string szDate = drData.GetValue(0).ToString();

					list.Add(szDate);
				}
				return list;
			}
			catch
			{
				throw;
			}
			finally
			{
				_Data.CloseReader();
			}
		}

		/// <summary>
		/// 列出所有文章日期
		/// </summary>
		/// <param name="year">年</param>
		/// <param name="month">月</param>
		/// <returns>集合</returns>
		public IList GetDates(int year, int month)
		{
			try
			{
				IList list = new ArrayList();
				// The start is the first of the month at midnight, built without zero padding. For
				// month m, AddMonths(1) moves to the first of the next month and AddSeconds(-1)
				// steps back to 23:59:59 on the last day of m. This gives the 28th or 29th for
				// February, and for month 12 it stays in the same year.
				string szBegin = year.ToString() + "-" + month.ToString() + "-1 00:00:00";
				// DateTime.Parse reads the text under the current culture and throws if month is
				// outside 1 to 12.
				DateTime date = DateTime.Parse(szBegin);
				date = date.AddMonths(1);
				date = date.AddSeconds(-1);
				// The end bound is written with a 24-hour HH pattern so the last second, 23:59:59,
				// is kept in the SQL literal.
				string szEnd = date.ToString("yyyy-MM-dd HH:mm:ss");
				string szSql = "select [Article].[Unique], [Article].[Create] from (([Article]";
				szSql += " inner join [User] on [Article].[Author] = [User].[Unique])";
				szSql += " inner join [Status] on [Article].[Status] = [Status].[Unique])";
				szSql += " where ([Article].[Status] = {0} or [Article].[Status] = {1})";
				szSql += " and ([User].[Status] = {2} or [User].[Status] = {3} or [User].[Status] = {4})";
				szSql += " and [Article].[Create] >= #{5}#";
				szSql += " and [Article].[Create] <= #{6}#";
				szSql = string.Format(szSql, ((int)Dallenex.Site.Info.Status.Article.Normal).ToString(), ((int)Dallenex.Site.Info.Status.Article.Hide).ToString(), ((int)Dallenex.Site.Info.Status.User.Normal).ToString(), ((int)Dallenex.Site.Info.Status.User.Validation).ToString(), ((int)Dallenex.Site.Info.Status.User.Lock).ToString(), szBegin, szEnd);
				// No paging and no inner order here: every day of the month that has a listed
				// article is returned, and ToDates supplies the descending order.
				szSql = ToDates(szSql);
				OleDbDataReader drData = _Data.GetReader(szSql);
				while (drData.Read())
				{
					string szDate = drData.GetValue(0).ToString();

					list.Add(szDate);
				}
				return list;
			}
			catch
			{
				throw;
			}
			finally
			{
				_Data.CloseReader();
			}
		}

		/// <summary>
		/// 转成日期
		/// </summary>
		/// <param name="value">值</param>
		/// <returns>值</returns>
		private string ToDates(string value)
		{
			try
			{
				// The inner query becomes a derived table; datepart and cstr build an unpadded
				// year-month-day text per article, and distinct collapses articles on the same day
				// into one entry. Any query passed in must expose a [Create] column.
				string szSql = "select distinct cstr(datepart('yyyy', [Create])) + '-' + cstr(datepart('m', [Create])) + '-' + cstr(datepart('d', [Create])) as [Date] from (" + value + ") derivedtbl";
				// The outer select sorts by cdate([Date]) rather than the text, because as strings
				// a day in month 10 would sort before a day in month 9 ("-1" < "-9"), while as
				// dates they order correctly.
				szSql = "select * from (" + szSql + ") derivedtbl order by cdate([Date]) desc";
				return szSql;
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// 获取统计资料
		/// </summary>
		/// <param name="articles">文章数</param>
		/// <param name="reads">阅读数</param>
		/// <param name="comments">评论数</param>
		public void GetStat(out long articles, out long reads, out long comments)
		{
			try
			{
				// Assigning all three outputs first satisfies C#'s rule for out parameters on
				// every path, and -1 is what callers see when no article matches.
				articles = -1;
				reads = -1;
				comments = -1;
				string szSql = "select count(*), sum([Article].[Reads]), sum([Article].[Comments]) from (([Article]";
				szSql += " inner join [User] on [Article].[Author] = [User].[Unique])";
				szSql += " inner join [Status] on [Article].[Status] = [Status].[Unique])";
				szSql += " where ([Article].[Status] = {0} or [Article].[Status] = {1})";
				szSql += " and ([User].[Status] = {2} or [User].[Status] = {3} or [User].[Status] = {4})";
				szSql = string.Format(szSql, ((int)Dallenex.Site.Info.Status.Article.Normal).ToString(), ((int)Dallenex.Site.Info.Status.Article.Hide).ToString(), ((int)Dallenex.Site.Info.Status.User.Normal).ToString(), ((int)Dallenex.Site.Info.Status.User.Validation).ToString(), ((int)Dallenex.Site.Info.Status.User.Lock).ToString());
				OleDbDataReader drData = _Data.GetReader(szSql);
				// An aggregate query without group by always returns exactly one row, so the
				// result of Read is not checked.
				drData.Read();
				// With zero matching articles the sums are null, and parsing them would throw;
				// returning here leaves all three outputs at -1 instead of count 0.
				if (long.Parse(drData.GetValue(0).ToString()) == 0) return;
				articles = long.Parse(drData.GetValue(0).ToString());
				reads = long.Parse(drData.GetValue(1).ToString());
				comments = long.Parse(drData.GetValue(2).ToString());
			}
			catch
			{
				throw;
			}
			finally
			{
				_Data.CloseReader();
			}
		}

		/// <summary>
		/// 获取统计资料
		/// </summary>
		/// <param name="category">类别</param>
		/// <param name="articles">文章数</param>
		/// <param name="reads">阅读数</param>
		/// <param name="comments">评论数</param>
		public void GetStat(long category, out long articles, out long reads, out long comments)
		{
			try
			{
				articles = -1;
				reads = -1;
				comments = -1;
				string szSql = "select count(*), sum([Article].[Reads]), sum([Article].[Comments]) from (([Article]";
				szSql += " inner join [User] on [Article].[Author] = [User].[Unique])";
				szSql += " inner join [Status] on [Article].[Status] = [Status].[Unique])";
				szSql += " where ([Article].[Status] = {0} or [Article].[Status] = {1})";
				szSql += " and ([User].[Status] = {2} or [User].[Status] = {3} or [User].[Status] = {4})";
				// Same statistics restricted to one category; the category id fills {5}.
				szSql += " and [Article].[Category] = {5}";
				szSql = string.Format(szSql, ((int)Dallenex.Site.Info.Status.Article.Normal).ToString(), ((int)Dallenex.Site.Info.Status.Article.Hide).ToString(), ((int)Dallenex.Site.Info.Status.User.Normal).ToString(), ((int)Dallenex.Site.Info.Status.User.Validation).ToString(), ((int)Dallenex.Site.Info.Status.User.Lock).ToString(), category.ToString());
				OleDbDataReader drData = _Data.GetReader(szSql);
				drData.Read();
				if (long.Parse(drData.GetValue(0).ToString()) == 0) return;
				articles = long.Parse(drData.GetValue(0).ToString());
				reads = long.Parse(drData.GetValue(1).ToString());
				comments = long.Parse(drData.GetValue(2).ToString());
			}
			catch
			{
				throw;
			}
			finally
			{
				_Data.CloseReader();
			}
		}

		/// <summary>
		/// 获取统计资料
		/// </summary>
		/// <param name="date">日期</param>
		/// <param name="articles">文章数</param>
		/// <param name="reads">阅读数</param>
		/// <param name="comments">评论数</param>
		public void GetStat(DateTime date, out long articles, out long reads, out long comments)
		{
			try
			{
				articles = -1;
				reads = -1;
				comments = -1;
				string szSql = "select count(*), sum([Article].[Reads]), sum([Article].[Comments]) from (([Article]";
				szSql += " inner join [User] on [Article].[Author] = [User].[Unique])";
				szSql += " inner join [Status] on [Article].[Status] = [Status].[Unique])";
				szSql += " where ([Article].[Status] = {0} or [Article].[Status] = {1})";
				szSql += " and ([User].[Status] = {2} or [User].[Status] = {3} or [User].[Status] = {4})";
				// The time parts are fixed in the template and only the date text is substituted,
				// giving the same inclusive 00:00:00 to 23:59:59 day as GetArticles(DateTime,
				// ...).
				szSql += " and [Article].[Create] >= #{5} 00:00:00#";
				szSql += " and [Article].[Create] <= #{6} 23:59:59#";
				szSql = string.Format(szSql, ((int)Dallenex.Site.Info.Status.Article.Normal).ToString(), ((int)Dallenex.Site.Info.Status.Article.Hide).ToString(), ((int)Dallenex.Site.Info.Status.User.Normal).ToString(), ((int)Dallenex.Site.Info.Status.User.Validation).ToString(), ((int)Dallenex.Site.Info.Status.User.Lock).ToString(), date.ToString("yyyy-MM-dd"), date.ToString("yyyy-MM-dd"));
				OleDbDataReader drData = _Data.GetReader(szSql);
				drData.Read();
				if (long.Parse(drData.GetValue(0).ToString()) == 0) return;
				articles = long.Parse(drData.GetValue(0).ToString());
				reads = long.Parse(drData.GetValue(1).ToString());
				comments = long.Parse(drData.GetValue(2).ToString());
			}
			catch
			{
				throw;
			}
			finally
			{
				_Data.CloseReader();
			}
		}

		/// <summary>
		/// 获取阅读数
		/// </summary>
		/// <param name="unique">文章编号</param>
		/// <returns>阅读数</returns>
		public long GetReads(long unique)
		{
			try
			{
				// Applies the same article and author status filter as the listings, so a hidden
				// article still returns its count, while an article with another status, or an
				// unknown id, does not.
				string szSql = "select [Article].[Reads] from (([Article]";
				szSql += " inner join [User] on [Article].[Author] = [User].[Unique])";
				szSql += " inner join [Status] on [Article].[Status] = [Status].[Unique])";
				szSql += " where ([Article].[Status] = {0} or [Article].[Status] = {1})";
				szSql += " and ([User].[Status] = {2} or [User].[Status] = {3} or [User].[Status] = {4})";
				szSql += " and [Article].[Unique] = {5}";
				szSql = string.Format(szSql, ((int)Dallenex.Site.Info.Status.Article.Normal).ToString(), ((int)Dallenex.Site.Info.Status.Article.Hide).ToString(), ((int)Dallenex.Site.Info.Status.User.Normal).ToString(), ((int)Dallenex.Site.Info.Status.User.Validation).ToString(), ((int)Dallenex.Site.Info.Status.User.Lock).ToString(), unique.ToString());
				// This goes through ExecuteScalar, so no reader is opened and no CloseReader call
				// is needed here.
				object value = _Data.ExecuteScalar(szSql);
				// A null result is reported as -1, which lets callers tell it apart from a real
				// count of 0.
				if (value == null) return -1;
				return long.Parse(value.ToString());
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// 获取评论数
		/// </summary>
		/// <param name="unique">文章编号</param>
		/// <returns>评论数</returns>
		public long GetComments(long unique)
		{
			try
			{
				// Same lookup as GetReads, reading [Comments] instead.
				string szSql = "select [Article].[Comments] from (([Article]";
				szSql += " inner join [User] on [Article].[Author] = [User].[Unique])";
				szSql += " inner join [Status] on [Article].[Status] = [Status].[Unique])";
				szSql += " where ([Article].[Status] = {0} or [Article].[Status] = {1})";
				szSql += " and ([User].[Status] = {2} or [User].[Status] = {3} or [User].[Status] = {4})";
				szSql += " and [Article].[Unique] = {5}";
				szSql = string.Format(szSql, ((int)Dallenex.Site.Info.Status.Article.Normal).ToString(), ((int)Dallenex.Site.Info.Status.Article.Hide).ToString(), ((int)Dallenex.Site.Info.Status.User.Normal).ToString(), ((int)Dallenex.Site.Info.Status.User.Validation).ToString(), ((int)Dallenex.Site.Info.Status.User.Lock).ToString(), unique.ToString());
				object value = _Data.ExecuteScalar(szSql);
				if (value == null) return -1;
				return long.Parse(value.ToString());
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// 列出阅读点击排名
		/// </summary>
		/// <returns>集合</returns>
		public IList GetTopReads()
		{
			try
			{
				IList list = new ArrayList();
				// At most five rows, with the highest read counts first; the ordering is placed
				// after the filter in the SQL text.
				string szSql = "select top 5 [Article].[Unique], [Article].[Title], [Article].[Reads] from (([Article]";
				szSql += " inner join [User] on [Article].[Author] = [User].[Unique])";
				szSql += " inner join [Status] on [Article].[Status] = [Status].[Unique])";
				szSql += " where ([Article].[Status] = {0} or [Article].[Status] = {1})";
				szSql += " and ([User].[Status] = {2} or [User].[Status] = {3} or [User].[Status] = {4})";
				// Articles never read are excluded, so the list can be shorter than five, or
				// empty.
				szSql += " and [Article].[Reads] > 0";
				szSql += " order by [Article].[Reads] desc";
				szSql = string.Format(szSql, ((int)Dallenex.Site.Info.Status.Article.Normal).ToString(), ((int)Dallenex.Site.Info.Status.Article.Hide).ToString(), ((int)Dallenex.Site.Info.Status.User.Normal).ToString(), ((int)Dallenex.Site.Info.Status.User.Validation).ToString(), ((int)Dallenex.Site.Info.Status.User.Lock).ToString());
				OleDbDataReader drData = _Data.GetReader(szSql);
				while (drData.Read())
				{
					// Only id, title and read count are filled; category, author, status and dates
					// stay at their defaults on these objects.
					Dallenex.Site.Info.Blogs.Article info = new Dallenex.Site.Info.Blogs.Article();
					info.Unique = long.Parse(drData.GetValue(0).ToString());
					info.Title = drData.GetValue(1).ToString();
					info.Reads = long.Parse(drData.GetValue(2).ToString());

					list.Add(info);
				}
				return list;
			}
			catch
			{
				throw;
			}
			finally
			{
				_Data.CloseReader();
			}
		}

		/// <summary>
		/// 列出评论数排名
		/// </summary>
		/// <returns>集合</returns>
		public IList GetTopComments()
		{
			try
			{
				IList list = new ArrayList();
				string szSql = "select top 5 [Article].[Unique], [Article].[Title], [Article].[Comments] from (([Article]";
				szSql += " inner join [User] on [Article].[Author] = [User].[Unique])";
				szSql += " inner join [Status] on [Article].[Status] = [Status].[Unique])";
				szSql += " where ([Article].[Status] = {0} or [Article].[Status] = {1})";
				szSql += " and ([User].[Status] = {2} or [User].[Status] = {3} or [User].[Status] = {4})";
				// Articles without comments are left out, so fewer than five, or no entries, may
				// be returned.
				szSql += " and [Article].[Comments] > 0";
				szSql += " order by [Article].[Comments] desc";
				szSql = string.Format(szSql, ((int)Dallenex.Site.Info.Status.Article.Normal).ToString(), ((int)Dallenex.Site.Info.Status.Article.Hide).ToString(), ((int)Dallenex.Site.Info.Status.User.Normal).ToString(), ((int)Dallenex.Site.Info.Status.User.Validation).ToString(), ((int)Dallenex.Site.Info.Status.User.Lock).ToString());
				OleDbDataReader drData = _Data.GetReader(szSql);
				while (drData.Read())
				{
					Dallenex.Site.Info.Blogs.Article info = new Dallenex.Site.Info.Blogs.Article();
					info.Unique = long.Parse(drData.GetValue(0).ToString());
					info.Title = drData.GetValue(1).ToString();
					info.Comments = long.Parse(drData.GetValue(2).ToString());

					list.Add(info);
				}
				return list;
			}
			catch
			{
				throw;
			}
			finally
			{
				// As in every reader-based method, the provider's reader is closed here whether
				// the loop finishes or throws.
				_Data.CloseReader();
			}
		}
	}
}
