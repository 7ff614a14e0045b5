/*
 * Shows administrators three lists of links, latest, expired and error, as three instances of one
 * Links control next to a Linker control. Each instance is given its Status and then refreshed,
 * with the assignment always before the Refresh. The three pairs share no state, so their order
 * among themselves does not matter.
 */
using System;

using Dallenex.Site.Controls.Admin;

namespace Dallenex.Site.Admin
{
	/// <summary>
	/// The link reviewer in the Admin scope.
	/// </summary>
	public class Link : System.Web.UI.Page
	{
        /// <summary>
        /// A control to indicate the status is last links.
        /// </summary>
        protected Links LastLinks;

        /// <summary>
        /// A control to indicate the status is expire links.
        /// </summary>
        protected Links ExpireLinks;

        /// <summary>
        /// A control to indicate the status is error links.
        /// </summary>
        protected Links ErrorLinks;

        /// <summary>
        /// A control to indicate the links.
        /// </summary>
        protected Linker Linker;

        /// <summary>
        /// Load the controls of the page and draw with data.
        /// </summary>
        /// <param name="sender">A parameter is contained to indicate the class.</param>
        /// <param name="e">A parameter is contained to indicate the events.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The list named LastLinks is given the Normal status.
            this.LastLinks.Type = Dallenex.Site.Controls.Admin.Links.Status.Normal;
            this.LastLinks.Refresh();

            // The Expire status makes this instance list the expired links.
            this.ExpireLinks.Type = Dallenex.Site.Controls.Admin.Links.Status.Expire;
            this.ExpireLinks.Refresh();

            // The Error status makes this instance list the links flagged with errors.
            this.ErrorLinks.Type = Dallenex.Site.Controls.Admin.Links.Status.Error;
            this.ErrorLinks.Refresh();
        }
	}
}
