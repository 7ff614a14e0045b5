using System;

using Dallenex.Site.Controls.Users;

namespace Dallenex.Site.Users
{
	/// <summary>
	/// The user viewer in the Users scope.
	/// </summary>
	public class View : System.Web.UI.Page
	{
        /// <summary>
        /// A control to indicate the viewer.
        /// </summary>
		protected Viewer Viewer;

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
