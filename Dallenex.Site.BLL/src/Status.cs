/*
 * Reads the status list for the given Info.Type.Status through DAL.Status inside its own
 * connection and transaction, rolling back and rethrowing on failure and always closing the
 * connection.
 */
using System;
using System.Collections;
using Dallenex.Site.Data;

namespace Dallenex.Site.BLL
{
	/// <summary>
	/// Status 的摘要说明。
	/// </summary>
	public class Status
	{
		public IList GetStatuses( Info.Type.Status type )
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();

				DAL.Status dal = new DAL.Status( data );
				IList info = dal.GetStatuses( type );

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
	}
}
