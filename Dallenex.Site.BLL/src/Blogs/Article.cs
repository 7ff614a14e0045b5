/*
 * Business-layer entry points for blog articles, each wrapping one or more DAL.Blogs.Article calls
 * in its own connection and transaction: open, begin, call, commit, and on any exception roll back
 * and rethrow, with the connection closed in finally. Insert first takes a key from the article
 * counter through SetUnique on the same provider. The paging overloads read a page of rows, a
 * total count from GetStat and, in three of them, a date list from GetDates, all before one
 * commit. GetStat also yields reads and comments totals, but only the public GetStat overloads
 * return them.
 */
using System;
using System.Collections;
using Dallenex.Site.Info;
using Dallenex.Site.Info.Blogs;
using Dallenex.Site.Data;

namespace Dallenex.Site.BLL.Blogs
{
	/// <summary>
	/// Article 的摘要说明。
	/// </summary>
	public class Article
	{
		/// <summary>
		/// 插入文章。
		/// </summary>
		/// <param name="info">要插入的信息。</param>
		public void Insert( Info.Blogs.Article info )
		{
			// Every method creates its own Provider, so no two of these calls share a connection
			// or a transaction, and a caller cannot group them into one unit of work.
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();

				// The key is the counter after SetUnique's bump: a counter of 9 becomes 10 and the
				// article is inserted with Unique 10.
				long unique = this.SetUnique( data );
				info.Unique = unique + 1;
				DAL.Blogs.Article dal = new DAL.Blogs.Article( data );
				dal.Insert( info );

				data.CommitTransaction();
			}
			catch
			{
				// The rollback is issued on the provider that also carried the counter update,
				// then the original exception is rethrown.
				data.RollbackTransaction();

				throw;
			}
			finally
			{
				data.CloseConnection();
			}
		}

		/// <summary>
		/// 生成并设置 Unique 表对应数据库信息。
		/// </summary>
		private long SetUnique( Provider data )
		{
			try
			{
				DAL.Unique uniqueDb = new DAL.Unique( data );
				// Reads the article counter inside the caller's open transaction.
				long unique = uniqueDb.GetValue( Unique.Table.Article );

				Unique info = new Unique();
				info.Name = Unique.Table.Article;
				info.Value = unique + 1;
				// The bumped value is written before returning, so a second insert reads 10 and
				// gets 11.
				uniqueDb.Update( info );

				return unique;
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// 更新文章。
		/// </summary>
		/// <param name="info">要更新的信息。</param>
		public void Update( Info.Blogs.Article info )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.Blogs.Article dal = new DAL.Blogs.Article( data );
				dal.Update( info );

				data.CommitTransaction();
			}
			catch
			{
				data.RollbackTransaction();

				throw;
			}
			finally
			{
				data.CloseConnection();
			}
		}

		/// <summary>
		/// 增加阅读数。
		/// </summary>
		/// <param name="unique">文章编号。</param>
		public void AddReads( long unique )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.Blogs.Article dal = new DAL.Blogs.Article( data );

				// No existence check happens here; the article number goes straight to the DAL,
				// which decides what an unknown number does.
				dal.AddReads( unique );

				data.CommitTransaction();
			}
			catch
			{
				data.RollbackTransaction();

				throw;
			}
			finally
			{
				data.CloseConnection();
			}
		}

		/// <summary>
		/// 增加评论数。
		/// </summary>
		/// <param name="unique">文章编号。</param>
		public void AddComments( long unique )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.Blogs.Article dal = new DAL.Blogs.Article( data );

				// Runs in its own transaction; Comment.Insert in this layer does not call it.
				dal.AddComments( unique );

				data.CommitTransaction();
			}
			catch
			{
				data.RollbackTransaction();

				throw;
			}
			finally
			{
				data.CloseConnection();
			}
		}

		/// <summary>
		/// 获取文章信息。
		/// </summary>
		/// <param name="unique">唯一编号。</param>
		/// <returns>文章信息。</returns>
		public Info.Blogs.Article GetArticle( long unique )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.Blogs.Article dal = new DAL.Blogs.Article( data );
				// Whatever the DAL returns for an unknown number is passed back unchanged.
				Info.Blogs.Article info = dal.GetArticle( unique );
				

				data.CommitTransaction();

				return info;
			}
			catch
			{
				data.RollbackTransaction();

				throw;
			}
			finally
			{
				data.CloseConnection();
			}
		}

		/// <summary>
		/// 获取文章分页结果。
		/// </summary>
		/// <param name="length">每页显示文章数。</param>
		/// <param name="number">显示页数。</param>
		/// <param name="count">文章数。</param>
		/// <returns>分页结果。</returns>
		public IList GetArticles( long length, long number,
			out long count )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.Blogs.Article dal = new DAL.Blogs.Article( data );
				// The page is read before the totals, both on this connection and inside one
				// transaction that is committed only after both succeed.
				IList list = dal.GetArticles( length, number );
				long reads, comments;
				// GetStat always fills three totals, but only the article count leaves this
				// method; reads and comments are dropped.
				dal.GetStat( out count, out reads, out comments );

				data.CommitTransaction();

				return list;
			}
			catch
			{
				data.RollbackTransaction();

				throw;
			}
			finally
			{
				data.CloseConnection();
			}
		}

		/// <summary>
		/// 获取文章分页结果。
		/// </summary>
		/// <param name="length">每页显示文章数。</param>
		/// <param name="number">显示页数。</param>
		/// <param name="count">文章数。</param>
		/// <param name="dates">有文章的月日期。</param>
		/// <returns>分页结果。</returns>
		public IList GetArticles( long length, long number,
			out long count, out IList dates )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.Blogs.Article dal = new DAL.Blogs.Article( data );
				// This overload adds a date list to the first one; the page and count are fetched
				// exactly as there.
				IList list = dal.GetArticles( length, number );
				long reads, comments;
				dal.GetStat( out count, out reads, out comments );

				// GetDates receives the same length and number as the page query.
				dates = dal.GetDates( length, number );

				data.CommitTransaction();

				return list;
			}
			catch
			{
				data.RollbackTransaction();

				throw;
			}
			finally
			{
				data.CloseConnection();
			}
		}

		/// <summary>
		/// 获取文章分页结果。
		/// </summary>
		/// <param name="category">文章类型。</param>
		/// <param name="length">每页显示文章数。</param>
		/// <param name="number">显示页数。</param>
		/// <param name="count">文章数。</param>
		/// <param name="dates">有文章的月日期。</param>
		/// <returns>分页结果。</returns>
		public IList GetArticles( long category, long length, long number,
			out long count, out IList dates )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.Blogs.Article dal = new DAL.Blogs.Article( data );
				// The category goes to the page query, the totals and the dates alike, so count
				// comes from the category overload of GetStat rather than the site-wide one.
				IList list = dal.GetArticles( category, length, number );
				long reads, comments;
				dal.GetStat( category, out count, out reads, out comments );

				dates = dal.GetDates( category, length, number );

				data.CommitTransaction();

				return list;
			}
			catch
			{
				data.RollbackTransaction();

				throw;
			}
			finally
			{
				data.CloseConnection();
			}
		}

		/// <summary>
		/// 获取文章分页结果。
		/// </summary>
		/// <param name="date">文章日期，以月为单位。</param>
		/// <param name="length">每页显示文章数。</param>
		/// <param name="number">显示页数。</param>
		/// <param name="count">文章数。</param>
		/// <param name="dates">有文章的月日期。</param>
		/// <returns>分页结果。</returns>
		public IList GetArticles( DateTime date, long length, long number,
			out long count, out IList dates )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.Blogs.Article dal = new DAL.Blogs.Article( data );
				// The date selects a day. The list, count and dates are all filtered by it.
				IList list = dal.GetArticles( date, length, number );
				long reads, comments;
				// The date overloads are used for all three calls, so list, count and dates share
				// one filter.
				dal.GetStat( date, out count, out reads, out comments );

				dates = dal.GetDates( date, length, number );

				data.CommitTransaction();

				return list;
			}
			catch
			{
				data.RollbackTransaction();

				throw;
			}
			finally
			{
				data.CloseConnection();
			}
		}

		/// <summary>
		/// 获取文章日期分页结果。
		/// </summary>
		/// <param name="year">年。</param>
		/// <param name="month">月。</param>
		public IList GetDates( int year, int month )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.Blogs.Article dal = new DAL.Blogs.Article( data );
				// Takes a year and month directly and returns only the DAL's date list, with no
				// page or count.
				IList list = dal.GetDates( year, month );

				data.CommitTransaction();

				return list;
			}
			catch
			{
				data.RollbackTransaction();

				throw;
			}
			finally
			{
				data.CloseConnection();
			}
		}

		/// <summary>
		/// Site-wide totals come from a single DAL call. If it throws, the exception reaches the
		/// caller and the out values are never seen.
		/// </summary>
		public void GetStat( out long articles, out long reads, out long comments )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.Blogs.Article dal = new DAL.Blogs.Article( data );
				dal.GetStat( out articles, out reads, out comments );

				data.CommitTransaction();
			}
			catch
			{
				data.RollbackTransaction();

				throw;
			}
			finally
			{
				data.CloseConnection();
			}
		}

		/// <summary>
		/// Gives the same three totals narrowed by category. The category overload of GetArticles
		/// reads its count through the same DAL method.
		/// </summary>
		public void GetStat( long category, out long articles, out long reads, out long comments )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.Blogs.Article dal = new DAL.Blogs.Article( data );
				dal.GetStat( category, out articles, out reads, out comments );

				data.CommitTransaction();
			}
			catch
			{
				data.RollbackTransaction();

				throw;
			}
			finally
			{
				data.CloseConnection();
			}
		}

		/// <summary>
		/// Same totals, limited to the day of the given date.
		/// </summary>
		public void GetStat( DateTime date, out long articles, out long reads, out long comments )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.Blogs.Article dal = new DAL.Blogs.Article( data );
				dal.GetStat( date, out articles, out reads, out comments );

				data.CommitTransaction();
			}
			catch
			{
				data.RollbackTransaction();

				throw;
			}
			finally
			{
				data.CloseConnection();
			}
		}

		/// <summary>
		/// 按文章编号获取文章阅读数。
		/// </summary>
		/// <param name="unique">文章编号。</param>
		/// <returns>阅读数。</returns>
		public long GetReads( long unique )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();

				DAL.Blogs.Article dal = new DAL.Blogs.Article( data );
				// Reads only the read counter for one article, in a transaction separate from
				// AddReads.
				long reads = dal.GetReads( unique );

				data.CommitTransaction();

				return reads;
			}
			catch
			{
				data.RollbackTransaction();

				throw;
			}
			finally
			{
				data.CloseConnection();
			}
		}

		/// <summary>
		/// 按唯一编号获取文章评论数。
		/// </summary>
		/// <param name="unique">唯一编号。</param>
		/// <returns>评论数。</returns>
		public long GetComments( long unique )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();

				DAL.Blogs.Article dal = new DAL.Blogs.Article( data );
				// Counterpart of GetReads for the comment counter.
				long comments = dal.GetComments( unique );

				data.CommitTransaction();

				return comments;
			}
			catch
			{
				data.RollbackTransaction();

				throw;
			}
			finally
			{
				data.CloseConnection();
			}
		}

		/// <summary>
		/// 获取阅读数榜。
		/// </summary>
		/// <returns>阅读数榜。</returns>
		public IList GetTopReads()
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();

				DAL.Blogs.Article dal = new DAL.Blogs.Article( data );
				// The DAL decides how many articles the ranking holds and how it is ordered.
				IList list = dal.GetTopReads();

				data.CommitTransaction();

				return list;
			}
			catch
			{
				data.RollbackTransaction();

				throw;
			}
			finally
			{
				data.CloseConnection();
			}
		}

		/// <summary>
		/// 获取评论数榜。
		/// </summary>
		public IList GetTopComments()
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();

				DAL.Blogs.Article dal = new DAL.Blogs.Article( data );
				// Same wrapper as GetTopReads, over the DAL's comment ranking.
				IList list = dal.GetTopComments();

				data.CommitTransaction();

				return list;
			}
			catch
			{
				data.RollbackTransaction();

				throw;
			}
			finally
			{
				data.CloseConnection();
			}
		}
	}
}
