// Stand-in for the Microsoft Jet 4.0 OLE DB provider (System.Data.OleDb over an Access file), which does
// not exist off Windows. It holds only the members that 007 Provider.cs and the DAL call, and hands the
// SQL to SQLite through Mono.Data.Sqlite after translating the Jet-only parts that this code sends.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        internal SqliteConnection Sqlite;
        private string _Path;

        static OleDbConnection()
        {
            SqliteFunction.RegisterFunction(typeof(JetCstr));
            SqliteFunction.RegisterFunction(typeof(JetDatepart));
            SqliteFunction.RegisterFunction(typeof(JetCdate));
        }

        public OleDbConnection(string connectionString)
        {
            // Only Data Source is read here. Provider and every other key are ignored, whereas the
            // real connection hands them all to the provider, so a Jet database password is never
            // applied.
            foreach (string part in connectionString.Split(';'))
            {
                int equal = part.IndexOf('=');
                if (equal > 0 && part.Substring(0, equal).Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))
                    _Path = part.Substring(equal + 1).Trim().Replace('\\', '/');
            }
            Sqlite = new SqliteConnection("Data Source=" + _Path);
        }

        public ConnectionState State
        {
            get { return Sqlite.State; }
        }

        public void Open()
        {
            // A missing file throws FileNotFoundException before SQLite is touched; the Jet
            // provider reports a missing database as an OleDbException instead.
            if (!File.Exists(_Path))
                throw new FileNotFoundException("The database file does not exist.", _Path);
            Sqlite.Open();
        }

        public void Close()
        {
            Sqlite.Close();
        }

        public OleDbTransaction BeginTransaction()
        {
            return new OleDbTransaction(Sqlite.BeginTransaction());
        }
    }

    public class OleDbTransaction
    {
        internal SqliteTransaction Sqlite;

        internal OleDbTransaction(SqliteTransaction transaction)
        {
            Sqlite = transaction;
        }

        public void Commit()
        {
            Sqlite.Commit();
        }

        public void Rollback()
        {
            Sqlite.Rollback();
        }
    }

    public class OleDbCommand
    {
        private SqliteCommand _Command;

        public OleDbCommand(string sql, OleDbConnection connection, OleDbTransaction transaction)
        {
            _Command = new SqliteCommand(JetSql.ToSqlite(sql), connection.Sqlite, transaction == null ? null : transaction.Sqlite);
        }

        public int ExecuteNonQuery()
        {
            return _Command.ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            using (SqliteDataReader reader = _Command.ExecuteReader())
                return reader.Read() ? reader.GetValue(0) : null;
        }

        public OleDbDataReader ExecuteReader()
        {
            return new OleDbDataReader(_Command.ExecuteReader());
        }
    }

    public class OleDbDataReader
    {
        private SqliteDataReader _Reader;

        internal OleDbDataReader(SqliteDataReader reader)
        {
            _Reader = reader;
        }

        public bool IsClosed
        {
            get { return _Reader.IsClosed; }
        }

        public bool Read()
        {
            return _Reader.Read();
        }

        public object GetValue(int ordinal)
        {
            return _Reader.GetValue(ordinal);
        }

        public void Close()
        {
            _Reader.Close();
        }
    }

    /// <summary>
    /// Rewrites the Jet-only parts of a statement for SQLite: #date# literals, select top N and the +
    /// that joins strings. Text inside '...' and names inside [...] pass unchanged.
    /// </summary>
    internal static class JetSql
    {
        private static readonly Regex Top = new Regex(@"\Gselect\s+top\s+(\d+)\s+", RegexOptions.IgnoreCase);

        internal static string ToSqlite(string sql)
        {
            StringBuilder result = new StringBuilder();
            Dictionary<int, string> limits = new Dictionary<int, string>();
            int depth = 0;
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                int end;
                if (c == '\'')
                {
                    end = i + 1;
                    while (end < sql.Length && (sql[end] != '\'' || (end + 1 < sql.Length && sql[end + 1] == '\'')))
                        end += sql[end] == '\'' ? 2 : 1;
                    result.Append(sql, i, end + 1 - i);
                    i = end + 1;
                }
                else if (c == '[')
                {
                    end = sql.IndexOf(']', i);
                    result.Append(sql, i, end + 1 - i);
                    i = end + 1;
                }
                else if (c == '#')
                {
                    end = sql.IndexOf('#', i + 1);
                    // Jet reads a #date# literal month first, whatever the culture.
                    DateTime date = DateTime.Parse(sql.Substring(i + 1, end - i - 1), CultureInfo.InvariantCulture);
                    result.Append('\'').Append(date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)).Append('\'');
                    i = end + 1;
                }
                else if (c == '+' && (result.ToString().TrimEnd().EndsWith("'") || sql.Substring(i + 1).TrimStart().StartsWith("'")))
                {
                    // A + becomes || only when a quoted literal sits right before or after it. Jet
                    // also joins two text columns with +, but here that stays SQLite's numeric
                    // addition.
                    result.Append("||");
                    i++;
                }
                else if ((i == 0 || !char.IsLetterOrDigit(sql[i - 1])) && Top.Match(sql, i).Success)
                {
                    Match match = Top.Match(sql, i);
                    limits[depth] = match.Groups[1].Value;
                    result.Append("select ");
                    i += match.Length;
                }
                else
                {
                    if (c == '(') depth++;
                    if (c == ')') AppendLimit(result, limits, depth--);
                    result.Append(c);
                    i++;
                }
            }
            AppendLimit(result, limits, depth);
            return result.ToString();
        }

        private static void AppendLimit(StringBuilder result, Dictionary<int, string> limits, int depth)
        {
            string limit;
            if (!limits.TryGetValue(depth, out limit)) return;
            result.Append(" limit ").Append(limit);
            limits.Remove(depth);
        }

        internal static DateTime ToDate(object value)
        {
            return value is DateTime ? (DateTime)value : DateTime.Parse(value.ToString(), CultureInfo.InvariantCulture);
        }
    }

    /// <summary>Jet's cstr(value): the value as text.</summary>
    [SqliteFunction(Name = "cstr", Arguments = 1, FuncType = FunctionType.Scalar)]
    internal class JetCstr : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            return Convert.ToString(args[0], CultureInfo.CurrentCulture);
        }
    }

    /// <summary>Jet's datepart(part, date) for the parts 'yyyy', 'm' and 'd'.</summary>
    [SqliteFunction(Name = "datepart", Arguments = 2, FuncType = FunctionType.Scalar)]
    internal class JetDatepart : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            DateTime date = JetSql.ToDate(args[1]);
            switch (args[0].ToString())
            {
                case "yyyy": return (long)date.Year;
                case "m": return (long)date.Month;
                case "d": return (long)date.Day;
                // Any other part throws here, whereas Jet's datepart also accepts parts such as
                // 'q', 'ww', 'h' and 'n'.
                default: throw new NotSupportedException("datepart " + args[0]);
            }
        }
    }

    /// <summary>Jet's cdate(text): the date, as text that sorts in date order.</summary>
    [SqliteFunction(Name = "cdate", Arguments = 1, FuncType = FunctionType.Scalar)]
    internal class JetCdate : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            return JetSql.ToDate(args[0]).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
