using System;

using Dallenex.Site.Controls.Admin;

namespace Dallenex.Site.Admin
{
	/// <summary>
	/// The detail in the Admin scope.
	/// </summary>
	public class Detail : System.Web.UI.Page
	{
        /// <summary>
        /// A control to indicate the detailer.
        /// </summary>
        protected Detailer Detailer;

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
