/*
 * Home page that combines a Loginer, the latest news, a Parameter control and the blog article
 * list with a pager. Page_Load sets up only the articles and the pager, in the same way as the
 * blog index. The Pager field is fully qualified to the Blogs namespace because both
 * Dallenex.Site.Controls and Dallenex.Site.Controls.Blogs are imported.
 */
using System;

using Dallenex.Site.Controls;
using Dallenex.Site.Controls.Blogs;
using Dallenex.Site.Controls.General;
using Dallenex.Site.Controls.Users;

namespace Dallenex.Site
{
	/// <summary>
	/// The default page.
	/// </summary>
	public class Default : System.Web.UI.Page
	{
        /// <summary>
        /// A controls to include the loginer.
        /// </summary>
        protected Loginer Loginer;

        /// <summary>
        /// A controls to include the last newses.
        /// </summary>
        protected LastNewses LastNewses;

        /// <summary>
        /// A controls to include the parameter.
        /// </summary>
        protected Parameter Parameter;

        /// <summary>
        /// A controls to include the articles.
        /// </summary>
        protected Articles Articles;

        /// <summary>
        /// A controls to include the pager.
        /// </summary>
        protected Dallenex.Site.Controls.Blogs.Pager Pager;

        /// <summary>
        /// Load the controls of the page and draw with data.
        /// </summary>
        /// <param name="sender">A parameter is contained to indicate the class.</param>
        /// <param name="e">A parameter is contained to indicate the events.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The articles are refreshed before their Count is handed to the pager.
            this.Articles.Refresh();

            // Paging from the home page links to the blog index, not back to Default.aspx.
            this.Pager.Url = "/Blogs/Index.aspx";
            this.Pager.Count = this.Articles.Count;
            this.Pager.Refresh();
        }
	}
}
