/*
 * Renders a sign-up form, checks it in the browser, and on submit stores a new user, optionally
 * writes login cookies and mails a validation link. CreateChildControls places _Td inside a fixed
 * outer table, and Refresh clears _Td and rebuilds the labels, inputs and client script from the
 * same field instances. Refresh runs on every load and again after each register click, so entered
 * values stay on those objects. The register image runs the CheckNull script first and posts back
 * only when it returns true. The server-side click handler then calls Insert, which rejects a
 * taken username or email before creating the record.
 */
namespace Dallenex.Site.Controls.Users
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    using Dallenex.Site.Common;
    using Dallenex.Site.Info;
    using Dallenex.Site.Info.Allies;
    using Dallenex.Site.Info.Users;

    /// <summary>
    /// As an INamingContainer, it prefixes the unique and client IDs of the inputs it hosts with
    /// its own.
    /// </summary>
    public class Registerer : WebControl, INamingContainer
	{
		#region 控件

		private Td _Td = new Td();

        /// <summary>
        /// Created once per control instance and reused by every Refresh, so the text posted into
        /// them stays on these objects across the repeated Clear and re-add of _Td's children.
        /// </summary>
        private Textbox _Username = new Textbox();
        private Textbox _Nickname = new Textbox();
        private Textbox _Password = new Textbox();
        private Textbox _Confirm = new Textbox();
        private Textbox _Email = new Textbox();
        private Checkbox _Cookie = new Checkbox();

        /// <summary>
        /// Image button whose ServerClick drives registration; its client onclick decides whether
        /// the postback happens at all.
        /// </summary>
        private Command _Register = new Command();

		#endregion

        public Registerer()
        {
            // Wired once, at construction, so the handler is attached before any postback event is
            // raised.
            _Register.ServerClick += delegate(object sender, ImageClickEventArgs e)
            {
                Insert();

				// Refresh runs after Insert whether Insert returned early on a duplicate or
				// finished, rebuilding the form a second time in the same request.
				Refresh();
            };
        }

		protected override void CreateChildControls()
		{
			// Only the outer table and _Td are created here; everything inside _Td comes from
			// Refresh, so this markup stays fixed while the inner form is rebuilt.
			this.Controls.Add(new LiteralControl("<table width=\"100%\" cellspacing=\"6\" cellpadding=\"0\" class=\"Info\">\n"));
			this.Controls.Add(new LiteralControl("\t<tr>\n"));
			this.Controls.Add(_Td);
			this.Controls.Add(new LiteralControl("\t</tr>\n"));
			this.Controls.Add(new LiteralControl("</table>\n"));
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
			// Runs on every request, first visit and postback alike; on a postback, the click
			// handler's Insert reads the inputs after this rebuild.
			Refresh();
		}

        #region 方法

		private void Refresh()
		{
			// Clearing first keeps repeated calls from stacking a second copy of the form into
			// _Td.
			_Td.Controls.Clear();

            AddControls();

            AddScripts();
		}

        private void AddControls()
        {
            #region Initial

            // IDs derive from this control's ID, e.g. ID "Reg1" gives "Reg1_Username"; a null ID
            // formats as an empty string and yields "_Username".
            _Username.ID = string.Format("{0}_Username", ID);
            // The 16-character cap matches the hint text; CheckNull only enforces the lower bound
            // of 4, so the upper bound comes from MaxLength alone.
            _Username.MaxLength = 16;

            _Nickname.ID = string.Format("{0}_Nickname", ID);
            _Nickname.MaxLength = 50;

            _Password.ID = string.Format("{0}_Password", ID);
            _Password.MaxLength = 16;
            _Password.TextMode = TextBoxMode.Password;

            _Confirm.ID = string.Format("{0}_Confirm", ID);
            _Confirm.MaxLength = 16;
            _Confirm.TextMode = TextBoxMode.Password;

            _Email.ID = string.Format("{0}_Email", ID);
            _Email.MaxLength = 50;

            _Cookie.ID = string.Format("{0}_Cookie", ID);
            _Cookie.Text = "不用再登录";

            _Register.ID = string.Format("{0}_Register", ID);
            _Register.Src = "/Images/Register.gif";
            // Passes the four input client IDs, each prefixed with this control's ClientID and
            // ClientIDSeparator, to CheckNull; returning its result from onclick cancels the image
            // submit on failure, so ServerClick and Insert never run for that click. Nickname and
            // the checkbox are not passed and get no browser check.
            _Register.Attributes.Add("onclick", string.Format("return CheckNull('{0}', '{1}', '{2}', '{3}');", ClientID + ClientIDSeparator.ToString() + _Username.ClientID, ClientID + ClientIDSeparator.ToString() + _Password.ClientID, ClientID + ClientIDSeparator.ToString() + _Confirm.ClientID, ClientID + ClientIDSeparator.ToString() + _Email.ClientID));

            #endregion

            #region Controls

            // Each field row has three columns: label and hint, the input, and an asterisk for
            // required fields; the 58%/40%/2% widths set in the first row carry to the rows below.
            _Td.Controls.Add(new LiteralControl("<table width=\"100%\" cellpadding=\"2\" cellspacing=\"2\">\n"));

            _Td.Controls.Add(new LiteralControl("  <tr>\n"));
            _Td.Controls.Add(new LiteralControl("    <td width=\"58%\">\n"));
            _Td.Controls.Add(new LiteralControl("      <table width=\"100%\" cellpadding=\"0\" cellspacing=\"0\">\n"));
            _Td.Controls.Add(new LiteralControl("        <tr>\n"));
            _Td.Controls.Add(new LiteralControl("          <td class=\"Title\"><b>用 户 名：</b></td>\n"));
            _Td.Controls.Add(new LiteralControl("        </tr>\n"));
            _Td.Controls.Add(new LiteralControl("        <tr>\n"));
            _Td.Controls.Add(new LiteralControl("          <td class=\"Content\">　　请输入4～16位的用户名。</td>\n"));
            _Td.Controls.Add(new LiteralControl("        </tr>\n"));
            _Td.Controls.Add(new LiteralControl("      </table>\n"));
            _Td.Controls.Add(new LiteralControl("    </td>\n"));
            // The opening literal, the input and the closing literal go to _Td.AddControls in one
            // call, keeping the input between its cell tags.
            _Td.AddControls(new LiteralControl("    <td width=\"40%\">"), _Username, new LiteralControl("</td>\n"));
            _Td.Controls.Add(new LiteralControl("    <td width=\"2%\">*</td>\n"));
            _Td.Controls.Add(new LiteralControl("  </tr>\n"));

            _Td.Controls.Add(new LiteralControl("  <tr>\n"));
            _Td.Controls.Add(new LiteralControl("    <td>\n"));
            _Td.Controls.Add(new LiteralControl("      <table width=\"100%\" cellpadding=\"0\" cellspacing=\"0\">\n"));
            _Td.Controls.Add(new LiteralControl("        <tr>\n"));
            _Td.Controls.Add(new LiteralControl("          <td class=\"Title\"><b>昵　　称：</b></td>\n"));
            _Td.Controls.Add(new LiteralControl("        </tr>\n"));
            _Td.Controls.Add(new LiteralControl("        <tr>\n"));
            _Td.Controls.Add(new LiteralControl("          <td class=\"Content\">　　请输入您的昵称。如果您不需要昵称，可保留为空。</td>\n"));
            _Td.Controls.Add(new LiteralControl("        </tr>\n"));
            _Td.Controls.Add(new LiteralControl("      </table>\n"));
            _Td.Controls.Add(new LiteralControl("    </td>\n"));
            _Td.AddControls(new LiteralControl("    <td>"), _Nickname, new LiteralControl("</td>\n"));
            // No asterisk here: the nickname is optional, as its hint says, and Insert stores
            // whatever trimmed text is present, possibly empty.
            _Td.Controls.Add(new LiteralControl("    <td>&nbsp;</td>\n"));
            _Td.Controls.Add(new LiteralControl("  </tr>\n"));

            _Td.Controls.Add(new LiteralControl("  <tr>\n"));
            _Td.Controls.Add(new LiteralControl("    <td>\n"));
            _Td.Controls.Add(new LiteralControl("      <table width=\"100%\" cellpadding=\"0\" cellspacing=\"0\">\n"));
            _Td.Controls.Add(new LiteralControl("        <tr>\n"));
            _Td.Controls.Add(new LiteralControl("          <td class=\"Title\"><b>密　　码：</b></td>\n"));
            _Td.Controls.Add(new LiteralControl("        </tr>\n"));
            _Td.Controls.Add(new LiteralControl("        <tr>\n"));
            _Td.Controls.Add(new LiteralControl("          <td class=\"Content\">　　请输入4～16位的密码。</td>\n"));
            _Td.Controls.Add(new LiteralControl("        </tr>\n"));
            _Td.Controls.Add(new LiteralControl("      </table>\n"));
            _Td.Controls.Add(new LiteralControl("    </td>\n"));
            _Td.AddControls(new LiteralControl("    <td>"), _Password, new LiteralControl("</td>\n"));
            _Td.Controls.Add(new LiteralControl("    <td>*</td>\n"));
            _Td.Controls.Add(new LiteralControl("  </tr>\n"));

            _Td.Controls.Add(new LiteralControl("  <tr>\n"));
            _Td.Controls.Add(new LiteralControl("    <td>\n"));
            _Td.Controls.Add(new LiteralControl("      <table width=\"100%\" cellpadding=\"0\" cellspacing=\"0\">\n"));
            _Td.Controls.Add(new LiteralControl("        <tr>\n"));
            _Td.Controls.Add(new LiteralControl("          <td class=\"Title\"><b>确认密码：</b></td>\n"));
            _Td.Controls.Add(new LiteralControl("        </tr>\n"));
            _Td.Controls.Add(new LiteralControl("        <tr>\n"));
            _Td.Controls.Add(new LiteralControl("          <td class=\"Content\">　　请输入4～16位的确认密码，密码和确认密码必须相同。</td>\n"));
            _Td.Controls.Add(new LiteralControl("        </tr>\n"));
            _Td.Controls.Add(new LiteralControl("      </table>\n"));
            _Td.Controls.Add(new LiteralControl("    </td>\n"));
            _Td.AddControls(new LiteralControl("    <td>"), _Confirm, new LiteralControl("</td>\n"));
            _Td.Controls.Add(new LiteralControl("    <td>*</td>\n"));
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
            _Td.Controls.Add(new LiteralControl("    <td>&nbsp;</td>\n"));
            // The checkbox spans the input and asterisk columns; its text offers to skip future
            // logins, and its state decides whether Insert writes the cookies.
            _Td.AddControls(new LiteralControl("    <td colspan=\"2\">"), _Cookie, new LiteralControl("</td>\n"));
            _Td.Controls.Add(new LiteralControl("  </tr>\n"));

            _Td.Controls.Add(new LiteralControl("  <tr>\n"));
            _Td.AddControls(new LiteralControl("    <td colspan=\"3\" align=\"right\">"), _Register, new LiteralControl("</td>\n"));
            _Td.Controls.Add(new LiteralControl("  </tr>\n"));

            _Td.Controls.Add(new LiteralControl("  <tr>\n"));
            // The notes promise a validation email and a resend option in the account area;
            // Insert's success and failure alerts point to the same steps.
            _Td.Controls.Add(new LiteralControl("    <td colspan=\"3\" class=\"Content\">温馨提示：<br>　　1、带*号的项目为必填项。<br>　　2、请务必填写准确、常用的电子邮箱，这是您忘记密码时找回密码的唯一方式。<br>　　3、注册用户成功后，请登录您的邮箱，按照邮件中的指示完成注册用户的最后一步。<br>　　4、如果您长时间未收到验证邮箱的邮件，请在“我的帐户”管理平台中选中“再次发送验证邮件”复选框，然后单击“确定”按钮。</td>\n"));
            _Td.Controls.Add(new LiteralControl("  </tr>\n"));

            _Td.Controls.Add(new LiteralControl("</table>\n"));

            #endregion
        }

		private void AddScripts()
		{
			string script = @"
                    function CheckNull(username, password, confirm, email)
                    {
                        if (document.all(username).value.trim() == '')
                        {
                            alert('用户名不能为空，请重新输入！');
                            return false;
                        }
                        
                        if (document.all(username).value.trim().length < 4)
                        {
                            alert('用户名不能少于4个字符，请重新输入！');
                            return false;
                        }
                        
                        if (document.all(password).value.trim() == '')
                        {
                            alert('密码不能为空，请重新输入！');
                            return false;
                        }
                        
                        if (document.all(password).value.trim().length < 4)
                        {
                            alert('密码不能少于4个字符，请重新输入！');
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
                            alert('密码和确认密码不相同，请重新输入！');
                            document.all(password).value = '';
                            document.all(confirm).value = '';
                            return false;
                        }
                        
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

			// Registered again on every Refresh, always under the key "Script".
			Javascript.Register(Page, "Script", script);
		}

        private void Insert()
        {
            string username, nickname, password, email;
            Ally from;
            string code;
            Status status;
            User user;
            BLL.Users.User userBLL;

            // The only server-side tests here are for an existing trimmed username and email;
            // length, match and format checks live in CheckNull alone, and _Confirm is never read
            // on the server.
            if (IsUserExisted(_Username.Text.Trim()) == true)
            {
                Javascript.Alert(Page, "该用户名已被注册，不能使用！");
                
                return;
            }

            // Checked after the username, so when both are taken only the username message is
            // shown.
            if (IsEmailExisted(_Email.Text.Trim()) == true)
            {
                Javascript.Alert(Page, "该电子邮箱已被注册，不能使用！");

                return;
            }

            username = _Username.Text.Trim();
            nickname = _Nickname.Text.Trim();
            password = _Password.Text.Trim();
            email = _Email.Text.Trim();
            from = new Ally();
            // Every sign-up gets an Ally with Unique set to 1 as its From.
            from.Unique = 1;
            // The GUID string (36 characters of hex digits and hyphens) becomes the user's Code
            // and the Code query value in the mailed link, tying the email to this record.
            code = Guid.NewGuid().ToString();
            status = new Status();
            // Stored as the int value of Status.User.Validation, the status the emailed link's
            // last step relates to.
            status.Unique = (int)Status.User.Validation;

            user = new User();
            user.Username = username;
            user.Nickname = nickname;
            user.Password = password;
            user.Code = code;
            user.From = from;
            user.Email = email;
            user.Status = status;
            // Create, Modify and Last each read DateTime.Now separately, so they can differ by a
            // few ticks; Times starts at 0.
            user.Create = DateTime.Now;
            user.Modify = DateTime.Now;
            user.Times = 0;
            user.Last = DateTime.Now;

            userBLL = new BLL.Users.User();
            // The record is stored before cookies and mail, so a failed send still leaves the user
            // registered, as the failure alert tells them.
            userBLL.Insert(user);

            if (_Cookie.Checked == true)
            {
                HttpCookie cookie;

                // 写用户名
                cookie = new HttpCookie("Username");
                cookie.Value = username;
                // AddMonths(100) sets the expiry eight years and four months ahead.
                cookie.Expires = DateTime.Now.AddMonths(100);
                HttpContext.Current.Response.Cookies.Add(cookie);

                // 写密码
                cookie = new HttpCookie("Password");
                cookie.Value = password;
                cookie.Expires = DateTime.Now.AddMonths(100);
                HttpContext.Current.Response.Cookies.Add(cookie);
            }

            // SendMail's result only picks which message to show; both paths go on to the
            // redirect.
            if (!SendMail(email, code, username, password))
                Javascript.Alert(Page, "注册用户成功！但验证邮件发送失败，请在“我的帐户”中再次发送验证邮件。");
            else
                Javascript.Alert(Page, "注册用户成功！请登录您的邮箱，按照邮件中的指示完成注册用户的最后一步。\\n感谢您注册成为我们的用户！");

            // Called after the alert on every path that reaches the end of Insert; the early
            // duplicate returns skip it and stay on the form.
            Javascript.Href(Page, "/Users/Redirect.aspx");
        }
        
        /// <summary>
        /// Each call builds its own BLL object, so Insert's two checks and the insert itself use
        /// three separate instances.
        /// </summary>
        private bool IsUserExisted(string username)
        {
            BLL.Users.User userBLL = new BLL.Users.User();

            return userBLL.IsUserExisted(username);
        }

        private bool IsEmailExisted(string email)
        {
            BLL.Users.User userBLL = new BLL.Users.User();

            return userBLL.IsEmailExisted(email);
        }

        private bool SendMail(string email, string code, string username, string password)
        {
            // The code is appended without encoding; a GUID string holds only hex digits and
            // hyphens, so it needs no URL escaping.
            string link = "http://www.morningstar.example/Users/Validation.aspx?Code=" + code;
            
            string content = "尊敬的用户：<br><br>";
            content += "　　您好！<br><br>";
            content += "　　您在晨星网络网站上注册的用户资料为：<br><br>";
            // Username and password are HTML-encoded before going into the HTML body, so
            // characters such as < or & show as text.
            content += "　　用户名：<font color='red'>" + HttpUtility.HtmlEncode(username) + "</font><br>";
            content += "　　密　码：<font color='red'>" + HttpUtility.HtmlEncode(password) + "</font><br><br>";
            content += "　　请注意保管好您的密码。<br><br>";
			content += "　　请<a href=\"" + link + "\">单击此处</a>完成注册用户的最后一步。<br>";
            content += "　　或复制下面的信息到Microsoft Internet Explorer的地址栏中，并运行：" + link + "<br><br>";
            content += "　　感谢您注册成为我们的用户！<br><br>";
            content += "晨星网络<br>";
            content += "<a href=\"http://www.morningstar.example\">http://www.morningstar.example</a>";

            // Returns whatever Common.Function.SendMail reports; Insert treats false as a failed
            // send.
            return Common.Function.SendMail(email, "[晨星网络]验证邮箱邮件", content);
        }
        #endregion
    }
}
