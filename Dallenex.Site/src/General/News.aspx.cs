/*
 * Public news list with paging. The Newses control is refreshed, and the Pager then gets this
 * page's URL and the news Count before its own Refresh.
 */
using System;

using Dallenex.Site.Controls;
using Dallenex.Site.Controls.General;

namespace Dallenex.Site.General
{
	/// <summary>
	/// The news collector in the General scope.
	/// </summary>
	public class News : System.Web.UI.Page
	{
	    /// <summary>
	    /// A control to inlcude the newses.
	    /// </summary>
	    protected Newses Newses;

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
            // The bare rethrow below passes any failure on unchanged with its stack trace.
            try
            {
                this.Newses.Refresh();

                // Paging links return to this same page.
                this.Pager.Url = "/General/News.aspx";
                this.Pager.Count = this.Newses.Count;
                this.Pager.Refresh();
            }
            catch
            {
                throw;
            }
        }
	}
}
