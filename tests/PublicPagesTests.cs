/*
 * Checks the public pages by sending requests through Browser to the shared Site fixture and
 * matching the returned HTML. Most tests seed rows directly with the BLL and the DataRulesTests
 * helpers, then assert on page text, links and postback targets pulled out with regular
 * expressions. When a form needs a correct captcha, the tests post it with a wrong code to check
 * the refusal. They then perform the resulting data change through the BLL and reload the page.
 * Because the tests share the Site collection, xUnit runs them one after another against one site.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Dallenex.Site.Info;
using Xunit;

namespace Dallenex.Site.Tests
{
    /// <summary>
    /// One test per public job (JOBS.md rows 1-6 and 15-20), through the started site.
    /// </summary>
    [Collection("Site")]
    public class PublicPagesTests
    {
        /// <summary>
        /// The site fixture that xUnit injects for the Site collection and shares across this
        /// class's tests.
        /// </summary>
        private readonly Site _Site;

        /// <summary>
        /// xUnit builds a new instance for every test, so UseDatabase runs before each one.
        /// </summary>
        public PublicPagesTests(Site site)
        {
            _Site = site;
            _Site.UseDatabase();
        }

        /// <summary>
        /// Reads the number after the visit-count label. If the label is missing, the group is
        /// empty and long.Parse throws.
        /// </summary>
        private static long Visits(string html)
        {
            return long.Parse(Regex.Match(html, "访问次数：(\\d+)").Groups[1].Value);
        }

        /// <summary>
        /// Inserts a news item by user 1 whose content is a fixed prefix plus the title, so a read
        /// page can be checked for both.
        /// </summary>
        private long AddNews(string title, Status.News status, DateTime create)
        {
            Info.General.News news = new Info.General.News { Title = title, Content = "内容：" + title, Author = new Info.Users.User { Unique = 1 }, Status = new Status { Unique = (long)status }, Create = create, Modify = create };
            new BLL.General.News().Insert(news);
            return news.Unique;
        }

        /// <summary>
        /// Banners are stamped with the current time, unlike the fixed times used for articles and
        /// news.
        /// </summary>
        private long AddBanner(string title, string content)
        {
            Info.General.Banner banner = new Info.General.Banner { Title = title, Content = content, Author = new Info.Users.User { Unique = 1 }, Status = new Status { Unique = (long)Status.Banner.Normal }, Create = DateTime.Now, Modify = DateTime.Now };
            new BLL.General.Banner().Insert(banner);
            return banner.Unique;
        }

        /// <summary>
        /// A Browser keeps its session across requests. A second page load in the same session
        /// leaves the count unchanged, while a new Browser adds one.
        /// </summary>
        [Fact]
        public void VisitCounter_GrowsByOnePerNewSession()
        {
            Browser first = new Browser(_Site);
            long visits = Visits(first.Get("/Default.aspx"));
            Assert.Equal(visits, Visits(first.Get("/Default.aspx")));
            Assert.Equal(visits + 1, Visits(new Browser(_Site).Get("/Default.aspx")));
        }

        [Fact]
        public void HomePage_ShowsLoginBoxNewsStartDateArticlesByDayPagerAndBanner()
        {
            long category = DataRulesTests.AddCategory("首页分类");
            DataRulesTests.AddArticle(category, "首页文章", new DateTime(2026, 11, 20, 9, 30, 0));
            AddNews("首页新闻", Status.News.Normal, DateTime.Now);
            long banner = AddBanner("首页横幅", "横幅内容");

            Browser browser = new Browser(_Site);
            string html = browser.Get("/");
            // The root address must end up on Default.aspx, which Url shows after the request.
            Assert.EndsWith("/Default.aspx", browser.Url);
            Assert.Contains("Loginer_Username", html);
            Assert.Contains("首页新闻", html);
            // The start date is read from the stored parameters and formatted the same way the
            // page shows it.
            Assert.Contains("首次运行：" + new BLL.Parameter().GetParameter().Start.ToString("yyyy-MM-dd"), html);
            // (?s) lets .* cross line breaks, so this only checks that the day heading appears
            // somewhere before the article title.
            Assert.Matches("2026-11-20(?s).*首页文章", html);
            Assert.Contains("【共", html);
            Assert.Contains("/General/Read.aspx?Type=Banner&Unique=" + banner, html);
        }

        [Fact]
        public void BlogList_FiltersByPageCategoryAndDay_WithCalendarCategoriesAndStatistics()
        {
            long category = DataRulesTests.AddCategory("列表分类");
            long other = DataRulesTests.AddCategory("其他分类");
            DateTime day = new DateTime(2025, 3, 14, 8, 0, 0);
            // Eleven articles on consecutive earlier days, so article 1 is the newest and article
            // 11 the oldest.
            for (int i = 1; i <= 11; i++)
                DataRulesTests.AddArticle(category, "列表文章" + i, day.AddDays(-i));
            DataRulesTests.AddArticle(other, "其他文章", day);
            Browser browser = new Browser(_Site);

            string html = browser.Get("/Blogs/Index.aspx?Category=" + category);
            // The trailing < keeps article 1 from matching the start of article 10 or 11.
            Assert.Contains("列表文章1<", html);
            Assert.DoesNotContain("其他文章", html);
            Assert.Contains("【文章：11】", html);
            Assert.Contains("/Blogs/Index.aspx?Category=" + other, html);
            html = browser.Get("/Blogs/Index.aspx?Category=" + category + "&Number=2");
            // Page two holds only the eleventh article, so the list shows ten per page.
            Assert.Contains("列表文章11<", html);
            Assert.DoesNotContain("列表文章10<", html);

            html = browser.Get("/Blogs/Index.aspx?Date=2025-03-14");
            Assert.Contains("其他文章", html);
            Assert.DoesNotContain("列表文章1<", html);

            // One article today and one on the first day of the previous month give the calendar a
            // linked day in each month.
            DateTime now = DateTime.Now, previous = new DateTime(now.Year, now.Month, 1).AddMonths(-1);
            DataRulesTests.AddArticle(other, "本月文章", now.Date);
            DataRulesTests.AddArticle(other, "上月文章", previous);
            html = browser.Get("/Blogs/Index.aspx");
            Assert.Contains("/Blogs/Index.aspx?Date=" + now.ToString("yyyy-MM-dd"), html);
            // Finds the postback argument of the Kalendar link whose text begins with an encoded
            // <, the link that moves the calendar back.
            string argument = Regex.Match(html, "__doPostBack\\('[^']*Kalendar','(V\\d+)'\\)[^<]*>&lt;").Groups[1].Value;
            // Posts that argument back to the calendar control, which should then show the
            // previous month's heading and its linked day.
            html = browser.PostBack("ctl00$ContentPlaceHolder$Kalendar", argument);
            Assert.Contains(previous.Year + "年" + previous.Month + "月", html);
            Assert.Contains("/Blogs/Index.aspx?Date=" + previous.ToString("yyyy-MM-dd"), html);
        }

        [Fact]
        public void ReadArticle_ShowsItsPartsAndCountsEachRead()
        {
            long category = DataRulesTests.AddCategory("阅读分类");
            long article = DataRulesTests.AddArticle(category, "阅读文章 C<T>", new DateTime(2026, 1, 2, 3, 4, 5));
            Browser browser = new Browser(_Site);

            string html = browser.Get("/Blogs/Read.aspx?Unique=" + article);
            Assert.Contains("阅读文章", html);
            Assert.Contains(">brief<", html);
            Assert.Contains(">content<", html);
            Assert.Contains("[发表：2026-01-02 03:04:05]", html);
            // The first view shows 0 and the second shows 1, so the page displays the count from
            // before its own read was added.
            Assert.Contains("【阅读：0】", html);
            Assert.Contains("【阅读：1】", browser.Get("/Blogs/Read.aspx?Unique=" + article));
            Assert.Contains("Commenter_Editor", html);
            // The < and > in the title must come out HTML-encoded on both the article and the list
            // pages, never raw.
            Assert.Contains("阅读文章 C&lt;T&gt;", html);
            Assert.DoesNotContain("<T>", html + browser.Get("/Blogs/Index.aspx?Category=" + category));
        }

        [Fact]
        public void Comment_FormRefusesWrongCaptchaAndRegisteredName_AndPostedCommentsAreListed()
        {
            long article = DataRulesTests.AddArticle(DataRulesTests.AddCategory("评论分类"), "评论文章", DateTime.Now);
            Browser browser = new Browser(_Site);
            // Requests the captcha image between two loads of the article, then posts the form
            // from the second load.
            browser.Get("/Blogs/Read.aspx?Unique=" + article);
            browser.Get("/Users/Code.aspx");
            browser.Get("/Blogs/Read.aspx?Unique=" + article);

            browser.Submit("Commenter_Write", "Commenter_Username", "游客", "Commenter_Editor", "你好", "Commenter_Validation", "WRONG");
            Assert.Contains("验证码不正确，请重新输入！", browser.Alerts());
            // Posting as admin fails the name rule. Contains only checks that this message is
            // among the alerts, not that it is the only one.
            browser.Submit("Commenter_Write", "Commenter_Username", "admin", "Commenter_Editor", "你好", "Commenter_Validation", "WRONG");
            Assert.Contains("该用户名已被注册，不能使用！", browser.Alerts());

            // What the form does once the captcha matches.
            DataRulesTests.AddComment(article, "游客的评论", -1, Status.Comment.Normal, DateTime.Now);
            // Raising the article's comment count by hand matches what a successful post would do,
            // and the page must then show a count of 1.
            new BLL.Blogs.Article().AddComments(article);
            string html = browser.Get("/Blogs/Read.aspx?Unique=" + article);
            Assert.Contains("游客的评论", html);
            Assert.Contains("[作者：游客]", html);
            Assert.Contains("【评论：1】", html);

            // Remember sets up the admin login for this browser, and the visit to Default.aspx
            // comes before the article is read with that login.
            Browser author = new Browser(_Site).Remember("admin", "admin2026");
            long comment = DataRulesTests.AddComment(article, "作者的评论", 1, Status.Comment.Normal, DateTime.Now);
            author.Get("/Default.aspx");
            html = author.Get("/Blogs/Read.aspx?Unique=" + article);
            // Only a comment by the logged-in user gets a Modify link carrying its key.
            Assert.Contains("Modify('" + comment + "'", html);
            author.Get("/Users/Code.aspx");
            author.Get("/Blogs/Read.aspx?Unique=" + article);
            author.Submit("Commenter_Write", "Commenter_Hidden", comment.ToString(), "Commenter_Editor", "改过的评论", "Commenter_Validation", "WRONG");
            Assert.Contains("验证码不正确，请重新输入！", author.Alerts());
            Assert.Equal("作者的评论", new BLL.Blogs.Comment().GetComment(comment).Content);

            // What the form does with the 修改 link's comment once the captcha matches.
            new BLL.Blogs.Comment().Update(new Info.Blogs.Comment { Unique = comment, Title = "Re: 评论文章", Content = "改过的评论", Ip = "127.0.0.1", Status = new Status { Unique = 51 }, Modify = DateTime.Now.AddMinutes(1) });
            // After the update, the page shows the new content and a modified-time marker.
            html = author.Get("/Blogs/Read.aspx?Unique=" + article);
            Assert.Contains("改过的评论", html);
            Assert.Contains("[修改：", html);
        }

        [Fact]
        public void Comments_AreRemovedByTheirAuthor_AndHiddenOrDeletedByAnAdmin()
        {
            long article = DataRulesTests.AddArticle(DataRulesTests.AddCategory("管理评论"), "管理评论文章", DateTime.Now);
            long[] comments = new long[3];
            for (int i = 0; i < 3; i++)
                comments[i] = DataRulesTests.AddComment(article, "评论" + i, 1, Status.Comment.Normal, DateTime.Now.AddMinutes(i));
            Browser admin = new Browser(_Site).Remember("admin", "admin2026");
            admin.Get("/Default.aspx");
            string html = admin.Get("/Blogs/Read.aspx?Unique=" + article);
            // Takes the postback target from the delete link of the first comment. The same target
            // is then reused with other actions and keys.
            string target = Regex.Match(html, "__doPostBack\\('([^']*Comments)','Delete:" + comments[0] + "'\\)[^>]*>自杀<").Groups[1].Value;

            html = admin.PostBack(target, "Delete:" + comments[0]);
            Assert.DoesNotContain("Comments_Content_" + comments[0] + "\"", html);
            // A hidden comment stays in the page with placeholder text in place of its content,
            // while a deleted one vanishes.
            html = admin.PostBack(target, "Hide:" + comments[1]);
            Assert.Contains("Comments_Content_" + comments[1] + "\">(该回复已被隐藏。)<", html);
            html = admin.PostBack(target, "Delete:" + comments[2]);
            Assert.DoesNotContain("Comments_Content_" + comments[2] + "\"", html);
            // One row remains in the data because hidden comments are still listed and deleted
            // ones are dropped.
            Assert.Single(new BLL.Blogs.Comment().GetComments(article));
        }

        [Fact]
        public void ViewUser_ShowsThatUsersProfile()
        {
            // User 1 is the seeded admin, whose profile shows the name and an administrator label.
            string html = new Browser(_Site).Get("/Users/View.aspx?Unique=1");
            Assert.Contains("admin", html);
            Assert.Contains("管理员", html);
        }

        [Fact]
        public void News_ArePagedAndReadWithAuthorAndTimes()
        {
            DateTime create = new DateTime(2020, 5, 6, 7, 8, 9);
            long first = AddNews("旧新闻0", Status.News.Normal, create);
            // Ten more news items, each a minute older than the last, so news 0 is newest and news
            // 10 is alone on page two.
            for (int i = 1; i <= 10; i++)
                AddNews("旧新闻" + i, Status.News.Normal, create.AddMinutes(-i));
            Browser browser = new Browser(_Site);
            // &nbsp; ends each title in the list, so news 0 cannot match the start of news 10 and
            // news 1 cannot match news 10.
            Assert.Contains("旧新闻0&nbsp;", browser.Get("/General/News.aspx?Number=1"));
            string page = browser.Get("/General/News.aspx?Number=2");
            Assert.Contains("旧新闻10&nbsp;", page);
            Assert.DoesNotContain("旧新闻0&nbsp;", page);

            string html = browser.Get("/General/Read.aspx?Type=News&Unique=" + first);
            Assert.Contains("<b>旧新闻0</b>", html);
            Assert.Contains("内容：旧新闻0", html);
            Assert.Contains("admin", html);
            Assert.Contains("发表：2020-05-06 07:08:09", html);
        }

        [Fact]
        public void BannerMessage_IsReadFromTheBannerLine()
        {
            long banner = AddBanner("横幅标题", "横幅的消息");
            Browser browser = new Browser(_Site);
            // Takes the banner's read address from the Read call in the About page's script, then
            // loads it.
            string link = Regex.Match(browser.Get("/General/About.aspx"), "Read\\('(/General/Read.aspx\\?Type=Banner&Unique=" + banner + ")'\\)").Groups[1].Value;
            Assert.Contains("横幅的消息", browser.Get(link));
        }

        [Fact]
        public void Links_ArePaged_AndOpenTheirUrl()
        {
            for (int i = 0; i < 11; i++)
            {
                Info.General.Link link = new Info.General.Link { Title = "链接" + i, Url = "http://example.org/" + i, Author = new Info.Users.User { Unique = 1 }, Status = new Status { Unique = (long)Status.Link.Normal }, Create = new DateTime(2019, 1, 1).AddMinutes(-i), Modify = DateTime.Now };
                new BLL.General.Link().Insert(link);
            }
            string html = new Browser(_Site).Get("/General/Link.aspx?Number=2");
            // The URL sits inside a script string, so it is unescaped before the comparison.
            Assert.Contains("http://example.org/10", Regex.Unescape(Regex.Match(html, "Read\\('([^']*)'\\);\" class='A-Main'>链接10<").Groups[1].Value));
            Assert.DoesNotContain("链接9<", html);
        }

        [Fact]
        public void StaticPages_ShowTheirTitleAndMarkTheirMenuEntry()
        {
            // Each row gives the page, its heading and the menu entry it marks. The five service
            // pages all mark the same Service entry.
            string[][] pages =
            {
                new[] { "/General/About.aspx", "关于我们", "About" }, new[] { "/General/Contact.aspx", "联系我们", "Contact" },
                new[] { "/General/Map.aspx", "网站地图", "Map" }, new[] { "/General/Ally.aspx", "加入圈子", "Ally" },
                new[] { "/General/Civilized.aspx", "文明公约", "Service" }, new[] { "/General/Agreement.aspx", "服务条款", "Service" },
                new[] { "/General/Secrecy.aspx", "隐私保护", "Service" }, new[] { "/General/Copyright.aspx", "版权声明", "Service" },
                new[] { "/General/Duty.aspx", "免责声明", "Service" }, new[] { "/Allies/Index.aspx", "圈子", "Allies" },
            };
            Browser browser = new Browser(_Site);
            foreach (string[] page in pages)
            {
                string html = browser.Get(page[0]);
                Assert.Contains("<h2>" + page[1] + "</h2>", html);
                Assert.Matches("id=\"ctl00_" + page[2] + "\"[^>]*><span class=\"Mark\">", html);
                Assert.Single(Regex.Matches(html, "class=\"Mark\"").Cast<Match>());
            }
        }

        [Fact]
        public void Captcha_IsAGifOfFiveCharacters()
        {
            string type;
            // Gets the raw response bytes together with the content type, which must match
            // exactly, including its case.
            byte[] gif = new Browser(_Site).GetBytes("/Users/Code.aspx", out type);
            Assert.Equal("image/Gif", type);
            Assert.Equal("GIF8", System.Text.Encoding.ASCII.GetString(gif, 0, 4));
            // Per the GIF format, bytes 6 and 7 hold the image width in little-endian order. The
            // width must equal five times 11.5 rounded up, which is 58.
            Assert.Equal((int)Math.Ceiling(5 * 11.5), gif[6] + gif[7] * 256);
            // The code's characters come from all ten digits and 26 capital letters.
            Assert.Equal(36, Common.Function.GetRandomCode(2000).Distinct().Count());
        }
    }
}
