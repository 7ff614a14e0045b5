/*
 * Runs the site as a separate process for the tests and drives it like a browser without scripts.
 * Site copies the web root into a temporary folder, points its mail at a fresh port, and passes
 * ports and paths to the start script through environment variables. It also reads the mails the
 * run writes under run/mail. Browser keeps cookies plus the last page's URL and HTML, and every
 * form post it makes is rebuilt from that HTML. So a page must be fetched with Get before Submit
 * or PostBack, and each response replaces the page the next call works from.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace Dallenex.Site.Tests
{
    /// <summary>
    /// Starts the site as the README does (./site start) on a copy of the web root, a fresh database and free
    /// ports, with its mail kept by stubs/smtp/smtp.py; stops it at the end.
    /// </summary>
    public class Site : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps parallel or leftover runs from sharing a folder; Dispose
        /// deletes it.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "dallenex-site-" + Guid.NewGuid().ToString("N"));
        public readonly int Port = FreePort();
        private readonly Dictionary<string, string> _Settings = new Dictionary<string, string>();

        public Site()
        {
            // The copy is made first so the web.config edit below changes only this run's copy,
            // never the web root it came from.
            Copy(Path.Combine(Database.Root, "Dallenex.Site", "src"), Path.Combine(Folder, "src"));
            Database.Make(Folder, "Dallenex.db");
            int smtp = FreePort();
            string config = Path.Combine(Folder, "src", "web.config");
            File.WriteAllText(config, File.ReadAllText(config).Replace("127.0.0.1:2525", "127.0.0.1:" + smtp));
            _Settings["ROOT"] = Path.Combine(Folder, "src");
            _Settings["RUN"] = Path.Combine(Folder, "run");
            _Settings["PORT"] = Port.ToString();
            _Settings["FASTCGI_PORT"] = FreePort().ToString();
            _Settings["SMTP_PORT"] = smtp.ToString();
            // Run reads these values, so every setting must be in place before the start call that
            // follows.
            _Settings["NO_BUILD"] = "1";
            Run("start");
        }

        public string MailFolder
        {
            get { return Path.Combine(Folder, "run", "mail"); }
        }

        /// <summary>
        /// The bodies of the mails sent to an address, oldest first, waiting until there are at least that many.
        /// </summary>
        public string[] Mails(string to, int atLeast)
        {
            string[] bodies = new string[0];
            // Polls up to 100 times with a 100 ms sleep after each pass, so about ten seconds,
            // rereading the whole folder each time. File names are ordered as strings, and the To
            // line only has to contain the address somewhere after "To: ".
            for (int i = 0; i < 100 && bodies.Length < atLeast; i++, System.Threading.Thread.Sleep(100))
                bodies = (Directory.Exists(MailFolder) ? Directory.GetFiles(MailFolder, "*.eml") : new string[0]).OrderBy(file => file)
                    .Select(file => File.ReadAllText(file, Encoding.ASCII)).Where(mail => Regex.IsMatch(mail, "^To: .*" + Regex.Escape(to), RegexOptions.Multiline))
                    .Select(Body).ToArray();
            // Fails the test with a message rather than returning fewer bodies than asked for.
            Assert.True(bodies.Length >= atLeast, "no mail to " + to);
            return bodies;
        }

        /// <summary>The body of a mail as System.Net.Mail writes it: quoted-printable text in GB2312.</summary>
        private static string Body(string mail)
        {
            // Index 1 is the text after the first blank line, which ends the headers, up to the
            // next blank line if there is one.
            string body = Regex.Split(mail, "\r?\n\r?\n", RegexOptions.None)[1];
            // Removes quoted-printable soft line breaks, so wrapped lines join up before decoding.
            body = Regex.Replace(body, "=\r?\n", "");
            // Each character yields at most one byte, so the body's length is an upper bound;
            // length counts the bytes actually used.
            byte[] bytes = new byte[body.Length];
            int length = 0;
            for (int i = 0; i < body.Length; i++)
            {
                if (body[i] != '=')
                    bytes[length++] = (byte)body[i];
                else
                    bytes[length++] = System.Convert.ToByte(body.Substring((i += 2) - 1, 2), 16);
            }
            return Encoding.GetEncoding("gb2312").GetString(bytes, 0, length);
        }

        /// <summary>Points the BLL of this process at the site's database, for the success paths behind a captcha.</summary>
        public void UseDatabase()
        {
            // Sets the same folder and file name the constructor passed to Database.Make.
            Common.Parameter.Parent = Folder;
            Common.Parameter.Filename = "Dallenex.db";
        }

        public void Dispose()
        {
            // Stops the site before deleting its folder, since the running site uses the files in
            // it.
            Run("stop");
            Directory.Delete(Folder, true);
        }

        private void Run(string command)
        {
            ProcessStartInfo start = new ProcessStartInfo(Path.Combine(Database.Root, "site"), command);
            // Environment variables can only be set on the ProcessStartInfo when shell execute is
            // off.
            start.UseShellExecute = false;
            foreach (KeyValuePair<string, string> setting in _Settings)
                start.EnvironmentVariables[setting.Key] = setting.Value;
            using (Process site = Process.Start(start))
            {
                site.WaitForExit();
                // A non-zero exit from start or stop fails the test or fixture that triggered it.
                Assert.Equal(0, site.ExitCode);
            }
        }

        private static int FreePort()
        {
            // Port 0 asks the system for any unused loopback port, which is read back and released
            // at once.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Recursive copy; File.Copy without overwrite fails if the target already holds a file of
        /// that name.
        /// </summary>
        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string folder in Directory.GetDirectories(from))
                Copy(folder, Path.Combine(to, Path.GetFileName(folder)));
        }
    }

    /// <summary>
    /// xUnit creates one Site for all test classes in the "Site" collection and disposes it after
    /// the last one.
    /// </summary>
    [CollectionDefinition("Site")]
    public class SiteCollection : ICollectionFixture<Site>
    {
    }

    /// <summary>
    /// A user's browser without scripts: keeps cookies, and posts a page's form back as a browser would.
    /// </summary>
    public class Browser
    {
        private readonly Site _Site;
        public readonly CookieContainer Cookies = new CookieContainer();
        public string Url;
        public string Html;

        public Browser(Site site)
        {
            _Site = site;
        }

        /// <summary>Logs in without the form, with the remember-me cookies the login box sets.</summary>
        public Browser Remember(string username, string password)
        {
            Cookies.Add(new Cookie("Username", username, "/", "127.0.0.1"));
            Cookies.Add(new Cookie("Password", password, "/", "127.0.0.1"));
            return this;
        }

        public string Get(string path)
        {
            return Send(path, null);
        }

        /// <summary>
        /// Unlike Get, this leaves Url and Html unchanged, so the current page's form stays
        /// available.
        /// </summary>
        public byte[] GetBytes(string path, out string type)
        {
            using (HttpWebResponse response = (HttpWebResponse)Request(path, null).GetResponse())
            using (MemoryStream body = new MemoryStream())
            {
                type = response.ContentType;
                response.GetResponseStream().CopyTo(body);
                return body.ToArray();
            }
        }

        /// <summary>
        /// Posts the current page's form with its fields as they stand, the given fields (named by the end of their
        /// name) set, and the image button clicked when one is named.
        /// </summary>
        public string Submit(string button, params string[] fields)
        {
            Dictionary<string, string> form = Form();
            for (int i = 0; i < fields.Length; i += 2)
                form[Name(fields[i])] = fields[i + 1];
            if (button != null)
            {
                string name = Regex.Matches(Html, "<input[^>]*type=\"image\"[^>]*>").Cast<Match>()
                    .Select(input => Attribute(input.Value, "name")).Single(n => n.EndsWith(button));
                // A real browser sends click coordinates for an image button, name.x and name.y.
                // The server sees that pair as the click, so any values will do.
                form[name + ".x"] = "5";
                form[name + ".y"] = "5";
            }
            return Send(Url, form);
        }

        /// <summary>Posts back as a link made by GetPostBackEventReference does.</summary>
        public string PostBack(string target, string argument)
        {
            Dictionary<string, string> form = Form();
            form["__EVENTTARGET"] = target;
            form["__EVENTARGUMENT"] = argument;
            return Send(Url, form);
        }

        public string[] Alerts()
        {
            // Only alert calls with a double-quoted argument are found. Escape sequences such as
            // \n are unescaped.
            return Regex.Matches(Html, "alert\\(\"([^\"]*)\"\\)").Cast<Match>().Select(m => Regex.Unescape(m.Groups[1].Value)).ToArray();
        }

        private Dictionary<string, string> Form()
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(Html, "<input[^>]*>"))
            {
                string type = Attribute(input.Value, "type") ?? "text";
                string name = Attribute(input.Value, "name");
                // A type-less input counts as text. An unchecked checkbox is left out as a browser
                // would leave it out. "checked" is searched anywhere in the tag, so an attribute
                // value containing it also counts.
                if (name == null || type == "image" || type == "submit" || (type == "checkbox" && !input.Value.Contains("checked"))) continue;
                form[name] = HttpUtility.HtmlDecode(Attribute(input.Value, "value") ?? (type == "checkbox" ? "on" : ""));
            }
            foreach (Match area in Regex.Matches(Html, "(?s)<textarea[^>]*>(.*?)</textarea>"))
                form[Attribute(area.Value, "name")] = HttpUtility.HtmlDecode(area.Groups[1].Value);
            foreach (Match select in Regex.Matches(Html, "(?s)<select[^>]*>(.*?)</select>"))
            {
                Match option = Regex.Match(select.Groups[1].Value, "<option[^>]*selected[^>]*>");
                // With no selected option, the first option stands in, as a browser posts for a
                // single-select list.
                if (!option.Success) option = Regex.Match(select.Groups[1].Value, "<option[^>]*>");
                if (option.Success) form[Attribute(select.Value, "name")] = HttpUtility.HtmlDecode(Attribute(option.Value, "value"));
            }
            return form;
        }

        private string Name(string end)
        {
            string name = Regex.Matches(Html, "\\sname=\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value)
                .Distinct().SingleOrDefault(key => key.EndsWith("$" + end) || key == end);
            Assert.True(name != null, "no field " + end);
            return name;
        }

        private static string Attribute(string tag, string name)
        {
            // Only double-quoted attributes preceded by whitespace are found; name goes into the
            // pattern unescaped.
            Match match = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return match.Success ? match.Groups[1].Value : null;
        }

        private HttpWebRequest Request(string path, Dictionary<string, string> form)
        {
            // The first request resolves against the site's root. Later ones resolve against the
            // current page, so "c.aspx" from /a/b.aspx becomes /a/c.aspx.
            Uri uri = new Uri(Url == null ? new Uri("http://127.0.0.1:" + _Site.Port + "/") : new Uri(Url), path);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            request.CookieContainer = Cookies;
            if (form != null)
            {
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                // Keys and values are URL-encoded as UTF-8 and joined with "&", the usual form
                // encoding.
                byte[] body = Encoding.UTF8.GetBytes(string.Join("&", form.Select(field => HttpUtility.UrlEncode(field.Key) + "=" + HttpUtility.UrlEncode(field.Value))));
                using (Stream stream = request.GetRequestStream())
                    stream.Write(body, 0, body.Length);
            }
            return request;
        }

        private string Send(string path, Dictionary<string, string> form)
        {
            using (HttpWebResponse response = (HttpWebResponse)Request(path, form).GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                // ResponseUri is the address after any redirects, so later posts go to the page
                // actually shown.
                Url = response.ResponseUri.ToString();
                Html = reader.ReadToEnd();
                return Html;
            }
        }
    }
}
