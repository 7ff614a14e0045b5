using System;

using Dallenex.Site.Controls.Admin;

namespace Dallenex.Site.Admin
{
	/// <summary>
	/// The writer in the Admin scope.
	/// </summary>
	public class Write : System.Web.UI.Page
	{
        /// <summary>
        /// A control to indicate the articler.
        /// </summary>
        protected Articler Articler;

        /// <summary>
        /// Load the controls of the page and draw with data.
        /// </summary>
        /// <param name="sender">A parameter is contained to indicate the class.</param>
        /// <param name="e">A parameter is contained to indicate the events.</param>
        protected void Page_Load(object sender, EventArgs e)
        {

        }
	}
}
