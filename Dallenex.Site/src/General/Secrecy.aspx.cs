using System;

namespace Dallenex.Site.General
{
	/// <summary>
	/// The secrecy statement in the General scope.
	/// </summary>
    public class Secrecy : System.Web.UI.Page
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
