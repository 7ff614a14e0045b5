/*
 * Two transaction-wrapped calls into DAL.Parameter, each with its own Provider: Visit commits
 * whatever the DAL's Visit does, and GetParameter reads the parameter record.
 */
using Dallenex.Site.Data;

namespace Dallenex.Site.BLL
{
	/// <summary>
	/// Parameter 的摘要说明。
	/// </summary>
	public class Parameter
	{
		/// <summary>
		/// Commits the DAL's Visit; a failure rolls back and is rethrown to the caller.
		/// </summary>
		public void Visit()
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.Parameter dal = new DAL.Parameter( data );
				dal.Visit();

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

		public Info.Parameter GetParameter()
		{
			Provider data;
			data = new Provider();

			try
			{
				data.OpenConnection();
				data.BeginTransaction();
				
				DAL.Parameter dal = new DAL.Parameter( data );
				Info.Parameter info = dal.GetParameter();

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
