/*
 * Reads and writes rows of the Access [Category] table through a Provider, building one SQL string
 * per call. Insert and Update pass the text fields through Convert.ToSql and store the status by
 * its Unique. GetCategory joins [Status] to fill the whole entity, while the three list methods
 * run the same query and differ only in the status value they filter on: Normal, Hide or Delete.
 * The list methods fill only Unique, Name and Create. Every read releases its reader through the
 * provider's CloseReader in a finally block.
 */
using System;
using System.Globalization;
using System.Data.OleDb;
using System.Collections;
using Dallenex.Site.Data;
using Dallenex.Site.Info;
using Dallenex.Site.Info.Blogs;

namespace Dallenex.Site.DAL.Blogs {
    /// <summary>
    /// 类别 DAL 类
    /// </summary>
    public class Category {
        /// <summary>
        /// Supplied once through the constructor and used by every method; it is never replaced.
        /// </summary>
        private Provider _Data;

        /// <summary>
        /// 实例化 Category 类
        /// </summary>
        /// <param name="data">数据访问对象</param>
        public Category(Provider data) {
            try {
                _Data = data;
            } catch {
                throw;
            }
        }

        /// <summary>
        /// 添加类别
        /// </summary>
        /// <param name="info">数据实体</param>
        public void Insert(Dallenex.Site.Info.Blogs.Category info) {
            try {
                // Unique comes from the caller; info.Status must be set because its Unique fills
                // the Status column.
                string cmdText = "insert into [Category] ([Unique], [Name], [Remark], [Status], [Create], [Modify]) values (";
                // Text values sit inside single quotes and dates inside # (the Access date
                // literal). Numbers go in bare. String.Format writes the dates in the invariant
                // culture's format, month first.
                cmdText += "{0}, '{1}', '{2}', {3}, #{4}#, #{5}#)";
                // Convert.ToSql doubles single quotes, so a Remark of it's is sent as 'it''s'.
                cmdText = String.Format(CultureInfo.InvariantCulture, cmdText, info.Unique, Convert.ToSql(info.Name), Convert.ToSql(info.Remark), info.Status.Unique, info.Create, info.Modify);
                _Data.ExecuteNonQuery(cmdText);
            } catch {
                throw;
            }
        }

        /// <summary>
        /// 修改类别
        /// </summary>
        /// <param name="info">数据实体</param>
        public void Update(Dallenex.Site.Info.Blogs.Category info) {
            try {
                // Only Name, Remark, Status and Modify change and Create keeps its stored value;
                // the where clause matches info.Unique, so an unknown Unique updates no row.
                string cmdText = "update [Category] set";
                cmdText += " [Name] = '{0}',";
                cmdText += " [Remark] = '{1}',";
                cmdText += " [Status] = {2},";
                cmdText += " [Modify] = #{3}#";
                cmdText += " where [Unique] = {4}";
                // The arguments must follow the placeholder order, which puts Unique last as {4},
                // while Insert puts it first.
                cmdText = String.Format(CultureInfo.InvariantCulture, cmdText, Convert.ToSql(info.Name), Convert.ToSql(info.Remark), info.Status.Unique, info.Modify, info.Unique);
                _Data.ExecuteNonQuery(cmdText);
            } catch {
                throw;
            }
        }

        /// <summary>
        /// 获取类别
        /// </summary>
        /// <param name="unique">类别编号</param>
        /// <returns>类别类</returns>
        public Dallenex.Site.Info.Blogs.Category GetCategory(long unique) {
            try {
                Dallenex.Site.Info.Blogs.Category info = new Dallenex.Site.Info.Blogs.Category();
                // Index map for the reads below: 0 to 2 are category fields, 3 and 4 the status
                // Unique and Name, 5 and 6 Create and Modify.
                string cmdText = "select [Category].[Unique], [Category].[Name], [Category].[Remark], [Category].[Status], [Status].[Name], [Category].[Create], [Category].[Modify] from ([Category]";
                // With an inner join, a category whose Status has no [Status] row comes back as
                // not found.
                cmdText += " inner join [Status] on [Category].[Status] = [Status].[Unique])";
                cmdText += " where [Category].[Unique] = {0}";
                cmdText = String.Format(cmdText, unique);
                OleDbDataReader reader = _Data.GetReader(cmdText);
                // When no row matches, the newly constructed Category is returned with no field
                // set here; the caller never gets null.
                if (reader.Read()) {
                    Dallenex.Site.Info.Status status = new Dallenex.Site.Info.Status();
                    // A DBNull column reads as an empty string, so long.Parse or DateTime.Parse
                    // throws here; the finally block still runs.
                    status.Unique = long.Parse(reader.GetValue(3).ToString());
                    status.Name = reader.GetValue(4).ToString();
                    info.Unique = long.Parse(reader.GetValue(0).ToString());
                    info.Name = reader.GetValue(1).ToString();
                    info.Remark = reader.GetValue(2).ToString();
                    info.Status = status;
                    info.Create = DateTime.Parse(reader.GetValue(5).ToString());
                    info.Modify = DateTime.Parse(reader.GetValue(6).ToString());
                }
                return info;
            } catch {
                throw;
            } finally {
                // Releases the reader from GetReader on every exit path, including a parse
                // failure.
                _Data.CloseReader();
            }
        }

        /// <summary>
        /// 获取类别集
        /// </summary>
        /// <returns>IList 集合</returns>
        public IList GetCategories() {
            try {
                IList infos = new ArrayList();
                // The join with [Status] adds no columns; its only effect is to drop categories
                // whose Status has no matching row.
                string cmdText = "select [Category].[Unique], [Category].[Name], [Category].[Create] from ([Category]";
                cmdText += " inner join [Status] on [Category].[Status] = [Status].[Unique])";
                // There is no order by, so the rows come in whatever order the database returns
                // them.
                cmdText += " where [Category].[Status] = {0}";
                cmdText = String.Format(cmdText, (int) Dallenex.Site.Info.Status.Category.Normal);
                OleDbDataReader reader = _Data.GetReader(cmdText);
                Dallenex.Site.Info.Blogs.Category info = null;
                // Each row gets a fresh entity with Remark, Status and Modify left unread; no rows
                // gives an empty list.
                while (reader.Read()) {
                    info = new Dallenex.Site.Info.Blogs.Category();
                    info.Unique = long.Parse(reader.GetValue(0).ToString());
                    info.Name = reader.GetValue(1).ToString();
                    info.Create = DateTime.Parse(reader.GetValue(2).ToString());
                    infos.Add(info);
                }
                return infos;
            } catch {
                throw;
            } finally {
                _Data.CloseReader();
            }
        }

        /// <summary>
        /// 获取隐藏类别集
        /// </summary>
        /// <returns>IList 集合</returns>
        public IList GetHideCategories() {
            // Same query as GetCategories, filtered on the Hide status instead of Normal.
            try {
                IList infos = new ArrayList();
                string cmdText = "select [Category].[Unique], [Category].[Name], [Category].[Create] from ([Category]";
                cmdText += " inner join [Status] on [Category].[Status] = [Status].[Unique])";
                cmdText += " where [Category].[Status] = {0}";
                cmdText = String.Format(cmdText, (int) Dallenex.Site.Info.Status.Category.Hide);
                OleDbDataReader reader = _Data.GetReader(cmdText);
                Dallenex.Site.Info.Blogs.Category info = null;
                while (reader.Read()) {
                    info = new Dallenex.Site.Info.Blogs.Category();
                    info.Unique = long.Parse(reader.GetValue(0).ToString());
                    info.Name = reader.GetValue(1).ToString();
                    info.Create = DateTime.Parse(reader.GetValue(2).ToString());
                    infos.Add(info);
                }
                return infos;
            } catch {
                throw;
            } finally {
                _Data.CloseReader();
            }
        }

        /// <summary>
        /// 获取删除类别集
        /// </summary>
        /// <returns>IList 集合</returns>
        public IList GetDeleteCategories() {
            // The same query again, filtered on the Delete status; rows in that status still exist
            // in the table and are simply absent from the Normal and Hide lists.
            try {
                IList infos = new ArrayList();
                string cmdText = "select [Category].[Unique], [Category].[Name], [Category].[Create] from ([Category]";
                cmdText += " inner join [Status] on [Category].[Status] = [Status].[Unique])";
                cmdText += " where [Category].[Status] = {0}";
                cmdText = String.Format(cmdText, (int)Dallenex.Site.Info.Status.Category.Delete);
                OleDbDataReader reader = _Data.GetReader(cmdText);
                Dallenex.Site.Info.Blogs.Category info = null;
                while (reader.Read()) {
                    info = new Dallenex.Site.Info.Blogs.Category();
                    info.Unique = long.Parse(reader.GetValue(0).ToString());
                    info.Name = reader.GetValue(1).ToString();
                    info.Create = DateTime.Parse(reader.GetValue(2).ToString());
                    infos.Add(info);
                }
                return infos;
            } catch {
                throw;
            } finally {
                _Data.CloseReader();
            }
        }
    }
}
