/*
 * Lets a signed-in user change their password. It uses three password boxes (old, new, confirm)
 * and an OK button in one table cell. OnLoad calls Refresh on every request, and Refresh rebuilds
 * the form and registers a CheckNull script. That script must return true before the button posts
 * back, and it checks emptiness, a 4-character minimum and that new equals confirm. On postback
 * the click handler calls Update and then Refresh. Update verifies the old password by looking the
 * user up with it, repeats the empty and equality checks, and saves the new password through the
 * BLL.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dallenex.Site.Common;
using Dallenex.Site.BLL.Users;

namespace Dallenex.Site.Controls.Users
{
    /// <summary>
    /// 用户密码修改控件。
    /// </summary>
    public class Passworder : WebControl, INamingContainer
    {
        #region 成员段

        /// <summary>
        /// Cell holding the generated form. It is emptied and refilled by each Refresh.
        /// </summary>
        private readonly Td _Td = new Td();

        private readonly Textbox _Old = new Textbox();
        private readonly Textbox _New = new Textbox();
        private readonly Textbox _Confirm = new Textbox();
        private readonly Command _Ok = new Command();

        #endregion

        #region 构造函数

        /// <summary>
        /// 初始化控件的新实例。
        /// </summary>
        public Passworder()
        {
            // Raised during postback event handling, after OnLoad's Refresh has already rebuilt
            // the form. The second Refresh redraws it after Update has run or stopped early.
            _Ok.ServerClick += delegate
            {
                Function.IsLogined(Page, Function.Type.User);

                Update();
                Refresh();
            };
        }

        #endregion

        #region 虚拟方法

        /// <summary>
        /// 将所有控件对象添加到System.Web.UI.WebControls.WebControl对象的System.Web.UI.ControlCollection对象中。
        /// </summary>
        protected override void CreateChildControls()
        {
            Controls.Add(new LiteralControl("<table width=\"100%\" cellspacing=\"6\" cellpadding=\"0\" class=\"Info\">\n"));
            Controls.Add(new LiteralControl("\t<tr>\n"));
            Controls.Add(_Td);
            Controls.Add(new LiteralControl("\t</tr>\n"));
            Controls.Add(new LiteralControl("</table>\n"));
        }

        /// <summary>
        /// 引发Load事件。
        /// </summary>
        /// <param name="e">包含事件数据的EventArgs对象。</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Refresh also runs on postbacks, so the OK button exists again before its click event
            // is raised.
            Refresh();
        }

        #endregion

        #region 私有方法

        private void Refresh()
        {
            Function.IsLogined(Page, Function.Type.User);

            // Needed because Refresh runs twice on a postback that clicks OK; without the clear
            // the form would be duplicated.
            _Td.Controls.Clear();
            AddControls();
            AddScripts();
        }

        /// <summary>
        /// 添加控件集。
        /// </summary>
        private void AddControls()
        {
            _Old.ID = string.Format("{0}_Old", ID);

            // The 16-character maximum matches the "4～16" hint text. The 4-character minimum is
            // enforced only by the client script.
            _Old.MaxLength = 16;
            _Old.TextMode = TextBoxMode.Password;

            _New.ID = string.Format("{0}_New", ID);

            _New.MaxLength = 16;
            _New.TextMode = TextBoxMode.Password;

            _Confirm.ID = string.Format("{0}_Confirm", ID);

            _Confirm.MaxLength = 16;
            _Confirm.TextMode = TextBoxMode.Password;

            _Ok.ID = string.Format("{0}_Ok", ID);

            _Ok.Src = "/Images/Ok.gif";
            // CheckNull receives the three box ids, each built from this control's ClientID plus
            // ClientIDSeparator. Returning false cancels the postback.
            _Ok.Attributes.Add("onclick", string.Format("return CheckNull('{0}', '{1}', '{2}');", ClientID + ClientIDSeparator + _Old.ClientID, ClientID + ClientIDSeparator + _New.ClientID, ClientID + ClientIDSeparator + _Confirm.ClientID));

            _Td.Controls.Add(new LiteralControl("<table width=\"100%\" cellpadding=\"2\" cellspacing=\"2\">\n"));
            _Td.Controls.Add(new LiteralControl("  <tr>\n"));
            _Td.Controls.Add(new LiteralControl("    <td width=\"58%\">\n"));
            _Td.Controls.Add(new LiteralControl("      <table width=\"100%\" cellpadding=\"0\" cellspacing=\"0\">\n"));
            _Td.Controls.Add(new LiteralControl("        <tr>\n"));
            _Td.Controls.Add(new LiteralControl("          <td class=\"Title\"><b>原 密 码：</b></td>\n"));
            _Td.Controls.Add(new LiteralControl("        </tr>\n"));
            _Td.Controls.Add(new LiteralControl("        <tr>\n"));
            _Td.Controls.Add(new LiteralControl("          <td class=\"Content\">　　请输入4～16位的原密码。</td>\n"));
            _Td.Controls.Add(new LiteralControl("        </tr>\n"));
            _Td.Controls.Add(new LiteralControl("      </table>\n"));
            _Td.Controls.Add(new LiteralControl("    </td>\n"));
            _Td.AddControls(new LiteralControl("    <td width=\"40%\">"), _Old, new LiteralControl("</td>\n"));
            // The asterisk marks a required field, as the tip row at the bottom explains.
            _Td.Controls.Add(new LiteralControl("    <td width=\"2%\">*</td>\n"));
            _Td.Controls.Add(new LiteralControl("  </tr>\n"));
            _Td.Controls.Add(new LiteralControl("  <tr>\n"));
            _Td.Controls.Add(new LiteralControl("    <td width=\"50%\">\n"));
            _Td.Controls.Add(new LiteralControl("      <table width=\"100%\" cellpadding=\"0\" cellspacing=\"0\">\n"));
            _Td.Controls.Add(new LiteralControl("        <tr>\n"));
            _Td.Controls.Add(new LiteralControl("          <td class=\"Title\"><b>新 密 码：</b></td>\n"));
            _Td.Controls.Add(new LiteralControl("        </tr>\n"));
            _Td.Controls.Add(new LiteralControl("        <tr>\n"));
            _Td.Controls.Add(new LiteralControl("          <td class=\"Content\">　　请输入4～16位的新密码。</td>\n"));
            _Td.Controls.Add(new LiteralControl("        </tr>\n"));
            _Td.Controls.Add(new LiteralControl("      </table>\n"));
            _Td.Controls.Add(new LiteralControl("    </td>\n"));
            _Td.AddControls(new LiteralControl("    <td width=\"40%\">"), _New, new LiteralControl("</td>\n"));
            _Td.Controls.Add(new LiteralControl("    <td width=\"10%\">*</td>\n"));
            _Td.Controls.Add(new LiteralControl("  </tr>\n"));
            _Td.Controls.Add(new LiteralControl("  <tr>\n"));
            _Td.Controls.Add(new LiteralControl("    <td width=\"50%\">\n"));
            _Td.Controls.Add(new LiteralControl("      <table width=\"100%\" cellpadding=\"0\" cellspacing=\"0\">\n"));
            _Td.Controls.Add(new LiteralControl("        <tr>\n"));
            _Td.Controls.Add(new LiteralControl("          <td class=\"Title\"><b>确认密码：</b></td>\n"));
            _Td.Controls.Add(new LiteralControl("        </tr>\n"));
            _Td.Controls.Add(new LiteralControl("        <tr>\n"));
            _Td.Controls.Add(new LiteralControl("          <td class=\"Content\">　　请输入4～16位的确认密码，新密码和确认密码必须相同。</td>\n"));
            _Td.Controls.Add(new LiteralControl("        </tr>\n"));
            _Td.Controls.Add(new LiteralControl("      </table>\n"));
            _Td.Controls.Add(new LiteralControl("    </td>\n"));
            _Td.AddControls(new LiteralControl("    <td width=\"40%\">"), _Confirm, new LiteralControl("</td>\n"));
            _Td.Controls.Add(new LiteralControl("    <td width=\"10%\">*</td>\n"));
            _Td.Controls.Add(new LiteralControl("  </tr>\n"));
            _Td.Controls.Add(new LiteralControl("  <tr>\n"));
            _Td.AddControls(new LiteralControl("    <td colspan=\"3\" align=\"right\">"), _Ok, new LiteralControl("</td>\n"));
            _Td.Controls.Add(new LiteralControl("  </tr>\n"));
            _Td.Controls.Add(new LiteralControl("  <tr>\n"));
            _Td.Controls.Add(new LiteralControl("    <td colspan=\"3\" class=\"Content\">温馨提示：<br>　　1、带*号的项目为必填项。<br>　　2、为了您的帐户安全，请定期更改密码。</td>\n"));
            _Td.Controls.Add(new LiteralControl("  </tr>\n"));
            _Td.Controls.Add(new LiteralControl("</table>\n"));
        }

        /// <summary>
        /// 添加脚本集。
        /// </summary>
        private void AddScripts()
        {
            // Checks run in a fixed order and stop at the first failure. With old "abcd", new
            // "abc" and confirm "abc", the new-password length check fails first and only the new
            // box is cleared. A mismatch clears both the new and confirm boxes.
            const string script = @"
                    function CheckNull(old, password, confirm)
                    {
                        if (document.all(old).value.trim() == '')
                        {
                            alert('原密码不能为空，请重新输入！');
                            return false;
                        }
                        
                        if (document.all(old).value.trim().length < 4)
                        {
                            alert('原密码不能少于4个字符，请重新输入！');
                            return false;
                        }
                        
                        if (document.all(password).value.trim() == '')
                        {
                            alert('新密码不能为空，请重新输入！');
                            return false;
                        }
                        
                        if (document.all(password).value.trim().length < 4)
                        {
                            alert('新密码不能少于4个字符，请重新输入！');
                            document.all(password).value = '';
                            return false;
                        }
                        
                        if (document.all(confirm).value.trim() == '')
                        {
                            alert('确认密码不能为空，请重新输入！');
                            return false;
                        }
                        
                        if (document.all(confirm).value.trim().length < 4)
                        {
                            alert('确认密码不能少于4个字符，请重新输入！');
                            document.all(confirm).value = '';
                            return false;
                        }
                        
                        if (document.all(password).value.trim() != document.all(confirm).value.trim())
                        {
                            alert('新密码和确认密码不相同，请重新输入！');
                            document.all(password).value = '';
                            document.all(confirm).value = '';
                            return false;
                        }
                        
                        return true;
                    }";

            // Registers CheckNull under the key "Script". This is the function called by _Ok's
            // onclick attribute.
            Javascript.Register(Page, "Script", script);
        }

        /// <summary>
        /// 更改用户密码。
        /// </summary>
        private void Update()
        {
            var user = Function.GetUser(Page);
            // The old password is verified by asking the BLL for a user matching the username and
            // the trimmed old password. The update stops here if no match is found.
            if (!IsUserExisted(user.Username, _Old.Text.Trim()))
            {
                Javascript.Alert(Page, "原密码不正确，请重新输入！");
                return;
            }

            // These server checks repeat the script's empty and equality tests. The length limits
            // exist only in the script.
            if (_New.Text.Trim() == string.Empty)
            {
                Javascript.Alert(Page, "新密码不能为空，请重新输入！");
                return;
            }
            if (_New.Text.Trim() != _Confirm.Text.Trim())
            {
                Javascript.Alert(Page, "新密码和确认密码不相同，请重新输入！");
                return;
            }

            // 保存信息。
            user.Password = _New.Text.Trim();

            // User here is the BLL class from Dallenex.Site.BLL.Users, not the Info entity
            // returned by GetUser.
            var bll = new User();
            bll.Update(user);

            // 提示信息。
            Javascript.Alert(Page, "更改密码成功！");
        }

        /// <summary>
        /// 判断指定的用户是否存在。
        /// </summary>
        /// <param name="username">用来登录的用户名。</param>
        /// <param name="password">用来登录的密码。</param>
        private bool IsUserExisted(string username,string password)
        {
            var bll = new User();
            var user = bll.GetUser(username, password);
            // A match is detected by the returned user having a non-null Username, so a null
            // Username counts as "no such user or wrong password".
            return user.Username != null ? true : false;
        }

        #endregion
    }
}
