/*
 * Reads and writes rows of the Access [Banner] table through a Provider; each banner links to an
 * author in [User] and a status in [Status]. Insert stores the author and the status by their
 * Unique values. Update changes title, content, status and Modify, but never the author or Create.
 * GetBanner joins both tables to rebuild the full entity with a partly filled User and Status. The
 * two list methods return Normal or Expire banners whose author is in the Normal, Validation or
 * Lock status, newest first.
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
    /// 横幅 DAL 类
    /// </summary>
    public class Banner {
        /// <summary>
        /// Provider used for every command below; readers it opens are released through its
        /// CloseReader.
        /// </summary>
        private Provider _Data;

        /// <summary>
        /// 实例化 Banner 类
        /// </summary>
        /// <param name="data">数据访问对象</param>
        public Banner(Provider data) {
            try {
                _Data = data;
            } catch {
                throw;
            }
        }

        /// <summary>
        /// 添加横幅
        /// </summary>
        /// <param name="info">数据实体</param>
        public void Insert(Dallenex.Site.Info.General.Banner info) {
            try {
                // Author and Status are written as their Unique values, so info.Author and
                // info.Status must both be set; Unique comes from the caller.
                string cmdText = "insert into [Banner] ([Unique], [Title], [Content], [Author], [Status], [Create], [Modify]) values (";
                cmdText += "{0}, '{1}', '{2}', {3}, {4}, #{5}#, #{6}#)";
                // Title and Content pass through Convert.ToSql, which doubles single quotes; the
                // invariant culture writes the dates month before day.
                cmdText = String.Format(CultureInfo.InvariantCulture, cmdText, info.Unique, Convert.ToSql(info.Title), Convert.ToSql(info.Content), info.Author.Unique, info.Status.Unique, info.Create, info.Modify);
                _Data.ExecuteNonQuery(cmdText);
            } catch {
                throw;
            }
        }

        /// <summary>
        /// 修改横幅
        /// </summary>
        /// <param name="info">数据实体</param>
        public void Update(Dallenex.Site.Info.General.Banner info) {
            try {
                // Author is not in the set list, so a banner keeps the author it was inserted
                // with; the row is chosen by info.Unique.
                string cmdText = "update [Banner] set";
                cmdText += " [Title] = '{0}',";
                cmdText += " [Content] = '{1}',";
                cmdText += " [Status] = {2},";
                cmdText += " [Modify] = #{3}#";
                cmdText += " where [Unique] = {4}";
                cmdText = String.Format(CultureInfo.InvariantCulture, cmdText, Convert.ToSql(info.Title), Convert.ToSql(info.Content), info.Status.Unique, info.Modify, info.Unique);
                _Data.ExecuteNonQuery(cmdText);
            } catch {
                throw;
            }
        }

        /// <summary>
        /// 获取横幅
        /// </summary>
        /// <param name="unique">横幅编号</param>
        /// <returns>横幅类</returns>
        public Dallenex.Site.Info.General.Banner GetBanner(long unique) {
            try {
                Dallenex.Site.Info.General.Banner info = new Dallenex.Site.Info.General.Banner();
                // Access SQL needs the chained joins nested in parentheses. Index map: 0 to 2 are
                // banner fields, 3 and 4 the author Unique and Username, 5 and 6 the status Unique
                // and Name, 7 and 8 Create and Modify.
                string cmdText = "select [Banner].[Unique], [Banner].[Title], [Banner].[Content], [Banner].[Author], [User].[Username], [Banner].[Status], [Status].[Name], [Banner].[Create], [Banner].[Modify] from (([Banner]";
                // Because both joins are inner, a banner whose author or status row is missing is
                // not found.
                cmdText += " inner join [User] on [Banner].[Author] = [User].[Unique])";
                cmdText += " inner join [Status] on [Banner].[Status] = [Status].[Unique])";
                cmdText += " where [Banner].[Unique] = {0}";
                cmdText = String.Format(cmdText, unique);
                OleDbDataReader reader = _Data.GetReader(cmdText);
                // With no row, the banner is returned as constructed, and Author and Status are
                // not set by this method.
                if (reader.Read()) {
                    // Only Unique and Username are filled on the author; the other User fields
                    // keep whatever the constructor gives them.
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
                    info.Create = DateTime.Parse(reader.GetValue(7).ToString());
                    info.Modify = DateTime.Parse(reader.GetValue(8).ToString());
                }
                return info;
            } catch {
                throw;
            } finally {
                // Releases the reader on every exit, including a failed parse.
                _Data.CloseReader();
            }
        }

        /// <summary>
        /// 获取横幅集
        /// </summary>
        /// <returns>IList 集合</returns>
        public IList GetBanners() {
            // Returns every Normal banner, not paged, whose author is Normal, Validation or Lock,
            // newest first. Only Unique, Title and Create are filled.
            try {
                IList infos = new ArrayList();
                // Only [User] is joined, and only so the where clause can filter on the author's
                // status.
                string cmdText = "select [Banner].[Unique], [Banner].[Title], [Banner].[Create] from ([Banner]";
                cmdText += " inner join [User] on [Banner].[Author] = [User].[Unique])";
                cmdText += " where [Banner].[Status] = {0}";
                cmdText += " and ([User].[Status] = {1} or [User].[Status] = {2} or [User].[Status] = {3})";
                cmdText += " order by [Banner].[Create] desc";
                cmdText = String.Format(cmdText, (int)Dallenex.Site.Info.Status.Banner.Normal, (int)Dallenex.Site.Info.Status.User.Normal, (int)Dallenex.Site.Info.Status.User.Validation, (int)Dallenex.Site.Info.Status.User.Lock);
                OleDbDataReader reader = _Data.GetReader(cmdText);
                Dallenex.Site.Info.General.Banner info = null;
                // Each row gets one fresh entity with Content, Author, Status and Modify left
                // unset; with no rows the list is empty.
                while (reader.Read()) {
                    info = new Dallenex.Site.Info.General.Banner();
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
        /// 获取过期横幅集（最近10个）
        /// </summary>
        /// <returns>IList 集合</returns>
        public IList GetExpireBanners() {
            // Banners with the Expire status, same author filter. Access TOP may return more than 10
            // rows on a tie in Create.
            try {
                IList infos = new ArrayList();
                // Ordering by Create descending makes top 10 pick the newest expired banners.
                string cmdText = "select top 10 [Banner].[Unique], [Banner].[Title], [Banner].[Create] from ([Banner]";
                cmdText += " inner join [User] on [Banner].[Author] = [User].[Unique])";
                cmdText += " where [Banner].[Status] = {0}";
                cmdText += " and ([User].[Status] = {1} or [User].[Status] = {2} or [User].[Status] = {3})";
                cmdText += " order by [Banner].[Create] desc";
                // Only the banner status argument differs from GetBanners; the three author
                // statuses are the same.
                cmdText = String.Format(cmdText, (int)Dallenex.Site.Info.Status.Banner.Expire, (int)Dallenex.Site.Info.Status.User.Normal, (int)Dallenex.Site.Info.Status.User.Validation, (int)Dallenex.Site.Info.Status.User.Lock);
                OleDbDataReader reader = _Data.GetReader(cmdText);
                Dallenex.Site.Info.General.Banner info = null;
                while (reader.Read()) {
                    info = new Dallenex.Site.Info.General.Banner();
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
    }
}
