/*
 * Blog reading page with the same side controls as the blog index, plus an Articler and a comment
 * list with a Commenter. Page_Load refreshes the Comments control and then hands that same
 * instance to the Commenter before refreshing the Commenter. Because of this order, the Commenter
 * always receives a list that has already been refreshed in this request. The other controls get
 * no settings here.
 */
using System;

using Dallenex.Site.Controls.Blogs;

namespace Dallenex.Site.Blogs
{
	/// <summary>
	/// The reader in the Blogs scope.
	/// </summary>
	public class Read : System.Web.UI.Page
	{
        /// <summary>
        /// A control to indicate the kalendar.
        /// </summary>
        protected Kalendar Kalendar;

        /// <summary>
        /// A control to indicate the categories.
        /// </summary>
        protected Categories Categories;

        /// <summary>
        /// A control to indicate the last comments.
        /// </summary>
        protected LastComments LastComments;

        /// <summary>
        /// A control to indicate the top reads.
        /// </summary>
        protected TopReads TopReads;

        /// <summary>
        /// A control to indicate the top comments.
        /// </summary>
        protected TopComments TopComments;

        /// <summary>
        /// A control to indicate the stater.
        /// </summary>
        protected Stater Stater;

        /// <summary>
        /// A control to indicate the articler.
        /// </summary>
        protected Articler Articler;

        /// <summary>
        /// A control to indicate the comments.
        /// </summary>
        protected Comments Comments;

        /// <summary>
        /// A control to indicate the commenter.
        /// </summary>
        protected Commenter Commenter;

        /// <summary>
        /// Load the controls of the page and draw with data.
        /// </summary>
        /// <param name="sender">A parameter is contained to indicate the class.</param>
        /// <param name="e">A parameter is contained to indicate the events.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Comments are refreshed first, because the Commenter is given this instance next.
            this.Comments.Refresh();

            // The Commenter gets a reference to the page's Comments control, not a separate list,
            // so both work on one object.
            this.Commenter.Comments = this.Comments;
            // The Commenter is refreshed only after its Comments is set.
            this.Commenter.Refresh();
        }
	}
}
