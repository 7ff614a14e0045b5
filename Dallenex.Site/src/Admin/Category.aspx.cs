/*
 * Shows administrators three lists of categories, normal, hidden and deleted, all from the same
 * Categories control type, next to a Categorier control. Each of the three instances gets its own
 * Status and is then refreshed, and the three pairs do not depend on one another. The Type has to
 * be set before each Refresh, because the refresh is the call that runs with that status.
 */
using System;

using Dallenex.Site.Controls.Admin;

namespace Dallenex.Site.Admin
{
	/// <summary>
	/// The category reviewer in the Admin scope.
	/// </summary>
	public class Category : System.Web.UI.Page
	{
        /// <summary>
        /// A control to indicate the status is categories.
        /// </summary>
        protected Categories Categories;

        /// <summary>
        /// A control to indicate the status is hide categories.
        /// </summary>
        protected Categories HideCategories;

        /// <summary>
        /// A control to indicate the status is delete categories.
        /// </summary>
        protected Categories DeleteCategories;

        /// <summary>
        /// A control to indicate the categories.
        /// </summary>
        protected Categorier Categorier;

        /// <summary>
        /// Load the controls of the page and draw with data.
        /// </summary>
        /// <param name="sender">A parameter is contained to indicate the class.</param>
        /// <param name="e">A parameter is contained to indicate the events.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Normal status goes to the first list, and each list follows the same
            // assign-then-refresh pattern.
            this.Categories.Type = Dallenex.Site.Controls.Admin.Categories.Status.Normal;
            this.Categories.Refresh();

            // Hidden categories use the same control type, told apart only by this status.
            this.HideCategories.Type = Dallenex.Site.Controls.Admin.Categories.Status.Hide;
            this.HideCategories.Refresh();

            // Deleted categories form the third list, again separated from the others only by the
            // status value.
            this.DeleteCategories.Type = Dallenex.Site.Controls.Admin.Categories.Status.Delete;
            this.DeleteCategories.Refresh();
        }
	}
}
