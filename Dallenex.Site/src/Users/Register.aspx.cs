using System;

using Dallenex.Site.Controls.Users;

namespace Dallenex.Site.Users
{
	/// <summary>
	/// The register in the Users scope.
	/// </summary>
	public class Register : System.Web.UI.Page
	{
		/// <summary>
		/// A control to include the registerer.
		/// </summary>
		protected Registerer Registerer;

		/// <summary>
		/// Load the control and draw with data.
		/// </summary>
		/// <param name="sender">The sender parameter contains the information of the object.</param>
		/// <param name="e">The e parameter contains event handler object for events.</param>
		protected void Page_Load(object sender, EventArgs e)
		{
		}
	}
}
