using System;

namespace Dallenex.Site.General
{
	/// <summary>
	/// The about in the General scope.
	/// </summary>
    public class About : System.Web.UI.Page
    {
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
