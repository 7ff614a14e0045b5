/*
 * Renders a signed-in user's profile form with nickname and e-mail boxes, saves changes, and sends
 * a validation e-mail. On every load, OnLoad calls Refresh, which rebuilds the form inside one
 * table cell from the current user and registers the client-side e-mail check. Clicking the OK
 * image runs that check in the browser first; on the server the click handler calls Update, which
 * rejects an address already taken, saves the user in the validation status, mails the code, and
 * alerts the result. Refresh then runs again so the rebuilt form shows the saved values.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dallenex.Site.Controls.Users
{
    /// <summary>
    /// INamingContainer makes the IDs of the child boxes unique under this control's own ID, so two
    /// Detailers on one page do not clash.
    /// </summary>
    public class Detailer : WebControl, INamingContainer
    {
        /// <summary>
        /// These fields are created once per control instance and reused by every Refresh; only
        /// their place in _Td is rebuilt, so posted values and the click event stay tied to the
        /// same objects.
        /// </summary>
        private Td _Td = new Td();
        private Textbox _Nickname = new Textbox();
        private Textbox _Email = new Textbox();
        private Command _Ok = new Command();

        public Detailer()
        {
            try
            {
                // The handler is attached in the constructor so it is in place before the page
                // raises postback events.
                _Ok.ServerClick += new ImageClickEventHandler(
                    delegate(object sender, ImageClickEventArgs e)
                    {
                        try
                        {
                            // The login check comes before Update, which reads the current user
                            // and writes to it.
                            Dallenex.Site.Common.Function.IsLogined(this.Page, Dallenex.Site.Common.Function.Type.User);

                            Update();

                            // Rebuilding after the save fills the boxes from the updated user
                            // instead of the values loaded before the click.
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
                Controls.Add(new LiteralControl("<table width=\"100%\" cellspacing=\"6\" cellpadding=\"0\">\n"));
                Controls.Add(new LiteralControl("	<tr>\n"));
                // _Td is the only dynamic part; Refresh clears and refills it, while this outer
                // table is built once.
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

                // The form is rebuilt on each load, including postbacks, so the boxes exist before
                // the click event fires.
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
                Dallenex.Site.Common.Function.IsLogined(this.Page, Dallenex.Site.Common.Function.Type.User);

                // Clearing first keeps repeated Refresh calls, such as the one after a save, from
                // stacking a second copy of the form.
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
                Dallenex.Site.Info.Users.User _User = Dallenex.Site.Common.Function.GetUser(this.Page);

                // Child IDs derive from this control's ID; with ID "Detailer1" the box gets
                // "Detailer1_Nickname".
                _Nickname.ID = string.Format("{0}_Nickname", ID);
                _Nickname.Text = _User.Nickname;
                _Nickname.MaxLength = 50;

                _Email.ID = string.Format("{0}_Email", ID);
                _Email.Text = _User.Email;
                _Email.MaxLength = 50;

                _Ok.ID = string.Format("{0}_Ok", ID);
                _Ok.Src = "/Images/Ok.gif";
                // The element id passed to CheckNull is put together from this control's ClientID,
                // the separator and the e-mail box's ClientID. It is read here, before _Email is
                // added to _Td further down. Returning the script's false result from onclick
                // cancels the postback, so an empty or malformed address never reaches Update.
                _Ok.Attributes.Add("onclick", string.Format("return CheckNull('{0}');", ClientID + ClientIDSeparator + _Email.ClientID));

                _Td.Controls.Add(new LiteralControl("<table width=\"100%\" cellpadding=\"2\" cellspacing=\"2\">\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td width=\"58%\">\n"));
                _Td.Controls.Add(new LiteralControl("      <table width=\"100%\" cellpadding=\"0\" cellspacing=\"0\">\n"));
                _Td.Controls.Add(new LiteralControl("        <tr>\n"));
                _Td.Controls.Add(new LiteralControl("          <td class=\"Title\"><b>昵　　称：</b></td>\n"));
                _Td.Controls.Add(new LiteralControl("        </tr>\n"));
                _Td.Controls.Add(new LiteralControl("        <tr>\n"));
                _Td.Controls.Add(new LiteralControl("          <td class=\"Content\">　　请输入您的昵称。如果您不需要昵称，可保留为空。</td>\n"));
                _Td.Controls.Add(new LiteralControl("        </tr>\n"));
                _Td.Controls.Add(new LiteralControl("      </table>\n"));
                _Td.Controls.Add(new LiteralControl("    </td>\n"));
                // AddControls on Td places the opening markup, the live textbox and the closing
                // markup in order, so the server control renders between the literal tags.
                _Td.AddControls(new LiteralControl("    <td width=\"40%\">"), _Nickname, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("    <td width=\"2%\">&nbsp;</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td>\n"));
                _Td.Controls.Add(new LiteralControl("      <table width=\"100%\" cellpadding=\"0\" cellspacing=\"0\">\n"));
                _Td.Controls.Add(new LiteralControl("        <tr>\n"));
                _Td.Controls.Add(new LiteralControl("          <td class=\"Title\"><b>电子邮箱：</b></td>\n"));
                _Td.Controls.Add(new LiteralControl("        </tr>\n"));
                _Td.Controls.Add(new LiteralControl("        <tr>\n"));
                _Td.Controls.Add(new LiteralControl("          <td class=\"Content\">　　请输入电子邮箱，形如：yourname@domain.com。</td>\n"));
                _Td.Controls.Add(new LiteralControl("        </tr>\n"));
                _Td.Controls.Add(new LiteralControl("      </table>\n"));
                _Td.Controls.Add(new LiteralControl("    </td>\n"));
                _Td.AddControls(new LiteralControl("    <td>"), _Email, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("    <td>*</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.AddControls(new LiteralControl("    <td colspan=\"3\" align=\"right\">"), _Ok, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td colspan=\"3\" class=\"Content\">温馨提示：<br>　　1、带*号的项目为必填项。<br>　　2、请务必填写准确、常用的电子邮箱，这是您忘记密码时找回密码的唯一方式。<br>　　3、更改信息成功后，请登录您的邮箱，按照邮件中的指示完成更改信息的最后一步。<br>　　4、如果您长时间未收到验证邮箱的邮件，请在“我的帐户”管理平台中选中“再次发送验证邮件”复选框，然后单击“确定”按钮。</td>\n"));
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
                // CheckNull first rejects a blank value, then tests the trimmed value against a
                // pattern of word characters or hyphens, an @, and at least one dot-separated part
                // after it; each failure shows an alert and returns false.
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

                // The script is registered under the key "Script" on every Refresh.
                Dallenex.Site.Common.Javascript.Register(this.Page, "Script", _Script);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The business layer gets both the user's Unique and the new address, so it can tell this
        /// user's own record apart from others when checking for a duplicate.
        /// </summary>
        private bool IsEmailExisted(Dallenex.Site.Info.Users.User info)
        {
            try
            {
                Dallenex.Site.BLL.Users.User bll = new Dallenex.Site.BLL.Users.User();

                return bll.IsEmailExisted(info);
            }
            catch
            {
                throw;
            }
        }

        private bool Send(string email, string code, string username, string password)
        {
            try
            {
                // The validation link carries the user's code as the Code query value; the same
                // link appears in the message twice, once as an anchor and once as plain text to
                // copy.
                string path = @"http://www.homepage.example/Users/Validation.aspx?Code=" + code;

                string message = "尊敬的用户：<br><br>";
                message += "　　您好！<br><br>";
                message += "　　您在示例网站上注册的用户资料为：<br><br>";
                message += "　　用户名：<font color='red'>" + username + "</font><br>";
                message += "　　密　码：<font color='red'>" + password + "</font><br><br>";
                message += "　　请注意保管好您的密码。<br><br>";
                message += "　　请<a href=\"" + path + "\">单击此处</a>完成更改信息的最后一步。<br>";
                message += "　　或复制下面的信息到Microsoft Internet Explorer的地址栏中，并运行：" + path + "<br><br>";
                message += "　　再次感谢您注册成为我们的用户！<br><br>";
                message += "示例网站<br>";
                message += "<a href=\"http://www.homepage.example\">http://www.homepage.example</a>";

                // The boolean from SendMail is handed back so Update can choose which alert to
                // show.
                return Dallenex.Site.Common.Function.SendMail(email, "[示例网站]验证邮箱邮件", message);
            }
            catch
            {
                throw;
            }
        }

        private void Update()
        {
            try
            {
                // The stored user is loaded again here rather than reused from AddControls, and it
                // is this object that is changed and saved.
                Dallenex.Site.Info.Users.User _User = Dallenex.Site.Common.Function.GetUser(this.Page);

                Dallenex.Site.Info.Users.User info = new Dallenex.Site.Info.Users.User();
                info.Unique = _User.Unique;
                info.Email = _Email.Text.Trim();
                // A duplicate address stops the method before anything is saved or mailed; only
                // the alert is shown.
                if (IsEmailExisted(info))
                {
                    Dallenex.Site.Common.Javascript.Alert(this.Page, "该电子邮箱已被注册，不能使用！");
                    return;
                }

                Dallenex.Site.Info.Status _Status = new Dallenex.Site.Info.Status();
                // Every save puts the account back into the validation status, even when the
                // address is unchanged, which is why a validation mail always follows.
                _Status.Unique = (int)Dallenex.Site.Info.Status.User.Validation;

                _User.Nickname = _Nickname.Text.Trim();
                _User.Email = _Email.Text.Trim();
                _User.Status = _Status;

                Dallenex.Site.BLL.Users.User bll = new Dallenex.Site.BLL.Users.User();
                // The save happens before the mail is sent, so a failed send still leaves the new
                // details stored; the alert below then tells the user to resend from the account
                // page.
                bll.Update(_User);

                if (!Send(_Email.Text.Trim(), _User.Code, _User.Username, _User.Password))
                    Dallenex.Site.Common.Javascript.Alert(this.Page, "更改信息成功！但验证邮件发送失败，请在“我的帐户”中再次发送验证邮件。");
                else
                    Dallenex.Site.Common.Javascript.Alert(this.Page, "更改信息成功！请登录您的邮箱，按照邮件中的指示完成更改信息的最后一步。");
            }
            catch
            {
                throw;
            }
        }
    }
}
