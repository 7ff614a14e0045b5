/*
 * Paged list of articles in the Users area, built from the Admin Articles control. The articles
 * are refreshed, and the Pager then gets this page's URL and the article Count before its own
 * Refresh.
 */
using System;

using Dallenex.Site.Controls;
using Dallenex.Site.Controls.Admin;

namespace Dallenex.Site.Users
{
	/// <summary>
	/// The article collector in the Users scope.
	/// </summary>
	public class Article : System.Web.UI.Page
	{
	    /// <summary>
	    /// A control to inlcude the articles.
	    /// </summary>
	    protected Articles Articles;

        /// <summary>
        /// A control to indicate the pager.
        /// </summary>
        protected Pager Pager;

        /// <summary>
        /// Load the controls of the page and draw with data.
        /// </summary>
        /// <param name="sender">A parameter is contained to indicate the class.</param>
        /// <param name="e">A parameter is contained to indicate the events.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The refresh comes before the Count is read for the pager.
            this.Articles.Refresh();

            // Paging links return to this same page.
            this.Pager.Url = "/Users/Article.aspx";
            this.Pager.Count = this.Articles.Count;
            this.Pager.Refresh();
        }
	}
}
