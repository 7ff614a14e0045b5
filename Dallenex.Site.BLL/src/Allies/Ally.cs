/*
 * Each public method wraps ally data calls in a per-call transaction. It builds its own Provider,
 * opens a connection, begins a transaction, runs one DAL.Allies.Ally operation and commits. Any
 * exception triggers a rollback and is rethrown, and the connection is closed in finally either
 * way. Insert first takes a key from the shared Unique counter through SetUnique on the same
 * provider, so the counter update and the row insert sit in one transaction.
 */
using System.Collections;
using Dallenex.Site.Info;
using Dallenex.Site.Info.Allies;
using Dallenex.Site.Data;

namespace Dallenex.Site.BLL.Allies
{
	/// <summary>
	/// Ally 的摘要说明。
	/// </summary>
	public class Ally
	{
		/// <summary>
		/// 插入友站。
		/// </summary>
		public void Insert( Info.Allies.Ally info )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();

				// SetUnique hands back the counter as it was and stores it plus one. Adding one
				// here makes the key equal the stored counter, e.g. 41 becomes 42 in both.
				long unique = this.SetUnique( data );
				info.Unique = unique + 1;
				DAL.Allies.Ally dal = new DAL.Allies.Ally( data );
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
				long unique = uniqueDb.GetValue( Unique.Table.Ally );

				Unique info = new Unique();
				info.Name = Unique.Table.Ally;
				info.Value = unique + 1;
				uniqueDb.Update( info );

				// The caller adds one because this returns the old value rather than the new one.
				return unique;
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// 更新友站。
		/// </summary>
		public void Update( Info.Allies.Ally info )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.Allies.Ally dal = new DAL.Allies.Ally( data );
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
		/// 获取友站。
		/// </summary>
		public Info.Allies.Ally GetAlly( long unique )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.Allies.Ally dal = new DAL.Allies.Ally( data );
				Info.Allies.Ally info = dal.GetAlly( unique );
				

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
		/// 获取所有友站列表。
		/// </summary>
		public IList GetAllies()
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();

				DAL.Allies.Ally dal = new DAL.Allies.Ally( data );
				IList list = dal.GetAllies();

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
