using System;

using Dallenex.Site.Controls.Users;

namespace Dallenex.Site.Admin
{
	/// <summary>
	/// The index in the Admin scope.
	/// </summary>
	public class Index : System.Web.UI.Page
	{
		/// <summary>
		/// A control to include the infomation.
		/// </summary>
		protected Infoer Infoer;

		/// <summary>
		/// A control to include the sender.
		/// </summary>
		protected Sender Sender;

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
