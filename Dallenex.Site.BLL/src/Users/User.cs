/*
 * Business-layer operations for users, each a separate unit of work. A new Provider is opened, a
 * transaction begun, one or two DAL.Users.User calls made and the transaction committed. Any
 * exception is rolled back and rethrown, and the connection is closed in finally. Insert takes its
 * key from the user counter through SetUnique on the same provider. Validation calls the DAL's
 * Validation and then looks the user up by Code in that same transaction, so the lookup runs after
 * it and before the commit. The existence checks take either a raw value or a whole User object
 * and pass it straight to the DAL.
 */
using System;
using System.Collections;
using Dallenex.Site.Info;
using Dallenex.Site.Info.Users;
using Dallenex.Site.Data;

namespace Dallenex.Site.BLL.Users
{
	/// <summary>
	/// User 的摘要说明。
	/// </summary>
	public class User
	{
		/// <summary>
		/// 插入信息。
		/// </summary>
		public void Insert( Info.Users.User info )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();

				// A counter of 99 becomes 100 and the user is inserted with Unique 100.
				long unique = this.SetUnique( data );
				info.Unique = unique + 1;
				DAL.Users.User dal = new DAL.Users.User( data );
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
				long unique = uniqueDb.GetValue( Unique.Table.User );

				Unique info = new Unique();
				info.Name = Unique.Table.User;
				info.Value = unique + 1;
				uniqueDb.Update( info );

				return unique;
			}
			catch
			{
				// Rethrows unchanged so Insert's catch performs the rollback.
				throw;
			}
		}

		/// <summary>
		/// 更新信息。
		/// </summary>
		public void Update( Info.Users.User info )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.Users.User dal = new DAL.Users.User( data );
				// Update, Login and Password each pass the whole object to a different DAL method
				// in separate transactions.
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
		/// 更新最后登录信息。
		/// </summary>
		public void Login( Info.Users.User info )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();

				DAL.Users.User dal = new DAL.Users.User( data );
				// Login writes through the DAL in its own transaction, separate from any GetUser
				// call used to find the user.
				dal.Login( info );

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
		/// 验证email。
		/// </summary>
		public Info.Users.User Validation( string value )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				DAL.Users.User dal = new DAL.Users.User( data );
				// Runs before the lookup below, on the same connection and transaction, so the
				// lookup reads the state left by this call before it is committed.
				dal.Validation( value );

				// The same value is looked up as the validation code.
				Info.Users.User info = dal.GetUser( value, DAL.Users.User.Type.Code );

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
		/// 修改密码。
		/// </summary>
		public void Password( Info.Users.User info )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				DAL.Users.User dal = new DAL.Users.User( data );
				// The object goes to the DAL unchanged; no checking is done here.
				dal.Password( info );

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
		/// 判断用户名是否被占用。
		/// </summary>
		public bool IsUserExisted( string username )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.Users.User dal = new DAL.Users.User( data );
				// The string and object overloads of IsUserExisted reach different DAL overloads,
				// and the DAL decides which fields the object form compares.
				bool existed = dal.IsUserExisted( username );

				data.CommitTransaction();

				return existed;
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
		/// 判断用户名是否被占用。
		/// </summary>
		public bool IsUserExisted( Info.Users.User info )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.Users.User dal = new DAL.Users.User( data );
				bool existed = dal.IsUserExisted( info );

				data.CommitTransaction();

				return existed;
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
		/// 判断 Email 是否被占用。
		/// </summary>
		public bool IsEmailExisted( string email )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.Users.User dal = new DAL.Users.User( data );
				// As with IsUserExisted, the string and object forms map to separate DAL
				// overloads.
				bool existed = dal.IsEmailExisted( email );

				data.CommitTransaction();

				return existed;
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
		/// 判断 Email 是否被占用。
		/// </summary>
		public bool IsEmailExisted( Info.Users.User info )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.Users.User dal = new DAL.Users.User( data );
				bool existed = dal.IsEmailExisted( info );

				data.CommitTransaction();

				return existed;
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
		/// 根据唯一编号获取用户信息。
		/// </summary>
		public Info.Users.User GetUser( long unique )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.Users.User dal = new DAL.Users.User( data );
				// Lookup by key; for a missing user this returns whatever the DAL returns.
				Info.Users.User info = dal.GetUser( unique );
				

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
		/// 根据用户名和密码获取用户信息。
		/// </summary>
		public Info.Users.User GetUser( string username, string password )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.Users.User dal = new DAL.Users.User( data );
				// The DAL matches the username and password and decides what a failed match
				// returns.
				Info.Users.User info = dal.GetUser( username, password );
				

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
		/// type chooses which field value is matched against. Validation uses it with Code.
		/// </summary>
		public Info.Users.User GetUser( string value, DAL.Users.User.Type type )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.Users.User dal = new DAL.Users.User( data );
				// Each call opens its own transaction, so Validation calls the DAL's GetUser
				// directly rather than this public method to stay within its own transaction.
				Info.Users.User info = dal.GetUser( value, type );
				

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
		/// 获取用户分页结果。
		/// </summary>
		/// <param name="length">每页显示用户数。</param>
		/// <param name="number">显示页数。</param>
		/// <param name="count">用户数。</param>
		/// <returns>分页结果。</returns>
		public IList GetUsers( long length, long number, out long count )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.Users.User dal = new DAL.Users.User( data );
				// The page is read first, then the all-user total from GetStat, which takes no
				// paging arguments; both run before the single commit.
				IList list = dal.GetUsers( length, number );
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
	}
}
