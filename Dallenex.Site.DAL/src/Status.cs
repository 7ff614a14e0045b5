/*
 * Lists the rows of the [Status] table that belong to one status type; this is the same table the
 * other DAL classes join to read a status Name.
 */
using System;
using System.Collections;
using Dallenex.Site.Data;

namespace Dallenex.Site.DAL {
    /// <summary>
    /// 状态 DAL 类
    /// </summary>
    public class Status {
        private Provider _Data;

        /// <summary>
        /// 实例化 Status 类
        /// </summary>
        /// <param name="data">数据访问对象</param>
        public Status(Provider data) {
            try {
                _Data = data;
            } catch {
                throw;
            }
        }

        /// <summary>
        /// 获取状态集
        /// </summary>
        /// <param name="type">状态类型</param>
        /// <returns>IList 集合</returns>
        public IList GetStatuses(Dallenex.Site.Info.Type.Status type) {
            try {
                IList infos = new ArrayList();
                string cmdText = "select [Unique], [Name], [Remark] from [Status]";
                cmdText += " where [Type] = {0}";
                // The type enum is written as its integer value, so the [Type] column must hold
                // those numbers.
                cmdText = String.Format(cmdText, (int) type);
                System.Data.OleDb.OleDbDataReader reader = _Data.GetReader(cmdText);
                Dallenex.Site.Info.Status info = null;
                // Each row gets a new Status with Unique, Name and Remark filled; a type with no
                // rows gives an empty list, not null.
                while (reader.Read()) {
                    info = new Dallenex.Site.Info.Status();
                    info.Unique = long.Parse(reader.GetValue(0).ToString());
                    info.Name = reader.GetValue(1).ToString();
                    info.Remark = reader.GetValue(2).ToString();
                    infos.Add(info);
                }
                return infos;
            } catch {
                throw;
            } finally {
                // Releases the reader on every exit, including a failed parse.
                _Data.CloseReader();
            }
        }
    }
}
