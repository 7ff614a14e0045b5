/*
 * Helpers shared by ASP.NET Web Forms pages. Javascript queues startup scripts on a page (alert,
 * reload, redirect or caller-supplied code), passing message and URL text through Encode before it
 * goes into a double-quoted JavaScript literal. Function reads the signed-in User from session key
 * "User" to check login and admin rights, redirecting when a check fails, and to pick a per-user
 * folder. It also builds random codes, sends HTML mail through jmail with settings from
 * appSettings, and reads typed query-string values. Its number and date readers validate through
 * this namespace's Convert class before parsing.
 */
using System;
using System.Text;

using System.Web;
using System.Web.UI;
using System.Configuration;
using System.Security.Cryptography;

using Dallenex.Site.Info.Users;

namespace Dallenex.Site.Common
{
    // Javascript脚本
    public static class Javascript
    {
        /// <summary>
        /// 弹出提示信息
        /// </summary>
        /// <param name="page">页面</param>
        /// <param name="message">错误信息</param>
        public static void Alert(Page page, string message)
        {
            try
            {
                // ASP.NET registers a startup script once per type and key, so with the fixed key
                // "Alert" a second Alert on the same page in one request is ignored and only the
                // first message shows.
                page.ClientScript.RegisterStartupScript(typeof(Page), "Alert", "<script language=\"javascript\"> alert(\"" + Encode(message) + "\"); </script>");
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 刷新页面
        /// </summary>
        /// <param name="page">页面</param>
        public static void Reload(Page page)
        {
            try
            {
                // The fixed key "Reload" means only one reload script is registered per request,
                // however many times this is called.
                page.ClientScript.RegisterStartupScript(typeof(Page), "Reload", "<script language=\"javascript\"> document.location.reload(); </script>");
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 转向页面
        /// </summary>
        /// <param name="page">页面</param>
        /// <param name="url">转向的URL</param>
        public static void Href(Page page, string url)
        {
            try
            {
                // The URL goes through Encode, so quotes or "<" in it stay inside the string
                // literal instead of ending it or the script tag.
                page.ClientScript.RegisterStartupScript(typeof(Page), "Href", "<script language=\"javascript\"> document.location.href = \"" + Encode(url) + "\"; </script>");
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 注册脚本
        /// </summary>
        /// <param name="page">页面</param>
        /// <param name="key">关键字</param>
        /// <param name="script">脚本</param>
        public static void Register(Page page, string key, string script)
        {
            try
            {
                // The script text is wrapped as it is, with no Encode, so any caller data in it
                // must already be escaped. Using "Alert", "Reload" or "Href" as the key collides
                // with those methods, and whichever registers second is dropped.
                page.ClientScript.RegisterStartupScript(typeof(Page), key, "<script language=\"javascript\">" + script + "</script>");
            }
            catch
            {
                throw;
            }
        }
        private static string Encode(string value)
        {
            if (value == null) return string.Empty;
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\'': sb.Append("\\'"); break;
                    default:
                        if (c < 0x20 || c == '<' || c == '>' || c == '&' || c == '\u2028' || c == '\u2029')
                            sb.Append("\\u" + ((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }
    }
    // 系统参数
    public static class Parameter
    {
        /// <summary>
        /// Static fields are shared by every request and thread in the application, not held per
        /// user.
        /// </summary>
        public static string Parent = string.Empty;
        public static string Filename = string.Empty;
    }
    // 函数
    public static class Function
    {
        /// <summary>
        /// Chooses the check in IsLogined: User passes any signed-in session, while Admin also
        /// requires User.Admin.
        /// </summary>
        public enum Type
        {
            Admin,
            User
        }

        /// <summary>
        /// 获得指定长度的随机码
        /// </summary>
        /// <param name="length">长度</param>
        /// <returns>随机码</returns>
        public static string GetRandomCode(int length)
        {
            try
            {
                int num;
                char ch;
                string code = string.Empty;
                // Uses the cryptographic generator and draws four fresh bytes for each output
                // character.
                RandomNumberGenerator rnd = RandomNumberGenerator.Create();
                byte[] buffer = new byte[4];
                for (int i = 0; i < length; i++)
                {
                    rnd.GetBytes(buffer);
                    // Masking with int.MaxValue clears the sign bit, so num is never negative and
                    // the modulo steps below yield indexes in range.
                    num = BitConverter.ToInt32(buffer, 0) & int.MaxValue;
                    // Even values give a digit and odd values a capital letter, both from the rest
                    // of the bits: 36 gives 18 % 10 = 8, so '8'; 37 gives 18 % 26 = 18, so 'A' + 18
                    // = 'S'. A length of zero or less returns an empty string.
                    if (num % 2 == 0)
                    {
                        ch = (char)('0' + (num / 2) % 10);
                    }
                    else
                    {
                        ch = (char)('A' + (num / 2) % 26);
                    }
                    code += ch.ToString();
                }
                return code;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 发送邮件
        /// </summary>
        /// <param name="to">收件人</param>
        /// <param name="subject">邮件标题</param>
        /// <param name="content">邮件内容</param>
        /// <returns>True - 成功，False - 失败</returns>
        public static bool SendMail(string to, string subject, string content)
        {
            // Created before the try so the finally block can Close it even when reading settings
            // fails.
            jmail.MessageClass message = new jmail.MessageClass();
            try
            {
                // AppSettingsReader.GetValue throws InvalidOperationException when a key is
                // absent, so all five Email: settings must exist in configuration.
                AppSettingsReader reader = new AppSettingsReader();
                string from = reader.GetValue("Email:From", typeof(string)).ToString();
                string username = reader.GetValue("Email:Username", typeof(string)).ToString();
                string password = reader.GetValue("Email:Password", typeof(string)).ToString();
                string name = reader.GetValue("Email:Name", typeof(string)).ToString();
                string host = reader.GetValue("Email:Server", typeof(string)).ToString();

                message.Silent = true;
                message.Logging = true;
                // The body is sent as HTML in the GB2312 charset.
                message.ContentType = "text/html";
                message.Charset = "GB2312";
                message.From = from;
                message.MailServerUserName = username;
                message.MailServerPassWord = password;
                message.FromName = name;
                // Adds exactly one recipient, with empty strings for the other two arguments.
                message.AddRecipient(to, "", "");
                message.Subject = subject;
                message.Body = content;
                // The boolean Send returns is what the caller receives.
                return message.Send(host, false);
            }
            catch
            {
                throw;
            }
            finally
            {
                message.Close();
            }
        }
        /// <summary>
        /// 检查是否登录
        /// </summary>
        /// <param name="page">页面</param>
        /// <param name="type">用户类型</param>
        public static void IsLogined(Page page, Type type)
        {
            try
            {
                // Response.Redirect(url) ends the response by raising ThreadAbortException, so
                // nothing after a redirect runs. The catch below only rethrows it.
                if (page.Session["User"] == null)
                    page.Response.Redirect("/Users/Login.aspx");

                if (type == Type.User) return;
                
                // The cast assumes the session value is a User; any other type throws
                // InvalidCastException.
                User user = (User)page.Session["User"];
                if (!user.Admin)
                    page.Response.Redirect("/Users/Index.aspx");
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 检查是否是作者
        /// </summary>
        /// <param name="page">页面</param>
        /// <param name="unique">用户ID</param>
        /// <returns>True - 是，False - 不是</returns>
        public static bool IsAuthor(Page page, long unique)
        {
            try
            {
                // Anonymous sessions and any other user's ID both give false. Admin status does
                // not grant authorship here.
                bool allow = false;
                if (page.Session["User"] != null)
                {
                    User user = (User)page.Session["User"];
                    if (user.Unique == unique)
                        allow = true;
                }
                return allow;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 获得用户文件夹名
        /// </summary>
        /// <param name="page">页面</param>
        /// <returns>文件夹名</returns>
        public static string GetFolder(Page page)
        {
            try
            {
                // Every anonymous session shares the "Visitor" folder, while a signed-in user gets
                // a folder named after their Username.
                string folder = "Visitor";
                if (page.Session["User"] != null)
                {
                    User user = (User)page.Session["User"];
                    folder = user.Username;
                }
                return folder;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 获得游客名
        /// </summary>
        /// <param name="page">页面</param>
        /// <returns>游客名</returns>
        public static string GetVisitor(Page page)
        {
            try
            {
                string username = string.Empty;
                // The Visitor cookie is read from HttpContext.Current only when nobody is signed
                // in. A signed-in session or a missing cookie returns an empty string.
                if (page.Session["User"] == null && HttpContext.Current.Request.Cookies["Visitor"] != null)
                {
                    HttpCookie cookie = HttpContext.Current.Request.Cookies["Visitor"];
                    username = cookie.Value;
                }
                return username;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 获得用户
        /// </summary>
        /// <param name="page">页面</param>
        /// <returns>用户</returns>
        public static User GetUser(Page page)
        {
            try
            {
                // Returns null when not signed in, so callers must check before using the result.
                User user = null;
                if (page.Session["User"] != null)
                    user = (User)page.Session["User"];
                return user;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 获得数值
        /// </summary>
        /// <param name="page">页面</param>
        /// <param name="name">参数名</param>
        /// <param name="error">失败性</param>
        /// <returns>数值</returns>
        public static long GetNumber(Page page, string name, bool error)
        {
            try
            {
                // A missing parameter throws when error is true and otherwise returns -1. A
                // present but empty, negative or non-numeric value throws FormatException whatever
                // error is.
                if (page.Request.QueryString[name] == null && error)
                    throw new ArgumentNullException(string.Format("{0} can not be null.", name));

                if (page.Request.QueryString[name] == null && !error)
                    return -1;

                // Convert here resolves to this namespace's class, not System.Convert. Its
                // IsNumber rejects any "-" and values outside the range of long, so "-5" and
                // "99999999999999999999" both throw FormatException, while "+5" and " 5" pass and
                // parse to 5.
                if (!Convert.IsNumber(page.Request.QueryString[name].ToString()))
                    throw new FormatException("String was not recognized as a valid Number.");

                return long.Parse(page.Request.QueryString[name].ToString());
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 获得日期
        /// </summary>
        /// <param name="page">页面</param>
        /// <param name="name">参数名</param>
        /// <param name="error">失败性</param>
        /// <returns>日期</returns>
        public static DateTime GetDate(Page page, string name, bool error)
        {
            try
            {
                // Missing with error false returns DateTime.MinValue, which callers can test for.
                // IsDate and DateTime.Parse both use the current culture, so what passes the check
                // also parses.
                if (page.Request.QueryString[name] == null && error)
                    throw new ArgumentNullException(string.Format("{0} can not be null.", name));

                if (page.Request.QueryString[name] == null && !error)
                    return DateTime.MinValue;

                if (!Convert.IsDate(page.Request.QueryString[name].ToString()))
                    throw new FormatException("String was not recognized as a valid Date.");

                return DateTime.Parse(page.Request.QueryString[name].ToString());
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 获得文本
        /// </summary>
        /// <param name="page">页面</param>
        /// <param name="name">参数名</param>
        /// <param name="error">失败性</param>
        /// <returns>文本</returns>
        public static string GetString(Page page, string name, bool error)
        {
            try
            {
                if (page.Request.QueryString[name] == null && error)
                    throw new ArgumentNullException(string.Format("{0} can not be null.", name));

                // Only a missing parameter gives null. A present but empty value comes back as an
                // empty string.
                if (page.Request.QueryString[name] == null && !error)
                    return null;

                return page.Request.QueryString[name].ToString();
            }
            catch
            {
                throw;
            }
        }
    }
    // 类型判断函数
    public static class Convert
    {
        /// <summary>
        /// Any parse failure returns false, including null, which makes DateTime.Parse throw
        /// ArgumentNullException.
        /// </summary>
        public static bool IsDate(string value)
        {
            try
            {
                DateTime.Parse(value);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// True only when the text parses as a long under default integer rules: "12" and "-12"
        /// pass, while "12.5" and values beyond the range of long fail.
        /// </summary>
        public static bool IsNumeric(string value)
        {
            try
            {
                long.Parse(value);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Requires IsNumeric and no "-" anywhere, so "42" is true and "-3" false. A null value
        /// fails IsNumeric, then throws at IndexOf, and the catch turns that into false.
        /// </summary>
        public static bool IsNumber(string value)
        {
            try
            {
                bool result = IsNumeric(value);
                if (value.IndexOf(".") > 0) result = false;
                if (value.IndexOf("-") >= 0) result = false;
                return result;
            }
            catch
            {
                return false;
            }
        }
    }
}
