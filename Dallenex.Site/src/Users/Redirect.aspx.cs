/*
 * Sends a visitor to the right starting page. Logged-in administrators go to the admin index and
 * other logged-in users go to the users index. Visitors with no user in the session go to the
 * login page.
 */
using System;

using Dallenex.Site.Common;
using Dallenex.Site.Info.Users;

namespace Dallenex.Site.Users
{
	/// <summary>
	/// The redirect page in the Users scope.
	/// </summary>
	public class Redirect : System.Web.UI.Page
	{
        /// <summary>
        /// Load the controls of the page and draw with data.
        /// </summary>
        /// <param name="sender">A parameter is contained to indicate the class.</param>
        /// <param name="e">A parameter is contained to indicate the events.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            if ( this.Session["User"] != null )
            {
                // A user is looked up only when the session already holds one.
                User user = Function.GetUser(this);

                // Response.Redirect ends the response by default, so after the first redirect the
                // second check does not run.
                if ( user.Admin )  Response.Redirect("/Admin/Index.aspx");
                if ( !user.Admin ) Response.Redirect("/Users/Index.aspx");
            }
            else
            {
                Response.Redirect("/Users/Login.aspx");
            }
        }
	}
}
