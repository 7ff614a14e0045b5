/*
 * Business-layer operations for links, each using its own Provider: open the connection, begin a
 * transaction, run DAL.General.Link calls and commit. On any exception they roll back and rethrow,
 * and the connection is closed in finally. Insert takes a new key from the link counter through
 * SetUnique on that provider, so the counter bump and the insert share one transaction. GetLinks
 * pairs a page of links with a total count read in the same transaction; the other list methods
 * are single DAL reads.
 */
using System.Collections;
using Dallenex.Site.Info;
using Dallenex.Site.Info.General;
using Dallenex.Site.Data;

namespace Dallenex.Site.BLL.General
{
	/// <summary>
	/// Link 的摘要说明。
	/// </summary>
	public class Link
	{
		/// <summary>
		/// 插入链接。
		/// </summary>
		public void Insert( Info.General.Link info )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();

				// The key is the counter plus one, matching what SetUnique just stored: a counter
				// of 5 yields link 6 and a stored 6.
				long unique = this.SetUnique( data );
				info.Unique = unique + 1;
				DAL.General.Link dal = new DAL.General.Link( data );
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
				long unique = uniqueDb.GetValue( Unique.Table.Link );

				Unique info = new Unique();
				info.Name = Unique.Table.Link;
				// Storing the old value plus one reserves the key the caller is about to use.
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
		/// 更新链接。
		/// </summary>
		public void Update( Info.General.Link info )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.General.Link dal = new DAL.General.Link( data );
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
		/// 获取链接。
		/// </summary>
		public Info.General.Link GetLink( long unique )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.General.Link dal = new DAL.General.Link( data );
				// Returned unchanged from the DAL.
				Info.General.Link info = dal.GetLink( unique );
				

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
		/// 获取链接分页结果。
		/// </summary>
		/// <param name="length">每页显示链接数。</param>
		/// <param name="number">显示页数。</param>
		/// <param name="count">链接数。</param>
		/// <returns>分页结果。</returns>
		public IList GetLinks( long length, long number,
			out long count )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();

				DAL.General.Link dal = new DAL.General.Link( data );
				IList list = dal.GetLinks( length, number );
				// The count takes no paging arguments, so it covers all links and lets a caller
				// derive the page total, e.g. 23 links at 10 per page gives 3 pages.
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
		/// 获取最新链接列表。
		/// </summary>
		public IList GetLastLinks()
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();

				DAL.General.Link dal = new DAL.General.Link( data );
				// The latest, expired and error lists each come from a dedicated DAL query, and
				// the DAL decides what qualifies for each.
				IList list = dal.GetLastLinks();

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
		/// 获取过期链接列表。
		/// </summary>
		public IList GetExpireLinks()
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();

				DAL.General.Link dal = new DAL.General.Link( data );
				// Same wrapper as GetLastLinks, over the DAL's expired-link query.
				IList list = dal.GetExpireLinks();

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
		/// 获取异常链接列表。
		/// </summary>
		public IList GetErrorLinks()
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();

				DAL.General.Link dal = new DAL.General.Link( data );
				// Same wrapper, over the DAL's error-link query.
				IList list = dal.GetErrorLinks();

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
