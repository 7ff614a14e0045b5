/*
 * Business-layer operations for blog comments, each run in its own connection and transaction. A
 * new Provider is opened, a transaction begun, one DAL.Blogs.Comment call made and committed, and
 * the connection closed in finally. Any exception causes a rollback and is rethrown. Insert draws
 * its key from the comment counter through SetUnique on the same provider, so both writes share
 * the transaction.
 */
using System.Collections;
using Dallenex.Site.Info;
using Dallenex.Site.Info.Blogs;
using Dallenex.Site.Data;

namespace Dallenex.Site.BLL.Blogs
{
	/// <summary>
	/// Comment 的摘要说明。
	/// </summary>
	public class Comment
	{
		/// <summary>
		/// 插入评论信息，包括评论回复信息。
		/// </summary>
		public void Insert( Info.Blogs.Comment info )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();

				// With the counter at 0, SetUnique returns 0 and stores 1, so the comment gets
				// Unique 1. After each successful insert the counter equals the last key given.
				long unique = this.SetUnique( data );
				info.Unique = unique + 1;
				DAL.Blogs.Comment dal = new DAL.Blogs.Comment( data );
				dal.Insert( info );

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
		/// 生成并设置 Unique 表对应数据库信息。
		/// </summary>
		private long SetUnique( Provider data )
		{
			try
			{
				DAL.Unique uniqueDb = new DAL.Unique( data );
				long unique = uniqueDb.GetValue( Unique.Table.Comment );

				Unique info = new Unique();
				info.Name = Unique.Table.Comment;
				info.Value = unique + 1;
				uniqueDb.Update( info );

				return unique;
			}
			catch
			{
				// Rethrows unchanged, leaving the rollback to Insert's catch.
				throw;
			}
		}

		/// <summary>
		/// 更新信息。
		/// </summary>
		public void Update( Info.Blogs.Comment info )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.Blogs.Comment dal = new DAL.Blogs.Comment( data );
				// The whole object goes to the DAL, which decides which fields are written.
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
		/// 获取评论。
		/// </summary>
		public Info.Blogs.Comment GetComment( long unique )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.Blogs.Comment dal = new DAL.Blogs.Comment( data );
				// Returned as the DAL builds it; no check is made for a missing comment.
				Info.Blogs.Comment info = dal.GetComment( unique );
				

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
		/// 获取某文章评论，包括回复信息。
		/// </summary>
		public IList GetComments( long article )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();

				DAL.Blogs.Comment dal = new DAL.Blogs.Comment( data );
				// Returns the comments of the given article, not a count.
				IList list = dal.GetComments( article );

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
		/// 获取最新评论列表。
		/// </summary>
		public IList GetLastComments()
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();

				DAL.Blogs.Comment dal = new DAL.Blogs.Comment( data );
				// The DAL sets the size and order of the latest-comments list.
				IList list = dal.GetLastComments();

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
