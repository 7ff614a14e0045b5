/*
 * Reads and writes site users through a shared Provider, building Jet SQL text with String.Format.
 * Insert, Update, Login, Validation and Password write through ExecuteNonQuery. The existence
 * checks and the GetUser overloads open a reader through GetReader and release it with CloseReader
 * in a finally block. The three GetUser overloads map the same sixteen-column layout and differ
 * only in their where clause. Apart from the existence checks, every read keeps only users in
 * Normal, Validation or Lock status. GetUsers pages its list through Convert.ToPager, and GetStat
 * counts rows through ExecuteScalar.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Collections;
using Dallenex.Site.Data;
using Dallenex.Site.Info.Allies;
using Dallenex.Site.Info.Users;

namespace Dallenex.Site.DAL.Users
{
    /// <summary>
    /// 用户数据访问层
    /// </summary>
    public class User
    {
        /// <summary>
        /// 数据提供者
        /// </summary>
        private Provider _Data;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="data"></param>
        public User(Provider data)
        {
            try
            {
                // Stores the provider that every method uses. Nothing is opened here.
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
        public void Insert(Dallenex.Site.Info.Users.User info)
        {
            try
            {
                // Writes all thirteen columns. Unique comes from the caller, not from the table.
                // From and Status must be non-null, because only their Unique values are stored.
                string sql = "insert into [User] ([Unique], [Username], [Nickname], [Password], [Admin], [Code], [From], [Email], [Status], [Create], [Modify], [Times], [Last]) values (";
                // Placeholders for text columns are wrapped in quotes and fed through
                // Convert.ToSql. Numbers and booleans go in bare. Admin becomes True or False,
                // which Jet reads as a boolean literal. Dates go inside # delimiters in the
                // month-first invariant form.
                sql += "{0}, '{1}', '{2}', '{3}', {4}, '{5}', {6}, '{7}', {8}, #{9}#, #{10}#, {11}, #{12}#)";
                sql = String.Format(sql,
                    info.Unique.ToString(),
                    Convert.ToSql(info.Username),
                    Convert.ToSql(info.Nickname),
                    Convert.ToSql(info.Password),
                    info.Admin.ToString(),
                    Convert.ToSql(info.Code),
                    info.From.Unique.ToString(),
                    Convert.ToSql(info.Email),
                    info.Status.Unique.ToString(),
                    info.Create.ToString(CultureInfo.InvariantCulture),
                    info.Modify.ToString(CultureInfo.InvariantCulture),
                    info.Times.ToString(),
                    info.Last.ToString(CultureInfo.InvariantCulture));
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
        public void Update(Dallenex.Site.Info.Users.User info)
        {
            try
            {
                // Code, From, Create, Times and Last are not touched. The target row is chosen by
                // info.Unique, and nothing changes if no row has it.
                string sql = "update [User] set";
                sql += " [Username] = '{0}',";
                sql += " [Nickname] = '{1}',";
                sql += " [Password] = '{2}',";
                sql += " [Admin] = {3},";
                sql += " [Email] = '{4}',";
                sql += " [Status] = {5},";
                sql += " [Modify] = #{6}#";
                sql += " where [Unique] = {7}";
                sql = String.Format(sql, 
                    Convert.ToSql(info.Username),
                    Convert.ToSql(info.Nickname),
                    Convert.ToSql(info.Password),
                    info.Admin.ToString(),
                    Convert.ToSql(info.Email),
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
        /// 登陆
        /// </summary>
        /// <param name="info"></param>
        public void Login(Dallenex.Site.Info.Users.User info)
        {
            try
            {
                // Times is incremented inside the statement from the stored value, so info.Times
                // is ignored. Only info.Last and info.Unique are read.
                string sql = "update [User] set";
                sql += " [Times] = [Times] + 1, ";
                sql += " [Last] = #{0}#";
                sql += " where [Unique] = {1}";
                sql = String.Format(sql, info.Last.ToString(CultureInfo.InvariantCulture), info.Unique.ToString());
                _Data.ExecuteNonQuery(sql);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool Validation(string value)
        {
            try
            {
                // Every row whose Code equals the value is set to Normal, whatever its current
                // status, and each of those rows counts toward the result.
                string sql = "update [User] set";
                sql += " [Status] = {0}";
                sql += " where [Code] = '{1}'";
                sql = String.Format(sql, ((int)Dallenex.Site.Info.Status.User.Normal).ToString(), Convert.ToSql(value));
                int res = _Data.ExecuteNonQuery(sql);
                // ExecuteNonQuery returns the number of changed rows. One or more means the code
                // was found, and zero returns false.
                if (res > 0)
                    return true;
                return false;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 新密码
        /// </summary>
        /// <param name="info"></param>
        public void Password(Dallenex.Site.Info.Users.User info)
        {
            try
            {
                // The row is matched by Email rather than Unique, so every row with that Email
                // gets the new Password. Only info.Password and info.Email are used.
                string sql = "update [User] set";
                sql += " [Password] = '{0}'";
                sql += " where [Email] = '{1}'";
                sql = String.Format(sql, Convert.ToSql(info.Password), Convert.ToSql(info.Email));
                _Data.ExecuteNonQuery(sql);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 用户名已存在
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public bool IsUserExisted(string username)
        {
            try
            {
                // Checks every row regardless of status, so a name held by a user in any state
                // counts as taken. The first Read answers the question, and finally still closes
                // the reader after the return.
                string sql = "select * from [User]";
                sql += " where [Username] = '{0}'";
                sql = String.Format(sql, Convert.ToSql(username));
                System.Data.OleDb.OleDbDataReader reader = _Data.GetReader(sql);
                if (reader.Read())
                    return true;
                return false;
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
        /// 用户名已存在
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool IsUserExisted(Dallenex.Site.Info.Users.User info)
        {
            try
            {
                // Excludes the caller's own row so that an unchanged name does not count as a
                // clash. For example, user 7 keeping its own Username only conflicts with rows
                // whose Unique is not 7.
                string sql = "select * from [User]";
                sql += " where [Username] = '{0}'";
                sql += " and [Unique] <> {1}";
                sql = String.Format(sql, Convert.ToSql(info.Username), info.Unique.ToString());
                System.Data.OleDb.OleDbDataReader reader = _Data.GetReader(sql);
                if (reader.Read())
                    return true;
                return false;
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
        /// 邮箱已存在
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        public bool IsEmailExisted(string email)
        {
            try
            {
                // Like the Username check, this looks at rows of any status.
                string sql = "select * from [User]";
                sql += " where [Email] = '{0}'";
                sql = String.Format(sql, Convert.ToSql(email));
                System.Data.OleDb.OleDbDataReader reader = _Data.GetReader(sql);
                if (reader.Read())
                    return true;
                return false;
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
        /// 邮箱已存在
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool IsEmailExisted(Dallenex.Site.Info.Users.User info)
        {
            try
            {
                // Excludes info.Unique so that a user saving its own unchanged Email is not
                // reported as a duplicate.
                string sql = "select * from [User]";
                sql += " where [Email] = '{0}'";
                sql += " and [Unique] <> {1}";
                sql = String.Format(sql, Convert.ToSql(info.Email), info.Unique.ToString());
                System.Data.OleDb.OleDbDataReader reader = _Data.GetReader(sql);
                if (reader.Read())
                    return true;
                return false;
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
        /// 获取单一数据
        /// </summary>
        /// <param name="unique"></param>
        /// <returns></returns>
        public Dallenex.Site.Info.Users.User GetUser(long unique)
        {
            try
            {
                Dallenex.Site.Info.Users.User info = new Dallenex.Site.Info.Users.User();
                // Reader indexes are 0 Unique, 1 Username, 2 Nickname, 3 Password, 4 Admin, 5
                // Code, 6 From id, 7 Ally name, 8 Homepage, 9 Email, 10 status id, 11 status name,
                // 12 Create, 13 Modify, 14 Times, 15 Last. The same layout is parsed by the other
                // two GetUser overloads.
                string sql = "select [User].[Unique], [User].[Username], [User].[Nickname], [User].[Password],";
                sql += " [User].[Admin], [User].[Code], [User].[From], [Ally].[Name], [Ally].[Homepage], [User].[Email],";
                sql += " [User].[Status], [Status].[Name], [User].[Create], [User].[Modify], [User].[Times], [User].[Last] from (([User]";
                // Both joins are inner. A user whose Status or From matches no row in those tables
                // is not found.
                sql += " inner join [Status] on [User].[Status] = [Status].[Unique])";
                sql += " inner join [Ally] on [User].[From] = [Ally].[Unique])";
                sql += " where ([User].[Status] = {0} or [User].[Status] = {1} or [User].[Status] = {2})";
                sql += " and [User].[Unique] = {3}";
                sql = String.Format(sql, ((int)Dallenex.Site.Info.Status.User.Normal).ToString(), ((int)Dallenex.Site.Info.Status.User.Validation).ToString(), ((int)Dallenex.Site.Info.Status.User.Lock).ToString(), unique.ToString());
                System.Data.OleDb.OleDbDataReader reader = _Data.GetReader(sql);
                // If no row matches, the blank User created above is returned rather than null.
                // Callers can tell this apart by its default Unique.
                if (reader.Read())
                {
                    //获取公共信息
                    Ally from = new Ally();
                    from.Unique = Int64.Parse(reader.GetValue(6).ToString());
                    from.Name = reader.GetValue(7).ToString();
                    from.Homepage = reader.GetValue(8).ToString();
                    Dallenex.Site.Info.Status status = new Dallenex.Site.Info.Status();
                    status.Unique = Int64.Parse(reader.GetValue(10).ToString());
                    status.Name = reader.GetValue(11).ToString();
                    //戴入对象
                    info.Unique = Int64.Parse(reader.GetValue(0).ToString());
                    info.Username = reader.GetValue(1).ToString();
                    info.Nickname = reader.GetValue(2).ToString();
                    info.Password = reader.GetValue(3).ToString();
                    // The reader gives the Admin column as text, and Boolean.Parse accepts only
                    // True or False in any letter case.
                    info.Admin = Boolean.Parse(reader.GetValue(4).ToString());
                    info.Code = reader.GetValue(5).ToString();
                    info.From = from;
                    info.Email = reader.GetValue(9).ToString();
                    info.Status = status;
                    info.Create = DateTime.Parse(reader.GetValue(12).ToString());
                    info.Modify = DateTime.Parse(reader.GetValue(13).ToString());
                    info.Times = Int64.Parse(reader.GetValue(14).ToString());
                    info.Last = DateTime.Parse(reader.GetValue(15).ToString());
                }
                return info;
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
        /// 获取单一数据
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public Dallenex.Site.Info.Users.User GetUser(string username, string password)
        {
            try
            {
                Dallenex.Site.Info.Users.User info = new Dallenex.Site.Info.Users.User();
                string sql = "select [User].[Unique], [User].[Username], [User].[Nickname], [User].[Password],";
                sql += " [User].[Admin], [User].[Code], [User].[From], [Ally].[Name], [Ally].[Homepage], [User].[Email],";
                sql += " [User].[Status], [Status].[Name], [User].[Create], [User].[Modify], [User].[Times], [User].[Last] from (([User]";
                sql += " inner join [Status] on [User].[Status] = [Status].[Unique])";
                sql += " inner join [Ally] on [User].[From] = [Ally].[Unique])";
                sql += " where ([User].[Status] = {0} or [User].[Status] = {1} or [User].[Status] = {2})";
                // Username and Password must both equal the stored text exactly as passed in. No
                // transformation is applied to the password here.
                sql += " and [User].[Username] = '{3}'";
                sql += " and [User].[Password] = '{4}'";
                sql = String.Format(sql, ((int)Dallenex.Site.Info.Status.User.Normal).ToString(), ((int)Dallenex.Site.Info.Status.User.Validation).ToString(), ((int)Dallenex.Site.Info.Status.User.Lock).ToString(), Convert.ToSql(username), Convert.ToSql(password));
                System.Data.OleDb.OleDbDataReader reader = _Data.GetReader(sql);
                if (reader.Read())
                {
                    //获取公共信息
                    Ally from = new Ally();
                    from.Unique = Int64.Parse(reader.GetValue(6).ToString());
                    from.Name = reader.GetValue(7).ToString();
                    from.Homepage = reader.GetValue(8).ToString();
                    Dallenex.Site.Info.Status status = new Dallenex.Site.Info.Status();
                    status.Unique = Int64.Parse(reader.GetValue(10).ToString());
                    status.Name = reader.GetValue(11).ToString();
                    //戴入对象
                    info.Unique = Int64.Parse(reader.GetValue(0).ToString());
                    info.Username = reader.GetValue(1).ToString();
                    info.Nickname = reader.GetValue(2).ToString();
                    info.Password = reader.GetValue(3).ToString();
                    info.Admin = Boolean.Parse(reader.GetValue(4).ToString());
                    info.Code = reader.GetValue(5).ToString();
                    info.From = from;
                    info.Email = reader.GetValue(9).ToString();
                    info.Status = status;
                    info.Create = DateTime.Parse(reader.GetValue(12).ToString());
                    info.Modify = DateTime.Parse(reader.GetValue(13).ToString());
                    info.Times = Int64.Parse(reader.GetValue(14).ToString());
                    info.Last = DateTime.Parse(reader.GetValue(15).ToString());
                }
                return info;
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
        /// 获取
        /// </summary>
        /// <param name="value"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public Dallenex.Site.Info.Users.User GetUser(string value, Type type)
        {
            try
            {
                Dallenex.Site.Info.Users.User info = new Dallenex.Site.Info.Users.User();
                string sql = "select [User].[Unique], [User].[Username], [User].[Nickname], [User].[Password],";
                sql += " [User].[Admin], [User].[Code], [User].[From], [Ally].[Name], [Ally].[Homepage], [User].[Email],";
                sql += " [User].[Status], [Status].[Name], [User].[Create], [User].[Modify], [User].[Times], [User].[Last] from (([User]";
                sql += " inner join [Status] on [User].[Status] = [Status].[Unique])";
                sql += " inner join [Ally] on [User].[From] = [Ally].[Unique])";
                sql += " where ([User].[Status] = {0} or [User].[Status] = {1} or [User].[Status] = {2})";
                // The type picks the column compared with value. For any Type outside Email and
                // Code, no column condition is added, and the first allowed user row is returned.
                if(type == Type.Email)
                    sql += " and [User].[Email] = '{3}'";
                if (type == Type.Code)
                    sql += " and [User].[Code] = '{3}'";
                // When no {3} clause was added, String.Format simply ignores the fourth argument.
                sql = String.Format(sql, ((int)Dallenex.Site.Info.Status.User.Normal).ToString(), ((int)Dallenex.Site.Info.Status.User.Validation).ToString(), ((int)Dallenex.Site.Info.Status.User.Lock).ToString(), Convert.ToSql(value));
                System.Data.OleDb.OleDbDataReader reader = _Data.GetReader(sql);
                if (reader.Read())
                {
                    //获取公共信息
                    Ally from = new Ally();
                    from.Unique = Int64.Parse(reader.GetValue(6).ToString());
                    from.Name = reader.GetValue(7).ToString();
                    from.Homepage = reader.GetValue(8).ToString();
                    Dallenex.Site.Info.Status status = new Dallenex.Site.Info.Status();
                    status.Unique = Int64.Parse(reader.GetValue(10).ToString());
                    status.Name = reader.GetValue(11).ToString();
                    //戴入对象
                    info.Unique = Int64.Parse(reader.GetValue(0).ToString());
                    info.Username = reader.GetValue(1).ToString();
                    info.Nickname = reader.GetValue(2).ToString();
                    info.Password = reader.GetValue(3).ToString();
                    info.Admin = Boolean.Parse(reader.GetValue(4).ToString());
                    info.Code = reader.GetValue(5).ToString();
                    info.From = from;
                    info.Email = reader.GetValue(9).ToString();
                    info.Status = status;
                    info.Create = DateTime.Parse(reader.GetValue(12).ToString());
                    info.Modify = DateTime.Parse(reader.GetValue(13).ToString());
                    info.Times = Int64.Parse(reader.GetValue(14).ToString());
                    info.Last = DateTime.Parse(reader.GetValue(15).ToString());
                }
                return info;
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
        /// 获取多项数据
        /// </summary>
        /// <param name="length"></param>
        /// <param name="number"></param>
        /// <returns></returns>
        public IList GetUsers(long length, long number)
        {
            try
            {
                IList infos = new ArrayList();
                // Only Unique, Username, Nickname, Admin, the Ally name and homepage, Email and
                // the status name are selected. From.Unique, Status.Unique, Password and all dates
                // stay unset.
                string sql = "select [User].[Unique], [User].[Username], [User].[Nickname], [User].[Admin],";
                sql += " [Ally].[Name], [Ally].[Homepage], [User].[Email], [Status].[Name] from (([User]";
                sql += " inner join [Status] on [User].[Status] = [Status].[Unique])";
                sql += " inner join [Ally] on [User].[From] = [Ally].[Unique])";
                sql += " where ([User].[Status] = {0} or [User].[Status] = {1} or [User].[Status] = {2})";
                // Newest accounts come first. The ordered statement is then handed whole to
                // Convert.ToPager with length and number.
                sql += " order by [User].[Create] desc";
                sql = String.Format(sql, ((int)Dallenex.Site.Info.Status.User.Normal).ToString(), ((int)Dallenex.Site.Info.Status.User.Validation).ToString(), ((int)Dallenex.Site.Info.Status.User.Lock).ToString());
                sql = Convert.ToPager(sql, length, number);
                System.Data.OleDb.OleDbDataReader reader = _Data.GetReader(sql);
                while (reader.Read())
                {
                    Dallenex.Site.Info.Users.User info = new Dallenex.Site.Info.Users.User();
                    Ally from = new Ally();
                    from.Name = reader.GetValue(4).ToString();
                    from.Homepage = reader.GetValue(5).ToString();
                    Dallenex.Site.Info.Status status = new Dallenex.Site.Info.Status();
                    status.Name = reader.GetValue(7).ToString();
                    info.Unique = Int64.Parse(reader.GetValue(0).ToString());
                    info.Username = reader.GetValue(1).ToString();
                    info.Nickname = reader.GetValue(2).ToString();
                    info.Admin = Boolean.Parse(reader.GetValue(3).ToString());
                    info.From = from;
                    info.Email = reader.GetValue(6).ToString();
                    info.Status = status;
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
        /// 用户类型
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// Email is 0, so a default Type value selects the Email lookup.
            /// </summary>
            Email = 0,
            Code = 1
        }

        /// <summary>
        /// 获取记录总数
        /// </summary>
        public void GetStat(out Int64 count)
        {
            // Declared outside try so they remain in scope for the whole method.
            string sql = "";
            object res = null;
            try
            {
                sql = "select count(*) from [User]";
                sql += " where ([Status] = {0} or [Status] = {1} or [Status] = {2})";
                sql = String.Format(sql, ((int)Dallenex.Site.Info.Status.User.Normal).ToString(), ((int)Dallenex.Site.Info.Status.User.Validation).ToString(), ((int)Dallenex.Site.Info.Status.User.Lock).ToString());
                // count(*) yields 0 when no row qualifies, so the -1 branch is reached only if
                // ExecuteScalar returns null.
                res = _Data.ExecuteScalar(sql);
                // The out parameter must be assigned on every normal path. On an exception, the
                // method rethrows without assigning it.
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
                // No reader is opened in this method; CloseReader is called here all the same.
                _Data.CloseReader();
            }
        }
    }
}
