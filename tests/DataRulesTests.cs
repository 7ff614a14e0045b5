/*
 * Checks the data rules through the BLL classes against the database that the Database base class
 * supplies, with no web pages involved. Each test seeds rows through the internal Add helpers,
 * then reads them back through the paged, filtered, statistics and lookup methods. Each helper
 * returns the key that Insert writes back into the object it is given. PublicPagesTests calls the
 * same helpers to seed its pages. The assertions rely on a starting state that holds one user,
 * admin with Unique 1, which the helpers use as the author and the user tests use as the other
 * account.
 */
using System;
using System.Collections;
using System.Linq;
using Dallenex.Site.Info;
using Xunit;

namespace Dallenex.Site.Tests
{
    /// <summary>
    /// The rules the jobs rest on, through the BLL, DAL, Provider and the Jet stand-in on a fresh database.
    /// </summary>
    public class DataRulesTests : Database
    {
        /// <summary>
        /// A fixed timestamp keeps creation times and their sort order independent of the clock;
        /// other times are built as offsets from it.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2026, 9, 30, 12, 0, 0);

        /// <summary>
        /// Inserts a category stamped with Day and returns the key that Insert sets on the object.
        /// The status defaults to Normal.
        /// </summary>
        internal static long AddCategory(string name, Status.Category status = Status.Category.Normal)
        {
            Info.Blogs.Category info = new Info.Blogs.Category { Name = name, Remark = "", Status = new Status { Unique = (long)status }, Create = Day, Modify = Day };
            new BLL.Blogs.Category().Insert(info);
            return info.Unique;
        }

        /// <summary>
        /// Inserts an article in the given category, written by user 1 and created at the given
        /// time, so callers control the newest-first order. Returns its new key.
        /// </summary>
        internal static long AddArticle(long category, string title, DateTime create, Status.Article status = Status.Article.Normal)
        {
            Info.Blogs.Article info = new Info.Blogs.Article
            {
                Category = new Info.Blogs.Category { Unique = category }, Title = title, Brief = "brief", Content = "content",
                Author = new Info.Users.User { Unique = 1 }, Ip = "127.0.0.1", Status = new Status { Unique = (long)status },
                Create = create, Modify = create
            };
            new BLL.Blogs.Article().Insert(info);
            return info.Unique;
        }

        /// <summary>
        /// Inserts a user with the given name, email, validation code, status and creation time.
        /// The Nickname is the username, and Last and Modify equal the creation time. The From ally
        /// is 1. Returns the key written back by Insert.
        /// </summary>
        internal static long AddUser(string username, string email, string code, Status.User status, DateTime create)
        {
            Info.Users.User info = new Info.Users.User
            {
                Username = username, Nickname = username, Password = "secret", Code = code, From = new Info.Allies.Ally { Unique = 1 },
                Email = email, Status = new Status { Unique = (long)status }, Create = create, Modify = create, Last = create
            };
            new BLL.Users.User().Insert(info);
            return info.Unique;
        }

        /// <summary>
        /// Inserts a comment whose title and content are both the given text. An author of -1 is
        /// treated as a visitor: the Visitor name is then filled in, and it is empty for a
        /// registered author.
        /// </summary>
        internal static long AddComment(long article, string content, long author, Status.Comment status, DateTime create)
        {
            Info.Blogs.Comment info = new Info.Blogs.Comment
            {
                Article = new Info.Blogs.Article { Unique = article }, Title = content, Content = content, Author = new Info.Users.User { Unique = author },
                Visitor = author == -1 ? "游客" : "", Ip = "127.0.0.1", Status = new Status { Unique = (long)status }, Create = create, Modify = create
            };
            new BLL.Blogs.Comment().Insert(info);
            return info.Unique;
        }

        /// <summary>
        /// Reads the Title property by reflection so one helper serves articles, news and links
        /// alike. An item type without Title would fail on the null PropertyInfo.
        /// </summary>
        private static string[] Titles(IList list)
        {
            return list.Cast<object>().Select(item => (string)item.GetType().GetProperty("Title").GetValue(item)).ToArray();
        }

        /// <summary>
        /// Five rows of each kind, fetched two per page, must give two rows, two rows and then the
        /// single oldest row. Rows come newest first by creation time.
        /// </summary>
        [Fact]
        public void Paging_GivesPageOneALaterPageAndALastShortPage_ForArticlesNewsLinksAndUsers()
        {
            long category = AddCategory("Paging");
            for (int i = 1; i <= 5; i++)
            {
                AddArticle(category, "A" + i, Day.AddMinutes(i));
                Info.General.News news = new Info.General.News { Title = "N" + i, Content = "c", Author = new Info.Users.User { Unique = 1 }, Status = new Status { Unique = (long)Status.News.Normal }, Create = Day.AddMinutes(i), Modify = Day };
                new BLL.General.News().Insert(news);
                Info.General.Link link = new Info.General.Link { Title = "L" + i, Url = "http://example.org/" + i, Author = new Info.Users.User { Unique = 1 }, Status = new Status { Unique = (long)Status.Link.Normal }, Create = Day.AddMinutes(i), Modify = Day };
                new BLL.General.Link().Insert(link);
                // The year offset puts these five users ahead of the seeded admin in the
                // newest-first order, so the third page ends with u1 and then admin.
                AddUser("u" + i, "u" + i + "@example.org", "C" + i, Status.User.Normal, Day.AddYears(1).AddMinutes(i));
            }
            // Each call overwrites count with the total matching rows, so checking it after the
            // last page is enough.
            long count;

            Assert.Equal(new[] { "A5", "A4" }, Titles(new BLL.Blogs.Article().GetArticles(2, 1, out count)));
            Assert.Equal(new[] { "A3", "A2" }, Titles(new BLL.Blogs.Article().GetArticles(2, 2, out count)));
            Assert.Equal(new[] { "A1" }, Titles(new BLL.Blogs.Article().GetArticles(2, 3, out count)));
            Assert.Equal(5, count);

            Assert.Equal(new[] { "N5", "N4" }, Titles(new BLL.General.News().GetNewses(2, 1, out count)));
            Assert.Equal(new[] { "N3", "N2" }, Titles(new BLL.General.News().GetNewses(2, 2, out count)));
            Assert.Equal(new[] { "N1" }, Titles(new BLL.General.News().GetNewses(2, 3, out count)));
            Assert.Equal(5, count);

            Assert.Equal(new[] { "L5", "L4" }, Titles(new BLL.General.Link().GetLinks(2, 1, out count)));
            Assert.Equal(new[] { "L3", "L2" }, Titles(new BLL.General.Link().GetLinks(2, 2, out count)));
            Assert.Equal(new[] { "L1" }, Titles(new BLL.General.Link().GetLinks(2, 3, out count)));
            Assert.Equal(5, count);

            Func<IList, string[]> names = list => list.Cast<Info.Users.User>().Select(user => user.Username).ToArray();
            Assert.Equal(new[] { "u5", "u4" }, names(new BLL.Users.User().GetUsers(2, 1, out count)));
            Assert.Equal(new[] { "u3", "u2" }, names(new BLL.Users.User().GetUsers(2, 2, out count)));
            Assert.Equal(new[] { "u1", "admin" }, names(new BLL.Users.User().GetUsers(2, 3, out count)));
            // Six users, not five: the five added here plus the seeded admin.
            Assert.Equal(6, count);
        }

        /// <summary>
        /// Filtering by category or by day must also return the matching distinct days, written as
        /// year-month-day without leading zeros.
        /// </summary>
        [Fact]
        public void ArticleFilters_ByCategoryAndDay_WithTheirDayLists()
        {
            long first = AddCategory("First");
            long second = AddCategory("Second");
            AddArticle(first, "Start of day", new DateTime(2026, 10, 2, 0, 0, 0));
            AddArticle(first, "End of day", new DateTime(2026, 10, 2, 23, 59, 59));
            AddArticle(second, "Next day", new DateTime(2026, 10, 3, 0, 0, 0));
            AddArticle(second, "September", new DateTime(2026, 9, 5, 8, 0, 0));
            long count;
            IList dates;

            IList list = new BLL.Blogs.Article().GetArticles(first, 10, 1, out count, out dates);
            Assert.Equal(new[] { "End of day", "Start of day" }, Titles(list));
            Assert.Equal(2, count);
            // With the category filter, the day list holds only the days that category's articles
            // fall on.
            Assert.Equal(new[] { "2026-10-2" }, dates.Cast<string>().ToArray());

            list = new BLL.Blogs.Article().GetArticles(new DateTime(2026, 10, 2), 10, 1, out count, out dates);
            Assert.Equal(new[] { "End of day", "Start of day" }, Titles(list));
            Assert.Equal(2, count);
            Assert.Equal(new[] { "2026-10-2" }, dates.Cast<string>().ToArray());

            list = new BLL.Blogs.Article().GetArticles(10, 1, out count, out dates);
            Assert.Equal(4, list.Count);
            // Without a filter, all four articles come back, and the three distinct days are
            // listed newest first.
            Assert.Equal(new[] { "2026-10-3", "2026-10-2", "2026-9-5" }, dates.Cast<string>().ToArray());

            // GetDates limits the day list to one year and month, so the September article drops
            // out.
            Assert.Equal(new[] { "2026-10-3", "2026-10-2" }, new BLL.Blogs.Article().GetDates(2026, 10).Cast<string>().ToArray());
        }

        /// <summary>
        /// With no articles, all three statistics are reported as -1. Otherwise they are the
        /// article count, the summed reads and the summed comments.
        /// </summary>
        [Fact]
        public void Statistics_AreMinusOneWithoutArticles_AndSumReadsAndCommentsWithSome()
        {
            long articles, reads, comments;
            new BLL.Blogs.Article().GetStat(out articles, out reads, out comments);
            Assert.Equal(new long[] { -1, -1, -1 }, new[] { articles, reads, comments });

            long category = AddCategory("Stat");
            long one = AddArticle(category, "One", Day);
            AddArticle(category, "Two", Day.AddHours(1));
            // Two AddReads calls and one AddComments call on the same article should give totals
            // of 2 and 1 across both articles.
            new BLL.Blogs.Article().AddReads(one);
            new BLL.Blogs.Article().AddReads(one);
            new BLL.Blogs.Article().AddComments(one);

            new BLL.Blogs.Article().GetStat(out articles, out reads, out comments);
            Assert.Equal(new long[] { 2, 2, 1 }, new[] { articles, reads, comments });
            // The dated overload counts only articles from the given day: every article here falls
            // on Day, and the following day has none, so the count there is -1 again.
            new BLL.Blogs.Article().GetStat(Day, out articles, out reads, out comments);
            Assert.Equal(new long[] { 2, 2, 1 }, new[] { articles, reads, comments });
            new BLL.Blogs.Article().GetStat(Day.AddDays(1), out articles, out reads, out comments);
            Assert.Equal(-1, articles);
        }

        /// <summary>
        /// Keys are handed out in sequence: each insert gets the previous key plus one. Users start
        /// at 2 because admin holds 1.
        /// </summary>
        [Fact]
        public void Counters_GiveEachNewRowTheNextNumber()
        {
            long first = AddCategory("First");
            Assert.Equal(first + 1, AddCategory("Second"));
            long article = AddArticle(first, "One", Day);
            Assert.Equal(article + 1, AddArticle(first, "Two", Day));
            Assert.Equal(2, AddUser("writer", "writer@example.org", "CODE1", Status.User.Normal, Day));
            Assert.Equal(3, AddUser("reader", "reader@example.org", "CODE2", Status.User.Normal, Day));

            // A provider runs its commands on after a transaction ends.
            Data.Provider data = new Data.Provider();
            data.OpenConnection();
            data.BeginTransaction();
            data.CommitTransaction();
            // The scalar is passed through Convert.ToInt64 so the check does not depend on the
            // numeric type the provider returns. Three users means admin plus the two added above.
            Assert.Equal(3L, System.Convert.ToInt64(data.ExecuteScalar("select count(*) from [User]")));
            data.CloseConnection();
        }

        /// <summary>
        /// Hidden rows stay in the lists and keep their Hide status, while deleted rows are left
        /// out.
        /// </summary>
        [Fact]
        public void StatusFilters_ListHiddenArticlesAndCommentsAsHidden_AndDropDeletedOnes()
        {
            long category = AddCategory("Status");
            AddArticle(category, "Shown", Day);
            AddArticle(category, "Hidden", Day.AddMinutes(1), Status.Article.Hide);
            AddArticle(category, "Deleted", Day.AddMinutes(2), Status.Article.Delete);
            long count;
            IList list = new BLL.Blogs.Article().GetArticles(10, 1, out count);
            // Articles come newest first, so Hidden, at one minute past Day, is listed before
            // Shown.
            Assert.Equal(new[] { "Hidden", "Shown" }, Titles(list));
            Assert.Equal((long)Status.Article.Hide, ((Info.Blogs.Article)list[0]).Status.Unique);

            long article = AddArticle(category, "Commented", Day.AddMinutes(3));
            AddComment(article, "Normal", -1, Status.Comment.Normal, Day);
            AddComment(article, "Hide", -1, Status.Comment.Hide, Day.AddMinutes(1));
            AddComment(article, "Delete", -1, Status.Comment.Delete, Day.AddMinutes(2));
            IList comments = new BLL.Blogs.Comment().GetComments(article);
            // Comments come oldest first, the reverse of articles, so the hidden one is second.
            Assert.Equal(new[] { "Normal", "Hide" }, Titles(comments));
            Assert.Equal((long)Status.Comment.Hide, ((Info.Blogs.Comment)comments[1]).Status.Unique);
        }

        /// <summary>
        /// The lookups return an empty user object, not null, when nothing matches, so the failure
        /// checks test Username for null.
        /// </summary>
        [Fact]
        public void UserLookups_ByNameAndPassword_ByEmail_AndByValidationCode()
        {
            long unique = AddUser("Writer", "writer@example.org", "CODE7", Status.User.Validation, Day);
            BLL.Users.User users = new BLL.Users.User();

            Assert.Equal(unique, users.GetUser("Writer", "secret").Unique);
            // A wrong password gives an object whose Username is null, while the right one returns
            // the user's key.
            Assert.Null(users.GetUser("Writer", "wrong").Username);
            Assert.Equal(unique, users.GetUser("writer@example.org", DAL.Users.User.Type.Email).Unique);

            Info.Users.User validated = users.Validation("CODE7");
            Assert.Equal(unique, validated.Unique);
            Assert.Equal((long)Status.User.Normal, validated.Status.Unique);
            Assert.Equal((long)Status.User.Normal, users.GetUser(unique).Status.Unique);
            Assert.Null(users.Validation("NOCODE").Username);

            // Under a culture that writes the day first, the stored dates stay the same.
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            // en-GB writes the day before the month. Saving a user under it and reading the user
            // back must still give exactly Day.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-GB");
            try
            {
                Assert.Equal(Day, users.GetUser(AddUser("Briton", "briton@example.org", "CODE8", Status.User.Normal, Day)).Create);
            }
            finally
            {
                // Restoring the saved culture in finally keeps a failed assertion from leaving the
                // thread culture changed for later tests.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// The string overloads match any user. The User overloads skip the row whose Unique equals
        /// the given user's, so a user editing their own record does not collide with themselves.
        /// </summary>
        [Fact]
        public void TakenNamesAndEmails_CountOnlyOtherUsers()
        {
            long unique = AddUser("Writer", "writer@example.org", "CODE7", Status.User.Normal, Day);
            BLL.Users.User users = new BLL.Users.User();

            Assert.True(users.IsUserExisted("Writer"));
            Assert.False(users.IsUserExisted("Newcomer"));
            Assert.True(users.IsEmailExisted("writer@example.org"));
            Assert.False(users.IsEmailExisted("new@example.org"));

            Info.Users.User same = new Info.Users.User { Unique = unique, Username = "Writer", Email = "writer@example.org" };
            Assert.False(users.IsUserExisted(same));
            Assert.False(users.IsEmailExisted(same));
            // Unique 1 is admin, a different row, so the same name and email count as taken.
            Info.Users.User other = new Info.Users.User { Unique = 1, Username = "Writer", Email = "writer@example.org" };
            Assert.True(users.IsUserExisted(other));
            Assert.True(users.IsEmailExisted(other));
        }

        [Fact]
        public void Visit_AddsOneToTheCounter()
        {
            BLL.Parameter parameter = new BLL.Parameter();
            // The check is relative to the stored counter, since it need not start at zero. Two
            // calls must add exactly two.
            long before = parameter.GetParameter().Visit;
            parameter.Visit();
            parameter.Visit();
            Assert.Equal(before + 2, parameter.GetParameter().Visit);
        }
    }
}
