/*
 * Exercises the administrator's pages end to end through one Browser that the constructor logs in
 * with remember-me cookies; xUnit runs that constructor again for every test. Each test adds or
 * edits an entry through an admin form and finds its edit link in the rendered list with EditLink.
 * It then submits a changed status or text and checks both the admin lists and what an anonymous
 * Browser sees on the public pages. Where a form needs a captcha, the test checks the refusal and
 * then takes the success path directly through the business layer.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Dallenex.Site.Info;
using Xunit;

namespace Dallenex.Site.Tests
{
    /// <summary>
    /// One test per writing and administration job (JOBS.md rows 21-27), logged in as the seeded administrator
    /// with the remember-me cookies.
    /// </summary>
    [Collection("Site")]
    public class AdminTests
    {
        private readonly Site _Site;
        private readonly Browser _Admin;

        public AdminTests(Site site)
        {
            _Site = site;
            _Site.UseDatabase();
            _Admin = new Browser(_Site).Remember("admin", "admin2026");
            // This first Get lets the cookies log the browser in before any test request.
            _Admin.Get("/Default.aspx");
        }

        /// <summary>The edit link that a list on an admin page gives the entry whose text starts so.</summary>
        private static string EditLink(string html, string page, string text)
        {
            // Matches page?Unique=digits only where a closing quote, the rest of that tag and the
            // given text follow. The text is inserted as a regular expression, so a trailing < as
            // in member10< requires the element text to end there. Value is the first match, or an
            // empty string when nothing matches.
            return Regex.Match(html, page + "\\?Unique=\\d+(?=\"[^>]*>" + text + ")").Value;
        }

        [Fact]
        public void WriteArticle_FormRefusesAWrongCaptcha_AndWrittenOrEditedArticlesAreListed()
        {
            long category = DataRulesTests.AddCategory("写作分类");
            _Admin.Get("/Users/Code.aspx");
            _Admin.Get("/Admin/Write.aspx");
            // The Get of Code.aspx just before gives the session a captcha, so WRONG is refused as
            // a mismatch and the article must not reach the blog index.
            _Admin.Submit("Articler_Write", "Articler_Category", category.ToString(), "Articler_Title", "新文章", "Articler_Brief", "摘要", "Articler_Content", "<p>正文</p>", "Articler_Code", "WRONG");
            Assert.Contains("验证码不正确，请重新输入！", _Admin.Alerts());
            Assert.DoesNotContain("新文章", _Admin.Get("/Blogs/Index.aspx"));

            // What the form does once the captcha matches: write, then edit through the author's 管理 link.
            long unique = DataRulesTests.AddArticle(category, "新文章", DateTime.Now);
            Assert.Contains("/Admin/Write.aspx?Unique=" + unique, _Admin.Get("/Blogs/Read.aspx?Unique=" + unique));
            Assert.Contains("value=\"新文章\"", _Admin.Get("/Admin/Write.aspx?Unique=" + unique));
            Info.Blogs.Article article = new BLL.Blogs.Article().GetArticle(unique);
            article.Title = "改过的文章";
            article.Top = true;
            article.Modify = DateTime.Now.AddMinutes(1);
            new BLL.Blogs.Article().Update(article);
            string html = _Admin.Get("/Blogs/Index.aspx?Category=" + category);
            Assert.Contains("改过的文章", html);
            Assert.Contains("/Images/Top.gif", html);
        }

        [Fact]
        public void ArticleList_LinksEachArticleToTheEditor_AndPagesOnItself()
        {
            long category = DataRulesTests.AddCategory("清单分类");
            long first = 0;
            // Creation times run from a day ahead down by one minute per article, so article 0 is
            // the newest and the hidden one. The assertions expect newest first, putting article
            // 10 on page 2. first - 10 is article 0's Unique only when the eleven inserts get
            // consecutive Uniques, which the match below relies on.
            for (int i = 0; i < 11; i++)
                first = Math.Max(first, DataRulesTests.AddArticle(category, "清单文章" + i, DateTime.Now.AddDays(1).AddMinutes(-i), i == 0 ? Status.Article.Hide : Status.Article.Normal));
            string html = _Admin.Get("/Users/Article.aspx");
            // (?s) lets .{0,200} cross line breaks, so the category, article 0's edit link and the
            // hidden marker must appear in that order, each within 200 characters of the one
            // before.
            Assert.Matches("清单分类(?s).{0,200}/Admin/Write.aspx\\?Unique=" + (first - 10) + "[^>]*>清单文章0<(?s).{0,200}隐藏", html);
            Assert.Contains("/Users/Article.aspx?Number=2", html);
            Assert.Contains("清单文章10<", _Admin.Get("/Users/Article.aspx?Number=2"));
        }

        [Fact]
        public void Categories_AreAddedAndEdited_IntoTheNormalHiddenAndDeletedLists()
        {
            _Admin.Get("/Admin/Category.aspx");
            _Admin.Submit("Categorier_Ok", "Categorier_Name", "管理分类", "Categorier_Remark", "备注");
            Assert.Contains("添加文章分类成功！", _Admin.Alerts());
            string html = _Admin.Get("/Admin/Category.aspx");
            string link = EditLink(html, "/Admin/Category.aspx", "管理分类");

            _Admin.Get(link);
            // The assertions expect status 42 to move the category into the hidden list and 43 to
            // move it on into the deleted list, judged by which empty-list placeholders disappear.
            _Admin.Submit("Categorier_Ok", "Categorier_Name", "隐藏的分类", "Categorier_Status", "42");
            Assert.Contains("修改文章分类成功！", _Admin.Alerts());
            html = _Admin.Get("/Admin/Category.aspx");
            Assert.Contains("隐藏的分类", html);
            Assert.DoesNotContain("(尚未有隐藏分类。)", html);
            _Admin.Get(link);
            _Admin.Submit("Categorier_Ok", "Categorier_Status", "43");
            Assert.Contains("(尚未有隐藏分类。)", _Admin.Get("/Admin/Category.aspx"));
            Assert.DoesNotContain("(尚未有删除分类。)", _Admin.Html);
        }

        [Fact]
        public void Banners_AreAddedExpiredAndEdited()
        {
            _Admin.Get("/Admin/Banner.aspx");
            _Admin.Submit("Bannerer_Write", "Bannerer_Title", "管理横幅", "Bannerer_Content", "横幅正文");
            Assert.Contains("添加横幅消息成功！", _Admin.Alerts());
            string link = EditLink(_Admin.Get("/Admin/Banner.aspx"), "/Admin/Banner.aspx", "管理横幅");
            Assert.Contains("管理横幅", new Browser(_Site).Get("/Default.aspx"));

            _Admin.Get(link);
            Assert.Contains(">横幅正文</textarea>", _Admin.Html);
            // Status 32 must take the banner off the public home page while it stays listed on the
            // admin page, whose expired-list placeholder disappears.
            _Admin.Submit("Bannerer_Write", "Bannerer_Title", "过期横幅", "Bannerer_Status", "32");
            Assert.Contains("修改横幅消息成功！", _Admin.Alerts());
            string html = _Admin.Get("/Admin/Banner.aspx");
            Assert.DoesNotContain("(尚未有过期消息。)", html);
            Assert.Contains("过期横幅", html);
            Assert.DoesNotContain("过期横幅", new Browser(_Site).Get("/Default.aspx"));
        }

        [Fact]
        public void Links_AreAddedExpiredMarkedBrokenAndEdited()
        {
            _Admin.Get("/Admin/Link.aspx");
            _Admin.Submit("Linker_Ok", "Linker_Title", "管理链接", "Linker_Url", "http://example.net/");
            Assert.Contains("添加友情链接成功！", _Admin.Alerts());
            // The second link is submitted from the page the first submit left, without a fresh
            // Get.
            _Admin.Submit("Linker_Ok", "Linker_Title", "坏链接", "Linker_Url", "http://broken.example/");
            string html = _Admin.Get("/Admin/Link.aspx");
            string link = EditLink(html, "/Admin/Link.aspx", "管理链接");
            string broken = EditLink(html, "/Admin/Link.aspx", "坏链接");

            _Admin.Get(link);
            // Statuses 62 and 63 must fill the expired and broken lists, so both placeholders
            // vanish, and both links must drop off the public link page.
            _Admin.Submit("Linker_Ok", "Linker_Title", "过期链接", "Linker_Status", "62");
            Assert.Contains("修改友情链接成功！", _Admin.Alerts());
            _Admin.Get(broken);
            _Admin.Submit("Linker_Ok", "Linker_Status", "63");
            html = _Admin.Get("/Admin/Link.aspx");
            Assert.DoesNotContain("(尚未有过期链接。)", html);
            Assert.DoesNotContain("(尚未有错误链接。)", html);
            html = new Browser(_Site).Get("/General/Link.aspx");
            Assert.DoesNotContain("过期链接", html);
            Assert.DoesNotContain("坏链接", html);
        }

        [Fact]
        public void News_AreAddedExpiredAndEdited()
        {
            _Admin.Get("/Admin/News.aspx");
            _Admin.Submit("Newser_Write", "Newser_Title", "管理新闻", "Newser_Content", "新闻正文");
            Assert.Contains("添加最新新闻成功！", _Admin.Alerts());
            string link = EditLink(_Admin.Get("/Admin/News.aspx"), "/Admin/News.aspx", "管理新闻");
            Assert.Contains("管理新闻", new Browser(_Site).Get("/General/News.aspx"));

            _Admin.Get(link);
            // Status 72 must keep the news on the admin list but take it off the public news page.
            _Admin.Submit("Newser_Write", "Newser_Title", "过期新闻", "Newser_Status", "72");
            Assert.Contains("修改最新新闻成功！", _Admin.Alerts());
            Assert.Contains("过期新闻", _Admin.Get("/Admin/News.aspx"));
            Assert.DoesNotContain("过期新闻", new Browser(_Site).Get("/General/News.aspx"));
        }

        [Fact]
        public void Users_ArePaged_AndAUsersChangesAreSaved_ButATakenNameOrEmailIsRefused()
        {
            // Creation times a year ahead, falling by a minute per user, make member0 the newest;
            // the assertions expect newest first, so member10 falls to page 2.
            for (int i = 0; i < 11; i++)
                DataRulesTests.AddUser("member" + i, "member" + i + "@example.org", "M" + i, Status.User.Normal, DateTime.Now.AddYears(1).AddMinutes(-i));
            Assert.Contains("member0", _Admin.Get("/Admin/User.aspx"));
            Assert.Contains("/Admin/User.aspx?Number=2", _Admin.Html);
            string html = _Admin.Get("/Admin/User.aspx?Number=2");
            Assert.Contains("member10", html);
            string link = EditLink(html, "/Admin/Detail.aspx", "member10<");

            _Admin.Get(link);
            // The edit page is reloaded before each submit, so a refused change does not carry
            // into the next submit.
            _Admin.Submit("Detailer_Ok", "Detailer_Username", "member1");
            Assert.Contains("该用户名已被注册，不能使用！", _Admin.Alerts());
            _Admin.Get(link);
            _Admin.Submit("Detailer_Ok", "Detailer_Email", "member1@example.org");
            Assert.Contains("该电子邮箱已被注册，不能使用！", _Admin.Alerts());

            // An ally is inserted through the business layer before the last edit, and after
            // saving, the option 本站 must still be the selected one.
            new BLL.Allies.Ally().Insert(new Info.Allies.Ally { Name = "友站", Homepage = "/", Remark = "", Status = new Status { Unique = (long)Status.Ally.Normal }, Create = DateTime.Now, Modify = DateTime.Now });
            _Admin.Get(link);
            // Admin on and status 84 must store the user as an administrator with the Lock status.
            _Admin.Submit("Detailer_Ok", "Detailer_Nickname", "新昵称", "Detailer_Admin", "on", "Detailer_Status", "84");
            Assert.Contains("更改用户信息成功！", _Admin.Alerts());
            Assert.Matches("<option[^>]*selected[^>]*>本站<", _Admin.Html);
            // The user's Unique is read back from the query string of the edit link.
            Info.Users.User user = new BLL.Users.User().GetUser(long.Parse(link.Split('=')[1]));
            Assert.Equal("新昵称", user.Nickname);
            Assert.True(user.Admin);
            Assert.Equal((long)Status.User.Lock, user.Status.Unique);
        }
    }
}
