/*
 * Reads and writes link records through a shared Provider by building Access-style SQL text with
 * String.Format and passing it to ExecuteNonQuery, GetReader or ExecuteScalar. Insert and Update
 * write one row each. GetLink, GetLinks and the three "top 10" list methods read rows into
 * Info.General.Link objects. Every read joins Link to User and keeps only rows whose statuses
 * match values of the Dallenex.Site.Info.Status enums. Each reading method reads the open reader
 * to the end and then calls CloseReader on the provider in a finally block. Callers therefore
 * receive finished objects or lists and never a live reader.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using Dallenex.Site.Data;
using Dallenex.Site.Info.General;

namespace Dallenex.Site.DAL.General
{
    /// <summary>
    /// 链接数据访问层
    /// </summary>
    public class Link
    {
        /// <summary>
        /// 数据提供者
        /// </summary>
        private Provider _Data;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="data"></param>
        public Link(Provider data)
        {
            try
            {
                // The provider is stored without a null check, so a null provider only fails at
                // the first query, with a NullReferenceException.
                _Data = data;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="info"></param>
        public void Insert(Dallenex.Site.Info.General.Link info)
        {
            try
            {
                // The key is written explicitly from info.Unique, so the caller must supply a
                // Unique value that is not already used. Author and Status are stored by their own
                // Unique ids, so both objects must be non-null.
                string sql = "insert into [Link] ([Unique], [Title], [Url], [Author], [Status], [Create], [Modify]) values (";
                // Text values are wrapped in single quotes after passing through Convert.ToSql,
                // numbers are inserted bare, and the two dates sit between # marks as date
                // literals.
                sql += "{0}, '{1}', '{2}', {3}, {4}, #{5}#, #{6}#)";
                // The dates are formatted with the invariant culture, so the date text inside the
                // # literals does not change with the server's current culture.
                sql = String.Format(sql, 
                    info.Unique.ToString(), 
                    Convert.ToSql(info.Title),
                    Convert.ToSql(info.Url),
                    info.Author.Unique.ToString(),
                    info.Status.Unique.ToString(),
                    info.Create.ToString(CultureInfo.InvariantCulture),
                    info.Modify.ToString(CultureInfo.InvariantCulture));
                _Data.ExecuteNonQuery(sql);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="info"></param>
        public void Update(Dallenex.Site.Info.General.Link info)
        {
            try
            {
                // Only Title, Url, Status and Modify are rewritten; Author and Create keep the
                // values written by Insert. If no row has the given Unique, the statement changes
                // nothing and this code raises no error.
                string sql = "update [Link] set";
                sql += " [Title] = '{0}',";
                sql += " [Url] = '{1}',";
                sql += " [Status] = {2},";
                sql += " [Modify] = #{3}#";
                sql += " where [Unique] = {4}";
                sql = String.Format(sql,
                    Convert.ToSql(info.Title),
                    Convert.ToSql(info.Url),
                    info.Status.Unique.ToString(),
                    info.Modify.ToString(CultureInfo.InvariantCulture),
                    info.Unique.ToString());
                _Data.ExecuteNonQuery(sql);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取单一数据
        /// </summary>
        /// <param name="unique"></param>
        /// <returns></returns>
        public Dallenex.Site.Info.General.Link GetLink(long unique)
        {
            try
            {
                Dallenex.Site.Info.General.Link info = new Dallenex.Site.Info.General.Link();
                // Both joins are inner joins, so a link whose Author or Status id has no matching
                // User or Status row is not found at all.
                string sql = "select [Link].[Unique], [Link].[Title], [Link].[Url], [Link].[Author], [User].[Username],";
                // The joins are nested in parentheses because Access SQL requires this when more
                // than one join appears in a FROM clause.
                sql += " [Link].[Status], [Status].[Name], [Link].[Create], [Link].[Modify] from (([Link]";
                sql += " inner join [User] on [Link].[Author] = [User].[Unique])";
                sql += " inner join [Status] on [Link].[Status] = [Status].[Unique])";
                sql += " where [Link].[Unique] = {0}";
                sql = String.Format(sql, unique.ToString());
                System.Data.OleDb.OleDbDataReader reader = _Data.GetReader(sql);
                // When no row matches, the freshly constructed info is returned with its default
                // values rather than null. Callers must detect a miss from those defaults, for
                // example a Unique of 0.
                if (reader.Read())
                {
                    //获取关系信息
                    Dallenex.Site.Info.Users.User author = new Dallenex.Site.Info.Users.User();
                    // The column indexes follow the select list: 0 Unique, 1 Title, 2 Url, 3
                    // Author, 4 Username, 5 Status, 6 Status name, 7 Create, 8 Modify. A database
                    // null becomes an empty string under ToString, which makes Int64.Parse throw a
                    // FormatException.
                    author.Unique = Int64.Parse(reader.GetValue(3).ToString());
                    author.Username = reader.GetValue(4).ToString();
                    Dallenex.Site.Info.Status status = new Dallenex.Site.Info.Status();
                    status.Unique = Int64.Parse(reader.GetValue(5).ToString());
                    status.Name = reader.GetValue(6).ToString();
                    //组装对象
                    info.Unique = Int64.Parse(reader.GetValue(0).ToString());
                    info.Title = reader.GetValue(1).ToString();
                    info.Url = reader.GetValue(2).ToString();
                    info.Author = author;
                    info.Status = status;
                    // DateTime.Parse reads the text with the current culture, unlike Insert and
                    // Update, which write their dates with the invariant culture.
                    info.Create = DateTime.Parse(reader.GetValue(7).ToString());
                    info.Modify = DateTime.Parse(reader.GetValue(8).ToString());
                }
                return info;
            }
            catch
            {
                throw;
            }
            finally
            {
                // CloseReader runs on both the normal return and the rethrow path, so the
                // provider's reader is released even when parsing a row fails.
                _Data.CloseReader();
            }
        }

        /// <summary>
        /// 获取多项数据
        /// </summary>
        /// <returns></returns>
        public System.Collections.IList GetLinks(long length, long number)
        {
            try
            {
                // A query with no matching rows returns this empty list, never null.
                System.Collections.IList infos = new System.Collections.ArrayList();
                string sql = "select [Link].[Title], [Link].[Url], [Link].[Create], [Link].[Unique] from ([Link]";
                sql += " inner join [User] on [Link].[Author] = [User].[Unique])";
                sql += " where [Link].[Status] = {0}";
                // Links by authors whose status is Normal, Validation or Lock are included. Links
                // by authors in any other user status are excluded, even when the link itself is
                // Normal.
                sql += " and ([User].[Status] = {1} or [User].[Status] = {2} or [User].[Status] = {3})";
                sql += " order by [Link].[Create] desc";
                sql = String.Format(sql, ((int)Dallenex.Site.Info.Status.Link.Normal).ToString(), ((int)Dallenex.Site.Info.Status.User.Normal).ToString(), ((int)Dallenex.Site.Info.Status.User.Validation).ToString(), ((int)Dallenex.Site.Info.Status.User.Lock).ToString());
                // The complete ordered query is handed to Convert.ToPager together with length and
                // number. The page selection is therefore done there, and the newest-first
                // ordering must be in place before this call.
                sql = Convert.ToPager(sql, length, number);
                System.Data.OleDb.OleDbDataReader reader = _Data.GetReader(sql);
                while (reader.Read())
                {
                    Dallenex.Site.Info.General.Link info = new Dallenex.Site.Info.General.Link();
                    // Only Title, Url and Create are copied onto each item. Unique is selected as
                    // column 3 but is not read, so it and Author and Status keep their default
                    // values.
                    info.Title = reader.GetValue(0).ToString();
                    info.Url = reader.GetValue(1).ToString();
                    info.Create = DateTime.Parse(reader.GetValue(2).ToString());
                    infos.Add(info);
                }
                return infos;
            }
            catch
            {
                throw;
            }
            finally
            {
                _Data.CloseReader();
            }
        }

        /// <summary>
        /// 获取最新推荐
        /// </summary>
        public System.Collections.IList GetLastLinks()
        {
            try
            {
                System.Collections.IList infos = new System.Collections.ArrayList();
                // "top 10" together with the descending Create order yields the ten newest Normal
                // links. The result is not paged, and each item also gets its Unique.
                string sql = "select top 10 [Link].[Unique], [Link].[Title], [Link].[Url], [Link].[Create] from ([Link]";
                sql += " inner join [User] on [Link].[Author] = [User].[Unique])";
                sql += " where [Link].[Status] = {0}";
                sql += " and ([User].[Status] = {1} or [User].[Status] = {2} or [User].[Status] = {3})";
                sql += " order by [Link].[Create] desc";
                sql = String.Format(sql, ((int)Dallenex.Site.Info.Status.Link.Normal).ToString(), ((int)Dallenex.Site.Info.Status.User.Normal).ToString(), ((int)Dallenex.Site.Info.Status.User.Validation).ToString(), ((int)Dallenex.Site.Info.Status.User.Lock).ToString());
                System.Data.OleDb.OleDbDataReader reader = _Data.GetReader(sql);
                while (reader.Read())
                {
                    Dallenex.Site.Info.General.Link info = new Dallenex.Site.Info.General.Link();
                    info.Unique = Int64.Parse(reader.GetValue(0).ToString());
                    info.Title = reader.GetValue(1).ToString();
                    info.Url = reader.GetValue(2).ToString();
                    info.Create = DateTime.Parse(reader.GetValue(3).ToString());
                    infos.Add(info);
                }
                return infos;
            }
            catch
            {
                throw;
            }
            finally
            {
                _Data.CloseReader();
            }
        }

        /// <summary>
        /// 获取失效列表
        /// </summary>
        /// <returns></returns>
        public System.Collections.IList GetExpireLinks()
        {
            try
            {
                System.Collections.IList infos = new System.Collections.ArrayList();
                string sql = "select top 10 [Link].[Unique], [Link].[Title], [Link].[Url], [Link].[Create] from ([Link]";
                sql += " inner join [User] on [Link].[Author] = [User].[Unique])";
                sql += " where [Link].[Status] = {0}";
                sql += " and ([User].[Status] = {1} or [User].[Status] = {2} or [User].[Status] = {3})";
                sql += " order by [Link].[Create] desc";
                // This query matches GetLastLinks except that it selects links whose status is
                // Expire instead of Normal.
                sql = String.Format(sql, ((int)Dallenex.Site.Info.Status.Link.Expire).ToString(), ((int)Dallenex.Site.Info.Status.User.Normal).ToString(), ((int)Dallenex.Site.Info.Status.User.Validation).ToString(), ((int)Dallenex.Site.Info.Status.User.Lock).ToString());
                System.Data.OleDb.OleDbDataReader reader = _Data.GetReader(sql);
                while (reader.Read())
                {
                    Dallenex.Site.Info.General.Link info = new Dallenex.Site.Info.General.Link();
                    info.Unique = Int64.Parse(reader.GetValue(0).ToString());
                    info.Title = reader.GetValue(1).ToString();
                    info.Url = reader.GetValue(2).ToString();
                    info.Create = DateTime.Parse(reader.GetValue(3).ToString());
                    infos.Add(info);
                }
                return infos;
            }
            catch
            {
                throw;
            }
            finally
            {
                _Data.CloseReader();
            }
        }

        /// <summary>
        /// 获取报错列表
        /// </summary>
        /// <returns></returns>
        public System.Collections.IList GetErrorLinks()
        {
            try
            {
                System.Collections.IList infos = new System.Collections.ArrayList();
                string sql = "select top 10 [Link].[Unique], [Link].[Title], [Link].[Url], [Link].[Create] from ([Link]";
                sql += " inner join [User] on [Link].[Author] = [User].[Unique])";
                sql += " where [Link].[Status] = {0}";
                sql += " and ([User].[Status] = {1} or [User].[Status] = {2} or [User].[Status] = {3})";
                sql += " order by [Link].[Create] desc";
                // This query matches GetLastLinks except that it selects links whose status is
                // Error.
                sql = String.Format(sql, ((int)Dallenex.Site.Info.Status.Link.Error).ToString(), ((int)Dallenex.Site.Info.Status.User.Normal).ToString(), ((int)Dallenex.Site.Info.Status.User.Validation).ToString(), ((int)Dallenex.Site.Info.Status.User.Lock).ToString());
                System.Data.OleDb.OleDbDataReader reader = _Data.GetReader(sql);
                while (reader.Read())
                {
                    Dallenex.Site.Info.General.Link info = new Dallenex.Site.Info.General.Link();
                    info.Unique = Int64.Parse(reader.GetValue(0).ToString());
                    info.Title = reader.GetValue(1).ToString();
                    info.Url = reader.GetValue(2).ToString();
                    info.Create = DateTime.Parse(reader.GetValue(3).ToString());
                    infos.Add(info);
                }
                return infos;
            }
            catch
            {
                throw;
            }
            finally
            {
                _Data.CloseReader();
            }
        }

        /// <summary>
        /// 获取记录总数
        /// </summary>
        public void GetStat(out Int64 count)
        {
            string sql = "";
            object res = null;
            try
            {
                sql = "select count(*) from ([Link]";
                sql += " inner join [User] on [Link].[Author] = [User].[Unique])";
                sql += " where [Link].[Status] = {0}";
                sql += " and ([User].[Status] = {1} or [User].[Status] = {2} or [User].[Status] = {3})";
                // This uses the same link and author status filter as GetLinks, so the count is
                // the total number of rows that paging in GetLinks can reach.
                sql = String.Format(sql, ((int)Dallenex.Site.Info.Status.Link.Normal).ToString(), ((int)Dallenex.Site.Info.Status.User.Normal).ToString(), ((int)Dallenex.Site.Info.Status.User.Validation).ToString(), ((int)Dallenex.Site.Info.Status.User.Lock).ToString());
                res = _Data.ExecuteScalar(sql);
                // A null scalar result is reported as a count of -1. Otherwise the value is parsed
                // from its text, so a non-numeric result would throw a FormatException.
                if (res == null)
                    count = -1;
                else
                    count = Int64.Parse(res.ToString());
            }
            catch
            {
                throw;
            }
            finally
            {
                _Data.CloseReader();
            }
        }
    }
}
