using System.Web.UI;
using System.Data.OleDb;

using Dallenex.Site.Common;

namespace Dallenex.Site.Data
{
    /// <summary>
    /// Supplies methods for a Connected architecture
    /// </summary>
    public class Provider
    {
        #region Members
        /// <summary>
        /// One connection, transaction and reader per instance; every command below runs on these
        /// shared fields, so an instance serves one sequence of calls at a time.
        /// </summary>
        private OleDbConnection _Connection;
        private OleDbTransaction _Transaction;
        private OleDbDataReader _Reader;
        #endregion

        #region Methods

        #region Connection

        /// <summary>
        /// Open a connection to the database
        /// </summary>
        public void OpenConnection()
        {
            try
            {                
                // The Jet 4.0 provider exists only for 32-bit processes.
                string info = "Provider=Microsoft.Jet.OLEDB.4.0;";
                // With Parent "C:\site" and Filename "content.mdb" this gives Data
                // Source=C:\site\databases\content.mdb.
                info += string.Format( "Data Source={0}\\databases\\{1};",Parameter.Parent,Parameter.Filename );

                // Each call builds a new connection and overwrites the field.
                _Connection = new OleDbConnection( info );
                _Connection.Open();
            }
            catch { throw; }
        }

        /// <summary>
        /// Close a connection to the database
        /// </summary>
        public void CloseConnection()
        {
            try
            {
                // Throws NullReferenceException if OpenConnection was never called.
                if ( _Connection.State != System.Data.ConnectionState.Closed )
                {
                    _Connection.Close();
                }
            }
            catch { throw; }
        }
        #endregion

        #region Transaction

        /// <summary>
        /// Start a new database transaction
        /// </summary>
        public void BeginTransaction()
        {
            try
            {
                // Needs an open connection; commands created afterwards pass this transaction.
                _Transaction = _Connection.BeginTransaction();
            }
            catch { throw; }
        }

        /// <summary>
        /// Commit a database transaction
        /// </summary>
        public void CommitTransaction()
        {
            try
            {
                _Transaction.Commit();
                _Transaction = null;
            }
            catch { throw; }
        }

        /// <summary>
        /// Rollback a database transaction
        /// </summary>
        public void RollbackTransaction()
        {
            try
            {
                _Transaction.Rollback();
                _Transaction = null;
            }
            catch { throw; }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Execute a database non-query statement
        /// </summary>
        /// <param name="sql">SQL Statement to process</param>
        public int ExecuteNonQuery(string sql)
        {
            try
            {
                // Before BeginTransaction, and after a commit or rollback, the transaction is null,
                // so the command runs outside any transaction.
                OleDbCommand command = new OleDbCommand( sql, _Connection, _Transaction );
                return command.ExecuteNonQuery();
            }
            catch { throw; }
        }

        /// <summary>
        /// Execute a database scalar
        /// </summary>
        /// <param name="sql">SQL Statement to process</param>
        public object ExecuteScalar(string sql)
        {
            try
            {
                OleDbCommand command = new OleDbCommand( sql, _Connection, _Transaction );
                return command.ExecuteScalar();
            }
            catch { throw; }
        }

        /// <summary>
        /// Get an OleDbDataReader Reader
        /// </summary>
        public OleDbDataReader GetReader(string sql)
        {
            try
            {
                OleDbCommand command = new OleDbCommand( sql, _Connection, _Transaction );
                // Only the most recent reader is kept, so CloseReader closes only that one.
                _Reader = command.ExecuteReader();
                return _Reader;
            }
            catch { throw; }
        }

        /// <summary>
        /// Close a database Reader
        /// </summary>
        public void CloseReader()
        {
            try
            {
                if ( !_Reader.IsClosed )
                {
                    _Reader.Close();
                }
            }
            catch { throw; }
        }
        #endregion
        #endregion
    }
}
