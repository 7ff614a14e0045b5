/*
 * Builds a password-reset form with one e-mail box and an image button. The constructor wires the
 * button click to Insert followed by Refresh. OnLoad calls Refresh on every request, which clears
 * _Td, adds the form again and registers the CheckNull script. Insert checks that the address
 * belongs to an account, stores a new password from GetRandomCode(6) through the user business
 * layer, and then mails the account's user name and password, reporting each outcome with a
 * browser alert.
 */
using System;

using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using System.Web.UI.WebControls;

namespace Dallenex.Site.Controls.Users
{
	/// <summary>
	/// Forgeter 的摘要说明。
	/// </summary>
	public class Forgeter : System.Web.UI.WebControls.WebControl , INamingContainer
	{
        /// <summary>
        /// This single cell holds the whole form. Refresh clears and refills it, while the textbox
        /// and button instances below live for the whole control instance and are added back each
        /// time.
        /// </summary>
        private Td _Td = new Td();
        private Textbox _Textbox = new Textbox();
        private Command _Ok = new Command();

        public Forgeter()
        {
            
            try
            {
                // On a postback this handler runs after OnLoad, so Refresh runs a second time here
                // to rebuild the cell once Insert has finished.
                _Ok.ServerClick += new ImageClickEventHandler(
                    delegate(object sender, ImageClickEventArgs e)
                    {
                        try
                        {
                            Insert();
                            Refresh();
                        }
                        catch
                        {
                            throw;
                        }
                    }
                );
            }
            catch
            {
                throw;
            }
        }

        protected override void CreateChildControls()
        {
            try
            {
                // Only the outer table and _Td are created here. The cell's content comes from
                // Refresh, because it is rebuilt on every load and after every click.
                Controls.Add(new LiteralControl("<table width=\"100%\" cellspacing=\"6\" cellpadding=\"0\" class=\"Info\">\n"));
                Controls.Add(new LiteralControl("	<tr>\n"));
                Controls.Add(_Td);
                Controls.Add(new LiteralControl("	</tr>\n"));
                Controls.Add(new LiteralControl("</table>\n"));
            }
            catch
            {
                throw;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            try
            {
                base.OnLoad(e);

                Refresh();
            }
            catch
            {
                throw;
            }
        }

        private void Refresh()
        {
            try
            {
                // Clearing first stops a second Refresh in the same request, such as the one after
                // a click, from adding the form twice.
                _Td.Controls.Clear();
                AddControls();

                AddScripts();
            }
            catch
            {
                throw;
            }
        }

        private void AddControls()
        {
            try
            {
                // IDs are derived from this control's ID. For example, a Forgeter with ID Forget
                // gets child IDs Forget_Textbox and Forget_Ok.
                _Textbox.ID = string.Format("{0}_Textbox", ID);
                _Textbox.MaxLength = 50;

                _Ok.ID = string.Format("{0}_Ok", ID);
                _Ok.Src = "/Images/Ok.gif";
                // The script gets an element id made by joining this control's ClientID, the
                // separator and the textbox's ClientID. When CheckNull returns false, the click is
                // cancelled and no postback happens.
                _Ok.Attributes.Add("onclick", string.Format("return CheckNull('{0}');", ClientID + ClientIDSeparator + _Textbox.ClientID));

                _Td.Controls.Add(new LiteralControl("<table width=\"100%\" cellpadding=\"2\" cellspacing=\"2\">\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td width=\"58%\">\n"));
                _Td.Controls.Add(new LiteralControl("      <table width=\"100%\" cellpadding=\"0\" cellspacing=\"0\">\n"));
                _Td.Controls.Add(new LiteralControl("        <tr>\n"));
                _Td.Controls.Add(new LiteralControl("          <td class=\"Title\"><b>电子邮箱：</b></td>\n"));
                _Td.Controls.Add(new LiteralControl("        </tr>\n"));
                _Td.Controls.Add(new LiteralControl("        <tr>\n"));
                _Td.Controls.Add(new LiteralControl("          <td class=\"Content\">　　请输入您注册时使用的电子邮箱，形如：yourname@domain.com。</td>\n"));
                _Td.Controls.Add(new LiteralControl("        </tr>\n"));
                _Td.Controls.Add(new LiteralControl("      </table>\n"));
                _Td.Controls.Add(new LiteralControl("    </td>\n"));
                // The textbox sits between literal opening and closing cell tags, so it renders
                // inside the 40% cell.
                _Td.AddControls(new LiteralControl("    <td width=\"40%\">"), _Textbox, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("    <td width=\"2%\">*</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.AddControls(new LiteralControl("    <td colspan=\"3\" align=\"right\">"), _Ok, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td colspan=\"3\" class=\"Content\">温馨提示：<br>　　1、带*号的项目为必填项。<br>　　2、操作成功后，您的密码将被重置，并发送到您指定的邮箱。请登录您的邮箱获取新密码。<br>　　3、如果您长时间未收到找回密码的邮件，请重新尝试找回密码。</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("</table>\n"));
            }
            catch
            {
                throw;
            }
        }

        private void AddScripts()
        {
            try
            {
                // Client-side check: empty input, or text that fails the pattern, shows an alert
                // and returns false. The pattern needs at least one dot-separated part after the
                // @, so a host name with no dot is rejected.
                string _Script = @"
                    function CheckNull(email)
                    {
                        if (document.all(email).value.trim() == '')
                        {
                            alert('电子邮箱不能为空，请重新输入！');
                            return false;
                        }
                        
                        var pattern = /^[\w-]+(\.[\w-]+)*@[\w-]+(\.[\w-]+)+$/;
                        if (pattern.test(document.all(email).value.trim()) == false)
                        {
                            alert('电子邮箱不合法，请重新输入！');
                            return false;
                        }
                        
                        return true;
                    }";

                Dallenex.Site.Common.Javascript.Register(this.Page, "Script", _Script);
            }
            catch
            {
                throw;
            }
        }

        private bool IsEmailExisted(string email)
        {
            try
            {
                Dallenex.Site.BLL.Users.User bll = new Dallenex.Site.BLL.Users.User();

                return bll.IsEmailExisted(email);
            }
            catch
            {
                throw;
            }
        }

        private bool SendMail(string email)
        {
            try
            {
                Dallenex.Site.BLL.Users.User bll = new Dallenex.Site.BLL.Users.User();
                // The user is looked up by e-mail. Insert calls this only after bll.Password, so
                // the record read here is fetched after the reset.
                Dallenex.Site.Info.Users.User _User = bll.GetUser(email, Dallenex.Site.DAL.Users.User.Type.Email);
                string username = _User.Username;
                string password = _User.Password;

                string message = "尊敬的用户：<br><br>";
                message += "　　您好！<br><br>";
                message += "　　您在示例网站上注册的用户资料为：<br><br>";
                message += "　　用户名：<font color='red'>" + username + "</font><br>";
                message += "　　密　码：<font color='red'>" + password + "</font><br><br>";
                message += "　　请注意保管好您的密码。<br>";
                message += "　　再次感谢您注册成为我们的用户！<br><br>";
                message += "示例网站<br>";
                message += "<a href=\"http://www.homepage.example\">http://www.homepage.example</a>";

                // The boolean returned here decides which alert Insert shows.
                return Dallenex.Site.Common.Function.SendMail(email, "[示例网站]找回密码邮件", message);
            }
            catch
            {
                throw;
            }
        }

        private void Insert()
        {
            try
            {
                // Returns before any change when no account uses this address, so no password is
                // reset for an unknown e-mail.
                if (!IsEmailExisted(_Textbox.Text.Trim()))
                {
                    Dallenex.Site.Common.Javascript.Alert(this.Page, "该电子邮箱尚未被注册，请重新输入！");
                    return;
                }

                Dallenex.Site.Info.Users.User info = new Dallenex.Site.Info.Users.User();
                string password = Dallenex.Site.Common.Function.GetRandomCode(6);
                string email = _Textbox.Text.Trim();
                // Only Password and Email are set on info. The e-mail identifies the account whose
                // password bll.Password replaces.
                info.Password = password;
                info.Email = email;

                Dallenex.Site.BLL.Users.User bll = new Dallenex.Site.BLL.Users.User();
                bll.Password(info);

                // The password has already been changed at this point, so a mail failure is
                // reported but the reset is not undone.
                if (!SendMail(email))
                {
                    Dallenex.Site.Common.Javascript.Alert(this.Page, "您的密码已经被重置，但邮件发送失败，请稍后重新找回密码！");
                    return;
                }

                Dallenex.Site.Common.Javascript.Alert(this.Page, "您的密码已经被重置，并已发送到您指定的邮箱了！\\n请登录您的邮箱获取新密码。");
            }
            catch
            {
                throw;
            }
        }
    }
}
