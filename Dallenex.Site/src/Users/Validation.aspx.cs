/*
 * Confirms a mailbox from a validation code. The Code value is read through Function.GetString and
 * passed to the BLL Validation. On success the user is put into the session, a success alert is
 * shown, and the browser goes to the home page. On failure an alert explains how to resend the
 * validation mail, and the browser goes to the login page.
 */
using System;

using Dallenex.Site.Common;
using Dallenex.Site.Info.Users;

namespace Dallenex.Site.Users
{
	/// <summary>
	/// The validation page in the Users scope.
	/// </summary>
	public class Validation : System.Web.UI.Page
	{
        /// <summary>
        /// A control to include the form.
        /// </summary>
		protected System.Web.UI.HtmlControls.HtmlForm Form;

        /// <summary>
        /// Load the controls of the page and draw with data.
        /// </summary>
        /// <param name="sender">A parameter is contained to indicate the class.</param>
        /// <param name="e">A parameter is contained to indicate the events.</param>
        private void Page_Load(object sender, EventArgs e)
        {
            string code = Function.GetString(this, "Code", true);

            Dallenex.Site.BLL.Users.User manager = new Dallenex.Site.BLL.Users.User();

            // A returned user with a null Username counts as a failed validation.
            User user = manager.Validation(code);

            if ( user.Username != null )
            {
                // A successful validation also logs the user in by storing them in the session.
                Session["User"] = user;
                Javascript.Alert(this, "验证邮箱成功！感谢您注册成为我们的用户！");
                // The alert comes before the Href call, so the message is shown and then the
                // browser moves to the home page.
                Javascript.Href(this, "/Default.aspx");
            }
            else
            {
                // The \\n in this C# literal puts a \n escape into the generated script, which
                // splits the alert message onto two lines.
                Javascript.Alert(this, "验证邮箱失败！\\n请登录网站，在“我的帐户”管理平台中选中“再次发送验证邮件”复选框，然后单击“确定”按钮，以便再次尝试验证邮箱。");
                Javascript.Href(this.Page, "/Users/Login.aspx");
            }
        }
	}
}
