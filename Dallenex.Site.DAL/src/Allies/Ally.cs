/*
 * Reads and writes rows of the Access [Ally] table through a Provider, building each SQL statement
 * as formatted text. Insert and Update send an entity's text fields through Convert.ToSql and
 * store its status by the Status row's Unique. GetAlly joins [Status] to rebuild one full entity,
 * and GetAllies returns a lighter list of allies in the Normal, Validation or Lock status. Each
 * read method opens a reader through the provider and releases it with the provider's CloseReader
 * in a finally block.
 */
using System;
using System.Globalization;
using System.Data.OleDb;
using System.Collections;
using Dallenex.Site.Data;
using Dallenex.Site.Info;
using Dallenex.Site.Info.Allies;

namespace Dallenex.Site.DAL.Allies {
    /// <summary>
    /// 同盟 DAL 类
    /// </summary>
    public class Ally {
        /// <summary>
        /// Provider given by the caller; every statement in this class runs through it, and each
        /// reader it hands out is released through its CloseReader.
        /// </summary>
        private Provider _Data;

        /// <summary>
        /// 实例化 Ally 类
        /// </summary>
        /// <param name="data">数据访问对象</param>
        public Ally(Provider data) {
            try {
                // The provider is stored as given, so a null here only shows up at the first
                // method that uses _Data.
                _Data = data;
            } catch {
                throw;
            }
        }

        /// <summary>
        /// 添加同盟
        /// </summary>
        /// <param name="info">数据实体</param>
        public void Insert(Dallenex.Site.Info.Allies.Ally info) {
            try {
                // Unique comes from the caller and nothing here generates it; info.Status must be
                // set because its Unique is written as the Status column.
                string cmdText = "insert into [Ally] ([Unique], [Name], [Homepage], [Remark], [Status], [Create], [Modify]) values (";
                cmdText += "{0}, '{1}', '{2}', '{3}', {4}, #{5}#, #{6}#)";
                // Convert.ToSql doubles single quotes, so a Name of O'Hara goes into the literal
                // as 'O''Hara'; the invariant culture writes both dates month before day inside
                // the # delimiters.
                cmdText = String.Format(CultureInfo.InvariantCulture, cmdText, info.Unique, Convert.ToSql(info.Name), Convert.ToSql(info.Homepage), Convert.ToSql(info.Remark), info.Status.Unique, info.Create, info.Modify);
                _Data.ExecuteNonQuery(cmdText);
            } catch {
                throw;
            }
        }

        /// <summary>
        /// 修改同盟
        /// </summary>
        /// <param name="info">数据实体</param>
        public void Update(Dallenex.Site.Info.Allies.Ally info) {
            try {
                // Only Name, Homepage, Remark, Status and Modify change and Create keeps its
                // stored value; the row is chosen by info.Unique, so an unknown Unique changes
                // nothing.
                string cmdText = "update [Ally] set";
                cmdText += " [Name] = '{0}',";
                cmdText += " [Homepage] = '{1}',";
                cmdText += " [Remark] = '{2}',";
                cmdText += " [Status] = {3},";
                cmdText += " [Modify] = #{4}#";
                cmdText += " where [Unique] = {5}";
                cmdText = String.Format(CultureInfo.InvariantCulture, cmdText, Convert.ToSql(info.Name), Convert.ToSql(info.Homepage), Convert.ToSql(info.Remark), info.Status.Unique, info.Modify, info.Unique);
                _Data.ExecuteNonQuery(cmdText);
            } catch {
                throw;
            }
        }

        /// <summary>
        /// 获取同盟
        /// </summary>
        /// <param name="unique">同盟编号</param>
        /// <returns>同盟类</returns>
        public Dallenex.Site.Info.Allies.Ally GetAlly(long unique) {
            try {
                Dallenex.Site.Info.Allies.Ally info = new Dallenex.Site.Info.Allies.Ally();
                // Index map for the reads below: 0 to 3 are ally fields, 4 and 5 the status Unique
                // and Name, 6 and 7 Create and Modify; the indexes must follow this select list.
                string cmdText = "select [Ally].[Unique], [Ally].[Name], [Ally].[Homepage], [Ally].[Remark], [Ally].[Status], [Status].[Name], [Ally].[Create], [Ally].[Modify] from ([Ally]";
                // Because of the inner join, an ally whose Status has no matching [Status] row is
                // not found at all.
                cmdText += " inner join [Status] on [Ally].[Status] = [Status].[Unique])";
                cmdText += " where [Ally].[Unique] = {0}";
                cmdText = String.Format(cmdText, unique);
                OleDbDataReader reader = _Data.GetReader(cmdText);
                // With no row, the method returns the freshly built Ally with no field set here,
                // not null.
                if (reader.Read()) {
                    Dallenex.Site.Info.Status status = new Dallenex.Site.Info.Status();
                    // A DBNull value turns into an empty string through ToString, so long.Parse or
                    // DateTime.Parse throws; the finally block still closes the reader.
                    status.Unique = long.Parse(reader.GetValue(4).ToString());
                    status.Name = reader.GetValue(5).ToString();
                    info.Unique = long.Parse(reader.GetValue(0).ToString());
                    info.Name = reader.GetValue(1).ToString();
                    info.Homepage = reader.GetValue(2).ToString();
                    info.Remark = reader.GetValue(3).ToString();
                    info.Status = status;
                    info.Create = DateTime.Parse(reader.GetValue(6).ToString());
                    info.Modify = DateTime.Parse(reader.GetValue(7).ToString());
                }
                return info;
            } catch {
                throw;
            } finally {
                // Runs on every exit: after a read, after a parse exception and after the return.
                _Data.CloseReader();
            }
        }

        /// <summary>
        /// 获取同盟集
        /// </summary>
        /// <returns>IList 集合</returns>
        public IList GetAllies() {
            try {
                IList infos = new ArrayList();
                // Only Unique, Name, Homepage and the status Name are read, so Remark, the dates
                // and Status.Unique stay unset on each listed entity.
                string cmdText = "select [Ally].[Unique], [Ally].[Name], [Ally].[Homepage], [Status].[Name] from ([Ally]";
                cmdText += " inner join [Status] on [Ally].[Status] = [Status].[Unique])";
                // Allies in any other status are left out, and the newest Create comes first.
                cmdText += " where ([Ally].[Status] = {0} or [Ally].[Status] = {1} or [Ally].[Status] = {2})";
                cmdText += " order by [Ally].[Create] desc";
                cmdText = String.Format(cmdText, (int) Dallenex.Site.Info.Status.Ally.Normal, (int) Dallenex.Site.Info.Status.Ally.Validation, (int) Dallenex.Site.Info.Status.Ally.Lock);
                OleDbDataReader reader = _Data.GetReader(cmdText);
                Dallenex.Site.Info.Allies.Ally info = null;
                Dallenex.Site.Info.Status status = null;
                // A new Ally and Status are built for each row, so no two entries share objects;
                // with no rows the list is empty rather than null.
                while (reader.Read()) {
                    info = new Dallenex.Site.Info.Allies.Ally();
                    status = new Dallenex.Site.Info.Status();
                    status.Name = reader.GetValue(3).ToString();
                    info.Unique = long.Parse(reader.GetValue(0).ToString());
                    info.Name = reader.GetValue(1).ToString();
                    info.Homepage = reader.GetValue(2).ToString();
                    info.Status = status;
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
