/*
 * Business-layer operations for news items, each run in its own connection and transaction through
 * a new Provider. Success commits, any exception rolls back and is rethrown, and the connection is
 * closed in finally. Insert obtains its key from the news counter through SetUnique on the same
 * provider before handing the record to DAL.General.News. GetNewses combines a page with a total
 * count in one transaction; the remaining reads are single DAL calls.
 */
using System.Collections;
using Dallenex.Site.Data;
using Dallenex.Site.Info;
using Dallenex.Site.Info.General;

namespace Dallenex.Site.BLL.General
{
	/// <summary>
	/// Summary description for News.
	/// </summary>
	public class News
	{
		/// <summary>
		/// Assigns info.Unique before the insert, overwriting any value the caller set.
		/// </summary>
		public void Insert( Info.General.News info )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();

				// SetUnique returns the counter before the bump, so a counter of 3 gives this item
				// Unique 4.
				long unique = this.SetUnique( data );
				info.Unique = unique + 1;
				DAL.General.News dal = new DAL.General.News( data );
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
		/// Reads the news counter, stores it plus one and returns the old value. It opens no
		/// connection itself and must run inside the caller's open transaction.
		/// </summary>
		private long SetUnique( Provider data )
		{
			try
			{
				DAL.Unique uniqueDb = new DAL.Unique( data );
				long unique = uniqueDb.GetValue( Unique.Table.News );

				Unique info = new Unique();
				info.Name = Unique.Table.News;
				info.Value = unique + 1;
				uniqueDb.Update( info );

				return unique;
			}
			catch
			{
				throw;
			}
		}
		
		/// <summary>
		/// Passes the whole object to the DAL in its own transaction.
		/// </summary>
		public void Update( Info.General.News info )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.General.News dal = new DAL.General.News( data );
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
		/// 获取消息。
		/// </summary>
		public Info.General.News GetNews( long unique )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.General.News dal = new DAL.General.News( data );
				Info.General.News info = dal.GetNews( unique );
				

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
		/// 获取消息分页结果。
		/// </summary>
		/// <param name="length">每页显示消息数。</param>
		/// <param name="number">显示页数。</param>
		/// <param name="count">消息数。</param>
		/// <returns>分页结果。</returns>
		public IList GetNewses( long length, long number,
			out long count )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();

				DAL.General.News dal = new DAL.General.News( data );
				IList list = dal.GetNewses( length, number );
				// Total over all news, unaffected by the paging arguments.
				dal.GetStat( out count );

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
		/// 获取最新消息列表。
		/// </summary>
		public IList GetLastNewses()
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();

				DAL.General.News dal = new DAL.General.News( data );
				IList list = dal.GetLastNewses();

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
		/// 获取过期消息列表。
		/// </summary>
		public IList GetExpireNewses()
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();

				DAL.General.News dal = new DAL.General.News( data );
				// Same wrapper as GetLastNewses, over the DAL's expired-news query.
				IList list = dal.GetExpireNewses();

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
