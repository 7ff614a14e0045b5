/*
 * Reads and writes rows of the Access [News] table through a Provider; each row is tied to an
 * author in [User] and a status in [Status]. Insert and Update build their text the same way as
 * the other DAL classes and send Title and Content through Convert.ToSql. The list methods share
 * one filter: a news status plus an author in the Normal, Validation or Lock status, newest first.
 * They differ in which news status they select and in how they limit rows, either by page through
 * Convert.ToPager or by top 10. GetStat counts the rows that GetNewses pages over.
 */
using System;
using System.Globalization;
using System.Data.OleDb;
using System.Collections;
using Dallenex.Site.Data;
using Dallenex.Site.Info.General;
using Dallenex.Site.Info.Users;

namespace Dallenex.Site.DAL.General {
    /// <summary>
    /// 公告 DAL 类
    /// </summary>
    public class News {
        /// <summary>
        /// Provider used for every command; each reader it opens is released through its
        /// CloseReader in a finally block.
        /// </summary>
        private Provider _Data;

        /// <summary>
        /// 实例化 News 类
        /// </summary>
        /// <param name="data">数据访问对象</param>
        public News(Provider data) {
            try {
                _Data = data;
            } catch {
                throw;
            }
        }

        /// <summary>
        /// 添加公告
        /// </summary>
        /// <param name="info">数据实体</param>
        public void Insert(Dallenex.Site.Info.General.News info) {
            try {
                // Author and Status are stored by their Unique values, so both must be set on
                // info; Unique is supplied by the caller.
                string cmdText = "insert into [News] ([Unique], [Title], [Content], [Author], [Status], [Create], [Modify]) values (";
                cmdText += "{0}, '{1}', '{2}', {3}, {4}, #{5}#, #{6}#)";
                cmdText = String.Format(CultureInfo.InvariantCulture, cmdText, info.Unique, Convert.ToSql(info.Title), Convert.ToSql(info.Content), info.Author.Unique, info.Status.Unique, info.Create, info.Modify);
                _Data.ExecuteNonQuery(cmdText);
            } catch {
                throw;
            }
        }

        /// <summary>
        /// 修改公告
        /// </summary>
        /// <param name="info">数据实体</param>
        public void Update(Dallenex.Site.Info.General.News info) {
            try {
                // Author and Create are not in the set list and keep their stored values; the
                // where clause targets info.Unique.
                string cmdText = "update [News] set";
                cmdText += " [Title] = '{0}',";
                cmdText += " [Content] = '{1}',";
                cmdText += " [Status] = {2},";
                cmdText += " [Modify] = #{3}#";
                cmdText += " where [Unique] = {4}";
                // The placeholders run Title, Content, Status, Modify and then Unique, so the
                // arguments must keep that order.
                cmdText = String.Format(CultureInfo.InvariantCulture, cmdText, Convert.ToSql(info.Title), Convert.ToSql(info.Content), info.Status.Unique, info.Modify, info.Unique);
                _Data.ExecuteNonQuery(cmdText);
            } catch {
                throw;
            }
        }

        /// <summary>
        /// 获取公告
        /// </summary>
        /// <param name="unique">公告编号</param>
        /// <returns>公告类</returns>
        public Dallenex.Site.Info.General.News GetNews(long unique) {
            try {
                Dallenex.Site.Info.General.News info = new Dallenex.Site.Info.General.News();
                // Index map: 0 to 2 are news fields, 3 and 4 the author Unique and Username, 5 and
                // 6 the status Unique and Name, 7 and 8 Create and Modify.
                string cmdText = "select [News].[Unique], [News].[Title], [News].[Content], [News].[Author], [User].[Username], [News].[Status], [Status].[Name], [News].[Create], [News].[Modify] from (([News]";
                // The inner joins mean news whose author or status row is missing reads as not
                // found.
                cmdText += " inner join [User] on [News].[Author] = [User].[Unique])";
                cmdText += " inner join [Status] on [News].[Status] = [Status].[Unique])";
                cmdText += " where [News].[Unique] = {0}";
                cmdText = String.Format(cmdText, unique);
                OleDbDataReader reader = _Data.GetReader(cmdText);
                // When nothing matches, the constructed News is returned with no field set here,
                // never null.
                if (reader.Read()) {
                    User user = new User();
                    user.Unique = long.Parse(reader.GetValue(3).ToString());
                    user.Username = reader.GetValue(4).ToString();
                    Dallenex.Site.Info.Status status = new Dallenex.Site.Info.Status();
                    status.Unique = long.Parse(reader.GetValue(5).ToString());
                    status.Name = reader.GetValue(6).ToString();
                    info.Unique = long.Parse(reader.GetValue(0).ToString());
                    info.Title = reader.GetValue(1).ToString();
                    info.Content = reader.GetValue(2).ToString();
                    info.Author = user;
                    info.Status = status;
                    // A DBNull date reads as an empty string, so DateTime.Parse throws and the
                    // finally block still closes the reader.
                    info.Create = DateTime.Parse(reader.GetValue(7).ToString());
                    info.Modify = DateTime.Parse(reader.GetValue(8).ToString());
                }
                return info;
            } catch {
                throw;
            } finally {
                _Data.CloseReader();
            }
        }

        /// <summary>
        /// 获取公告集（分页）
        /// </summary>
        /// <param name="length">每页显示数</param>
        /// <param name="number">当前页码</param>
        /// <returns>IList 集合</returns>
        public IList GetNewses(long length, long number) {
            // Lists Normal news whose author has the Normal, Validation or Lock status, newest
            // first. length is the page size and number is the page, starting at 1.
            try {
                IList infos = new ArrayList();
                // This filtered, ordered query is passed whole to Convert.ToPager, which places it
                // inside both parts of the paging SQL.
                string cmdText = "select [News].[Unique], [News].[Title], [News].[Create] from ([News]";
                cmdText += " inner join [User] on [News].[Author] = [User].[Unique])";
                cmdText += " where [News].[Status] = {0}";
                cmdText += " and ([User].[Status] = {1} or [User].[Status] = {2} or [User].[Status] = {3})";
                cmdText += " order by [News].[Create] desc";
                cmdText = String.Format(cmdText, (int)Dallenex.Site.Info.Status.News.Normal, (int)Dallenex.Site.Info.Status.User.Normal, (int)Dallenex.Site.Info.Status.User.Validation, (int)Dallenex.Site.Info.Status.User.Lock);
                // With length 20 and number 3, skip is 40, so the SQL takes the top 20 rows of the
                // query whose Unique is not among its top 40. For number 1 no exclusion clause is
                // added, and page 1 is simply the top length rows. A number of 0 or less also gets
                // no clause and returns that same first page.
                cmdText = Convert.ToPager(cmdText, length, number);
                OleDbDataReader reader = _Data.GetReader(cmdText);
                Dallenex.Site.Info.General.News info = null;
                // Each row becomes a fresh entity holding only Unique, Title and Create; an empty
                // page gives an empty list.
                while (reader.Read()) {
                    info = new Dallenex.Site.Info.General.News();
                    info.Unique = long.Parse(reader.GetValue(0).ToString());
                    info.Title = reader.GetValue(1).ToString();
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
        /// 获取公告集（最近10个）
        /// </summary>
        /// <returns>IList 集合</returns>
        public IList GetLastNewses() {
            try {
                IList infos = new ArrayList();
                // Top 10 together with the descending Create order keeps the ten newest entries;
                // ties in Create at the tenth place can let Access return more.
                string cmdText = "select top 10 [News].[Unique], [News].[Title], [News].[Create] from ([News]";
                cmdText += " inner join [User] on [News].[Author] = [User].[Unique])";
                cmdText += " where [News].[Status] = {0}";
                cmdText += " and ([User].[Status] = {1} or [User].[Status] = {2} or [User].[Status] = {3})";
                cmdText += " order by [News].[Create] desc";
                // Same status arguments as GetNewses, so this list is the first ten rows that
                // GetNewses would page over.
                cmdText = String.Format(cmdText, (int) Dallenex.Site.Info.Status.News.Normal, (int) Dallenex.Site.Info.Status.User.Normal, (int) Dallenex.Site.Info.Status.User.Validation, (int) Dallenex.Site.Info.Status.User.Lock);
                OleDbDataReader reader = _Data.GetReader(cmdText);
                Dallenex.Site.Info.General.News info = null;
                while (reader.Read()) {
                    info = new Dallenex.Site.Info.General.News();
                    info.Unique = long.Parse(reader.GetValue(0).ToString());
                    info.Title = reader.GetValue(1).ToString();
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
        /// 获取过期公告集（最近10个）
        /// </summary>
        /// <returns>IList 集合</returns>
        public IList GetExpireNewses() {
            // Same as GetLastNewses but for news with the Expire status.
            try {
                IList infos = new ArrayList();
                string cmdText = "select top 10 [News].[Unique], [News].[Title], [News].[Create] from ([News]";
                cmdText += " inner join [User] on [News].[Author] = [User].[Unique])";
                cmdText += " where [News].[Status] = {0}";
                cmdText += " and ([User].[Status] = {1} or [User].[Status] = {2} or [User].[Status] = {3})";
                cmdText += " order by [News].[Create] desc";
                // Only the news status changes to Expire; the author filter and order are the same
                // as GetLastNewses.
                cmdText = String.Format(cmdText, (int)Dallenex.Site.Info.Status.News.Expire, (int)Dallenex.Site.Info.Status.User.Normal, (int)Dallenex.Site.Info.Status.User.Validation, (int)Dallenex.Site.Info.Status.User.Lock);
                OleDbDataReader reader = _Data.GetReader(cmdText);
                Dallenex.Site.Info.General.News info = null;
                while (reader.Read()) {
                    info = new Dallenex.Site.Info.General.News();
                    info.Unique = long.Parse(reader.GetValue(0).ToString());
                    info.Title = reader.GetValue(1).ToString();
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
        /// 获取统计
        /// </summary>
        /// <param name="count">公告数</param>
        public void GetStat(out long count) {
            try {
                // Same from and where as GetNewses but without order or paging, so count equals
                // the total rows GetNewses pages over; for example, 45 rows at length 20 fill
                // pages 1 to 3.
                string cmdText = "select count(*) from ([News]";
                cmdText += " inner join [User] on [News].[Author] = [User].[Unique])";
                cmdText += " where [News].[Status] = {0}";
                cmdText += " and ([User].[Status] = {1} or [User].[Status] = {2} or [User].[Status] = {3})";
                cmdText = String.Format(cmdText, (int)Dallenex.Site.Info.Status.News.Normal, (int)Dallenex.Site.Info.Status.User.Normal, (int)Dallenex.Site.Info.Status.User.Validation, (int)Dallenex.Site.Info.Status.User.Lock);
                object value = _Data.ExecuteScalar(cmdText);
                // A null result from ExecuteScalar sets count to -1; otherwise the count(*) value
                // is parsed, so 0 means no matching news.
                if (value == null) count = -1; else count = long.Parse(value.ToString());
            } catch {
                throw;
            } finally {
                _Data.CloseReader();
            }
        }
    }
}
