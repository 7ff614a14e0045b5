/*
 * Shows administrators the latest and the expired news as two instances of the same Newses control
 * next to a Newser control. Page_Load sets each instance's Status and then refreshes it, so the
 * assigned Type decides which news items that instance shows.
 */
using System;

using Dallenex.Site.Controls.Admin;

namespace Dallenex.Site.Admin
{
	/// <summary>
	/// The news reviewer in the Admin scope.
	/// </summary>
	public class News : System.Web.UI.Page
	{
        /// <summary>
        /// A control to indicate the status is last newses.
        /// </summary>
        protected Newses LastNewses;

        /// <summary>
        /// A control to indicate the status is expire newses.
        /// </summary>
        protected Newses ExpireNewses;

        /// <summary>
        /// A control to indicate the newses.
        /// </summary>
        protected Newser Newser;

        /// <summary>
        /// Load the controls of the page and draw with data.
        /// </summary>
        /// <param name="sender">A parameter is contained to indicate the class.</param>
        /// <param name="e">A parameter is contained to indicate the events.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The list named LastNewses uses the Normal status, and the Type is set before
            // Refresh.
            this.LastNewses.Type = Dallenex.Site.Controls.Admin.Newses.Status.Normal;
            this.LastNewses.Refresh();

            // The second instance differs from the first only by the Expire status.
            this.ExpireNewses.Type = Dallenex.Site.Controls.Admin.Newses.Status.Expire;
            this.ExpireNewses.Refresh();
        }
	}
}
