/*
 * Lists users for administrators and pages through them. The Users control is refreshed first, and
 * the Pager is then given the page URL and the users' Count before its own Refresh.
 */
using System;

using Dallenex.Site.Controls;
using Dallenex.Site.Controls.Admin;

namespace Dallenex.Site.Admin
{
	/// <summary>
	/// The user reviewer in the Admin scope.
	/// </summary>
	public class User : System.Web.UI.Page
	{
	    /// <summary>
	    /// A control to inlcude the users.
	    /// </summary>
		protected Dallenex.Site.Controls.Admin.Users		Users;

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
			// Refresh comes first, so the Count passed to the pager is read after the list has
			// been refreshed.
			this.Users.Refresh();

            // Paging links point back to this same admin page.
            this.Pager.Url = "/Admin/User.aspx";
            this.Pager.Count = this.Users.Count;
            this.Pager.Refresh();
		}
	}
}
