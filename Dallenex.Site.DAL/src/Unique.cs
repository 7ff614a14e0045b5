using System;
using Dallenex.Site.Data;

namespace Dallenex.Site.DAL {
    /// <summary>
    /// 唯一 DAL 类
    /// </summary>
    public class Unique {
        /// <summary>
        /// Reads and stores counter values kept in the [Unique] table, one row per name.
        /// </summary>
        private Provider _Data;

        /// <summary>
        /// 实例化 Unique 类
        /// </summary>
        /// <param name="data">数据访问对象</param>
        public Unique(Provider data) {
            try {
                _Data = data;
            } catch {
                throw;
            }
        }

        /// <summary>
        /// 修改唯一
        /// </summary>
        /// <param name="info">数据实体</param>
        public void Update(Dallenex.Site.Info.Unique info) {
            try {
                string cmdText = "update [Unique] set";
                cmdText += " [Value] = {0}";
                cmdText += " where [Name] = '{1}'";
                // The enum is written by its member name, as GetValue formats it.
                cmdText = String.Format(cmdText, info.Value, info.Name.ToString());
                _Data.ExecuteNonQuery(cmdText);
            } catch {
                throw;
            }
        }

        /// <summary>
        /// 获取唯一值
        /// </summary>
        /// <param name="table">表名</param>
        /// <returns>值</returns>
        public long GetValue(Dallenex.Site.Info.Unique.Table table) {
            try {
                string cmdText = "select [Value] from [Unique]";
                cmdText += " where [Name] = '{0}'";
                // The enum is formatted by its member name, so the [Name] values in the table must
                // match those names exactly.
                cmdText = String.Format(cmdText, table);
                // A stored value that is not a whole number makes long.Parse throw
                // FormatException.
                return long.Parse(_Data.ExecuteScalar(cmdText).ToString());
            } catch {
                throw;
            }
        }
    }
}
