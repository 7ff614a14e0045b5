/*
 * Drives the account pages end to end. Each test acts through a Browser that submits forms and
 * keeps cookies, then checks the alert texts the page returns, the user read back through the
 * business layer, and the mails the site sent. Registration, mail validation, login, remember-me
 * cookies, password reset and change, profile edits and the login gate each get one test. Users
 * added with DataRulesTests.AddUser log in with the password secret, as the tests rely on, and are
 * logged in through remember-me cookies rather than the form.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Dallenex.Site.Info;
using Xunit;

namespace Dallenex.Site.Tests
{
    /// <summary>
    /// One test per account job (JOBS.md rows 7-14 and 28), through the started site and the mail it sends.
    /// </summary>
    [Collection("Site")]
    public class AccountsTests
    {
        /// <summary>
        /// The Site comes from the "Site" collection, so it is shared with every class in that
        /// collection, and xUnit runs those tests one at a time rather than in parallel.
        /// </summary>
        private readonly Site _Site;

        public AccountsTests(Site site)
        {
            _Site = site;
            // xUnit builds a new instance for every test, so UseDatabase runs once before each
            // test.
            _Site.UseDatabase();
        }

        /// <summary>
        /// The one Get of the home page lets the remember-me cookies log the browser in before the
        /// caller's first request.
        /// </summary>
        private Browser LoggedIn(string username, string password)
        {
            Browser browser = new Browser(_Site).Remember(username, password);
            browser.Get("/Default.aspx");
            return browser;
        }

        private static string Link(string mail)
        {
            // Keeps only the path and query of the validation link, without scheme and host, so it
            // can be compared or passed to Get as a site-relative URL. The query stops at the
            // first quote or angle bracket, and no match gives an empty string.
            return Regex.Match(mail, "http://[^/\"]*(/Users/Validation.aspx\\?Code=[^\"<]*)").Groups[1].Value;
        }

        [Fact]
        public void Register_StoresAUserAwaitingValidationAndMailsTheLink_AndRefusesTakenNamesAndEmails()
        {
            Browser browser = new Browser(_Site);
            browser.Get("/Users/Register.aspx");
            // The name admin already belongs to the seeded administrator, so this submit must get
            // the taken-name alert.
            browser.Submit("Registerer_Register", "Registerer_Username", "admin", "Registerer_Nickname", "重名", "Registerer_Password", "pass1234", "Registerer_Confirm", "pass1234", "Registerer_Email", "new1@example.org");
            Assert.Contains("该用户名已被注册，不能使用！", browser.Alerts());
            // A user holding the next submit's e-mail is added directly, so only the e-mail check
            // can refuse that submit.
            DataRulesTests.AddUser("taken", "taken@example.org", "TAKEN", Status.User.Normal, DateTime.Now);
            browser.Submit("Registerer_Register", "Registerer_Username", "zhang", "Registerer_Nickname", "张三", "Registerer_Password", "pass1234", "Registerer_Confirm", "pass1234", "Registerer_Email", "taken@example.org");
            Assert.Contains("该电子邮箱已被注册，不能使用！", browser.Alerts());

            // Registerer_Cookie set to on is what must leave the Username cookie that is checked
            // below.
            browser.Submit("Registerer_Register", "Registerer_Username", "zhang", "Registerer_Nickname", "张三", "Registerer_Password", "pass1234", "Registerer_Confirm", "pass1234", "Registerer_Email", "zhang@example.org", "Registerer_Cookie", "on");
            Assert.StartsWith("注册用户成功！", browser.Alerts().Single());
            Assert.Contains("document.location.href = \"/Users/Redirect.aspx\"", browser.Html);
            Info.Users.User user = new BLL.Users.User().GetUser("zhang", "pass1234");
            // A new registration is stored with the Validation status until the mailed link is
            // followed.
            Assert.Equal((long)Status.User.Validation, user.Status.Unique);
            Assert.Equal("zhang", browser.Cookies.GetCookies(new Uri(browser.Url))["Username"].Value);
            // Single requires exactly one mail to that address, and its link must carry the code
            // stored on the user.
            Assert.Equal("/Users/Validation.aspx?Code=" + user.Code, Link(_Site.Mails("zhang@example.org", 1).Single()));
        }

        [Fact]
        public void Validation_LinkFromTheMailLogsInAndSetsStatusNormal_AndAnUnknownCodeFails()
        {
            Browser browser = new Browser(_Site);
            // The unknown code is tried before this test registers anyone, so the failure alert
            // cannot come from a real code.
            browser.Get("/Users/Validation.aspx?Code=no-such-code");
            Assert.StartsWith("验证邮箱失败！", browser.Alerts().Single());

            browser.Get("/Users/Register.aspx");
            browser.Submit("Registerer_Register", "Registerer_Username", "li", "Registerer_Nickname", "李", "Registerer_Password", "pass1234", "Registerer_Confirm", "pass1234", "Registerer_Email", "li@example.org");
            // Following the mailed link both validates the address and logs in, which the Index
            // check below relies on.
            browser.Get(Link(_Site.Mails("li@example.org", 1).Single()));
            Assert.Contains("验证邮箱成功！感谢您注册成为我们的用户！", browser.Alerts());
            Assert.Equal((long)Status.User.Normal, new BLL.Users.User().GetUser("li", "pass1234").Status.Unique);
            Assert.Contains("(电子邮件已验证成功。)", browser.Get("/Users/Index.aspx"));
        }

        [Fact]
        public void Login_FormRefusesAWrongCaptcha_AndItsChecksFindTheUserByNameAndPassword()
        {
            Browser browser = new Browser(_Site);
            // Fetching Code.aspx first gives the session a captcha to compare against; the noImage
            // browser below skips it, to show that a form with no captcha issued is refused too.
            browser.Get("/Users/Code.aspx");
            browser.Get("/Users/Login.aspx");
            browser.Submit("Loginer_Login", "Loginer_Username", "admin", "Loginer_Password", "admin2026", "Loginer_Validation", "WRONG", "Loginer_Cookie", "on");
            Assert.Contains("验证码不正确，请重新输入！", browser.Alerts());
            Assert.Null(browser.Cookies.GetCookies(new Uri(browser.Url))["Username"]);
            Browser noImage = new Browser(_Site);
            noImage.Get("/Users/Login.aspx");
            noImage.Submit("Loginer_Login", "Loginer_Username", "admin", "Loginer_Password", "admin2026", "Loginer_Validation", "WRONG");
            Assert.Contains("验证码不正确，请重新输入！", noImage.Alerts());

            // What the form does once the captcha matches.
            BLL.Users.User users = new BLL.Users.User();
            // A wrong password yields a user object whose Username is null, not a null user, so
            // the check reads Username.
            Assert.Null(users.GetUser("admin", "wrong").Username);
            Info.Users.User admin = users.GetUser("admin", "admin2026");
            long times = admin.Times;
            admin.Last = DateTime.Now;
            // Each Login call must raise Times by exactly one.
            users.Login(admin);
            Assert.Equal(times + 1, users.GetUser("admin", "admin2026").Times);
        }

        [Fact]
        public void RememberMe_CookiesLogInWithoutTheForm()
        {
            Browser browser = new Browser(_Site).Remember("admin", "admin2026");
            string html = browser.Get("/Users/Password.aspx");
            // The remember-me cookies alone must reach a page behind the login gate without a
            // redirect to Login.aspx.
            Assert.EndsWith("/Users/Password.aspx", browser.Url);
            Assert.Contains("Passworder_Old", html);
            Assert.Contains("用 户 名：admin", browser.Get("/Default.aspx"));

            Browser nameOnly = new Browser(_Site);
            // A Username cookie with no password cookie must not log in, so the home page still
            // shows the login form.
            nameOnly.Cookies.Add(new System.Net.Cookie("Username", "admin", "/", "127.0.0.1"));
            Assert.Contains("Loginer_Username", nameOnly.Get("/Default.aspx"));
        }

        [Fact]
        public void ForgottenPassword_StoresAndMailsANewOne_AndRefusesAnUnknownEmail()
        {
            DataRulesTests.AddUser("forget", "forget@example.org", "FORGET", Status.User.Normal, DateTime.Now);
            Browser browser = new Browser(_Site);
            browser.Get("/Users/Forget.aspx");
            browser.Submit("Forgeter_Ok", "Forgeter_Textbox", "nobody@example.org");
            Assert.Contains("该电子邮箱尚未被注册，请重新输入！", browser.Alerts());

            browser.Submit("Forgeter_Ok", "Forgeter_Textbox", "forget@example.org");
            Assert.StartsWith("您的密码已经被重置", browser.Alerts().Single());
            // The new password is read from the mail text after the password label; it must be six
            // characters long and must log the user in.
            string password = Regex.Match(_Site.Mails("forget@example.org", 1).Single(), "密　码：<[^>]*>([^<]*)<").Groups[1].Value;
            Assert.Equal(6, password.Length);
            Assert.Equal("forget", new BLL.Users.User().GetUser("forget", password).Username);

            // This user's stored e-mail is not a mail address, so the reset must still be stored
            // while the alert reports that sending failed.
            DataRulesTests.AddUser("nomail", "nomail.example.org", "NOMAIL", Status.User.Normal, DateTime.Now);
            browser.Submit("Forgeter_Ok", "Forgeter_Textbox", "nomail.example.org");
            Assert.StartsWith("您的密码已经被重置，但邮件发送失败", browser.Alerts().Single());
        }

        [Fact]
        public void ChangePassword_RefusesAWrongOldOne_AndTheNewOneLogsIn()
        {
            DataRulesTests.AddUser("changer", "changer@example.org", "CHANGER", Status.User.Normal, DateTime.Now);
            Browser browser = LoggedIn("changer", "secret");
            browser.Get("/Users/Password.aspx");
            // Three submits cover a wrong old password, a mismatched confirmation and then the
            // valid change; only the last may store the new password.
            browser.Submit("Passworder_Ok", "Passworder_Old", "wrong", "Passworder_New", "newer123", "Passworder_Confirm", "newer123");
            Assert.Contains("原密码不正确，请重新输入！", browser.Alerts());
            browser.Submit("Passworder_Ok", "Passworder_Old", "secret", "Passworder_New", "newer123", "Passworder_Confirm", "newer124");
            Assert.Contains("新密码和确认密码不相同，请重新输入！", browser.Alerts());

            browser.Submit("Passworder_Ok", "Passworder_Old", "secret", "Passworder_New", "newer123", "Passworder_Confirm", "newer123");
            Assert.Contains("更改密码成功！", browser.Alerts());
            Assert.Equal("changer", new BLL.Users.User().GetUser("changer", "newer123").Username);
            // After the change, the old password no longer finds the user.
            Assert.Null(new BLL.Users.User().GetUser("changer", "secret").Username);
        }

        [Fact]
        public void Profile_IsStoredAwaitingValidationWithAMail_AndAnEmailOfAnotherUserIsRefused()
        {
            DataRulesTests.AddUser("other", "other@example.org", "OTHER", Status.User.Normal, DateTime.Now);
            long unique = DataRulesTests.AddUser("profile", "profile@example.org", "PROFILE", Status.User.Normal, DateTime.Now);
            Browser browser = LoggedIn("profile", "secret");
            browser.Get("/Users/Detail.aspx");
            browser.Submit("Detailer_Ok", "Detailer_Nickname", "新昵称", "Detailer_Email", "other@example.org");
            Assert.Contains("该电子邮箱已被注册，不能使用！", browser.Alerts());

            browser.Submit("Detailer_Ok", "Detailer_Nickname", "新昵称", "Detailer_Email", "changed@example.org");
            Assert.StartsWith("更改信息成功！", browser.Alerts().Single());
            Info.Users.User user = new BLL.Users.User().GetUser(unique);
            Assert.Equal(new[] { "新昵称", "changed@example.org" }, new[] { user.Nickname, user.Email });
            // Changing the e-mail puts a Normal user back to Validation, and the mail carries the
            // code the user already had from AddUser rather than a new one.
            Assert.Equal((long)Status.User.Validation, user.Status.Unique);
            Assert.Equal("/Users/Validation.aspx?Code=PROFILE", Link(_Site.Mails("changed@example.org", 1).Single()));
        }

        [Fact]
        public void MyAccount_ShowsTheProfile_AndResendsTheValidationMailUntilValidated()
        {
            Browser admin = LoggedIn("admin", "admin2026");
            // Redirect.aspx must send the administrator to the admin index, and the plain user
            // below to the user index.
            admin.Get("/Users/Redirect.aspx");
            Assert.EndsWith("/Admin/Index.aspx", admin.Url);
            Assert.Contains("(电子邮件已验证成功。)", admin.Html);

            DataRulesTests.AddUser("waiting", "waiting@example.org", "WAITING", Status.User.Validation, DateTime.Now);
            Browser browser = LoggedIn("waiting", "secret");
            string html = browser.Get("/Users/Redirect.aspx");
            Assert.EndsWith("/Users/Index.aspx", browser.Url);
            Assert.Contains("用 户 名：waiting", html);
            Assert.Contains("再次发送验证邮件", html);
            // Sender_Checkbox must be on for the resend, and the mailed link must carry the
            // unchanged code WAITING.
            browser.Submit("Sender_Ok", "Sender_Checkbox", "on");
            Assert.StartsWith("您的已发送到您注册的邮箱了！", browser.Alerts().Single());
            Assert.Equal("/Users/Validation.aspx?Code=WAITING", Link(_Site.Mails("waiting@example.org", 1).Single()));
        }

        [Fact]
        public void LoginGate_SendsVisitorsToLogin_AndUsersAwayFromAdminPages()
        {
            Browser visitor = new Browser(_Site);
            // A visitor who is not logged in is sent to the login page from both user and admin
            // pages, while a logged-in non-admin is sent to the user index from admin pages.
            visitor.Get("/Users/Password.aspx");
            Assert.EndsWith("/Users/Login.aspx", visitor.Url);
            visitor.Get("/Admin/Write.aspx");
            Assert.EndsWith("/Users/Login.aspx", visitor.Url);

            DataRulesTests.AddUser("plain", "plain@example.org", "PLAIN", Status.User.Normal, DateTime.Now);
            Browser user = LoggedIn("plain", "secret");
            user.Get("/Admin/News.aspx");
            Assert.EndsWith("/Users/Index.aspx", user.Url);
            user.Get("/Admin/User.aspx");
            Assert.EndsWith("/Users/Index.aspx", user.Url);
        }
    }
}
