/*
 * Keeps the site-wide [Parameter] record through a Provider. Visit adds one to the stored Visit
 * counter, and GetParameter reads Start and Visit back into an entity.
 */
using System;
using Dallenex.Site.Data;

namespace Dallenex.Site.DAL {
    /// <summary>
    /// 参数 DAL 类
    /// </summary>
    public class Parameter {
        private Provider _Data;

        /// <summary>
        /// 实例化 Parameter 类
        /// </summary>
        /// <param name="data">数据访问对象</param>
        public Parameter(Provider data) {
            try {
                _Data = data;
            } catch {
                throw;
            }
        }

        /// <summary>
        /// 修改参数
        /// </summary>
        public void Visit() {
            try {
                string cmdText = "update [Parameter] set";
                // The increment runs inside SQL, so no prior read is needed; with no where clause,
                // every row in [Parameter] is incremented.
                cmdText += " [Visit] = [Visit] + 1";
                _Data.ExecuteNonQuery(cmdText);
            } catch {
                throw;
            }
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <returns>参数类</returns>
        public Dallenex.Site.Info.Parameter GetParameter() {
            try {
                Dallenex.Site.Info.Parameter info = new Dallenex.Site.Info.Parameter();
                string cmdText = "select [Start], [Visit] from [Parameter]";
                System.Data.OleDb.OleDbDataReader reader = _Data.GetReader(cmdText);
                // Only the first row is read; if the table is empty, the entity is returned as
                // constructed.
                if (reader.Read()) {
                    info.Start = DateTime.Parse(reader.GetValue(0).ToString());
                    // A DBNull in Start or Visit reads as an empty string, so the parse throws;
                    // the finally block still closes the reader.
                    info.Visit = long.Parse(reader.GetValue(1).ToString());
                }
                return info;
            } catch {
                throw;
            } finally {
                _Data.CloseReader();
            }
        }
    }
}
