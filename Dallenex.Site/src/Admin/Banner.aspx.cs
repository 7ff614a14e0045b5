/*
 * Shows administrators two lists of banners, normal and expired, using two instances of the same
 * Banners control next to a Bannerer control. Page_Load gives each instance its Status first and
 * only then calls its Refresh, so the assigned Type decides what that instance shows.
 */
using System;

using Dallenex.Site.Controls.Admin;

namespace Dallenex.Site.Admin
{
	/// <summary>
	/// The banner reviewer in the Admin scope.
	/// </summary>
	public class Banner : System.Web.UI.Page
	{
        /// <summary>
        /// A control to indicate the status is last banners.
        /// </summary>
        protected Banners Banners;

        /// <summary>
        /// A control to indicate the status is expire banners.
        /// </summary>
        protected Banners ExpireBanners;

        /// <summary>
        /// A control to indicate the banners.
        /// </summary>
        protected Bannerer Bannerer;

        /// <summary>
        /// Load the controls of the page and draw with data.
        /// </summary>
        /// <param name="sender">A parameter is contained to indicate the class.</param>
        /// <param name="e">A parameter is contained to indicate the events.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The status is assigned before Refresh so that the refresh runs with this value and
            // not with whatever the control held before.
            this.Banners.Type = Dallenex.Site.Controls.Admin.Banners.Status.Normal;
            this.Banners.Refresh();

            // The second instance of the same control differs only by this Expire status.
            this.ExpireBanners.Type = Dallenex.Site.Controls.Admin.Banners.Status.Expire;
            this.ExpireBanners.Refresh();
        }
	}
}
