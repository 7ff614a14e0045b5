using System;

using Dallenex.Site.Controls.General;

namespace Dallenex.Site.General
{
	/// <summary>
	/// The reader in the General scope.
	/// </summary>
	public class Read : System.Web.UI.Page
	{
        /// <summary>
        /// A control to indicate the reader.
        /// </summary>
        protected Reader Reader;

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
