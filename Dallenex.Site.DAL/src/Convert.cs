using System;

namespace Dallenex.Site.DAL {
    /// <summary>
    /// 转换 DAL 类
    /// </summary>
    public static class Convert {
        /// <summary>
        /// 转换 SQL
        /// </summary>
        /// <param name="value">值</param>
        /// <returns>值</returns>
        public static string ToSql(string value) {
            try {
                // Doubling each single quote keeps the value inside a '...' literal, so O'Neil
                // becomes O''Neil. A null value throws NullReferenceException.
                return value.Replace("'", "''");
            } catch {
                throw;
            }
        }

        /// <summary>
        /// 转换 Pager
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="length">每页显示数</param>
        /// <param name="number">当前页码</param>
        /// <returns>值</returns>
        public static string ToPager(string value, long length, long number) {
            try {
                // With length 20 and number 3, skip is 40.
                long skip = (number - 1) * length;
                string sql = "select top " + length + " * from (" + value + ") derivedtbl";
                // Page 1 needs no skip clause, and so does any number of 0 or less. The inner
                // query must select [Unique] and keep the same order by, or the wrong rows are
                // skipped.
                if (number > 1) sql += " where [Unique] not in (select top " + skip + " [Unique] from (" + value + ") derivedtbl)";
                return sql;
            } catch {
                throw;
            }
        }

        /// <summary>
        /// 转换 Count
        /// </summary>
        /// <param name="value">值</param>
        /// <returns>值</returns>
        public static string ToCount(string value) {
            try {
                // Wraps any select so its rows can be counted without changing it.
                return "select count(*) from (" + value + ") derivedtbl";
            } catch {
                throw;
            }
        }
    }
}
