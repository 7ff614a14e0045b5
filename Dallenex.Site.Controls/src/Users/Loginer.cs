/*
 * Shows either a login form or, once the session holds a user, an Infoer panel, both inside the
 * single persistent cell _Td. Each load, OnLoad calls Refresh, which clears the cell and first
 * tries a silent login from the Username and Password cookies. It then builds the form and its
 * client check script, or adds the Infoer, depending on Session["User"]. On a postback from the
 * login button, the click handler runs GetUser, which checks the captcha against Session["Code"]
 * and the credentials, and can write remember-me cookies. The handler then calls Refresh again, so
 * the same request already shows the logged-in view. Session["User"] is the shared state that
 * decides which view appears.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;

using Dallenex.Site.Info.Allies;
using Dallenex.Site.Info.Users;

using Dallenex.Site.BLL.Allies;
using Dallenex.Site.BLL.Users;

using Dallenex.Site.Common;

namespace Dallenex.Site.Controls.Users
{
    /// <summary>
    /// As a naming container, this control prefixes the IDs of its child controls, which is why the
    /// onclick script builds full client IDs.
    /// </summary>
    public class Loginer : WebControl, INamingContainer
    {
        /// <summary>
        /// The child controls are fields reused across Refresh calls, so values posted into them
        /// are still readable when the click handler runs GetUser.
        /// </summary>
        private Td _Td = new Td();
        private Textbox _Username = new Textbox();
        private Textbox _Password = new Textbox();
        private Textbox _Code = new Textbox();
        private Select _From = new Select();
        private Checkbox _Cookie = new Checkbox();
        private Infoer _Infoer = new Infoer();
        private Command _Login = new Command();

        /// <summary>
        /// Click events fire after Load, so a login postback runs Refresh twice: once from OnLoad
        /// (still showing the form) and once more after GetUser.
        /// </summary>
        public Loginer()
        {
            try
            {
                _Login.ServerClick += delegate(object sender, ImageClickEventArgs e)
                {
                    try
                    {
                        GetUser();
                        Refresh();
                    }
                    catch
                    {
                        throw;
                    }
                };
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Only the outer frame is built here; everything inside _Td is rebuilt by Refresh.
        /// </summary>
        protected override void CreateChildControls()
        {
            try
            {
                this.Controls.Add(new LiteralControl("<table width=\"200px;\" cellpadding=\"0\" cellspacing=\"0\">\n"));
                this.Controls.Add(new LiteralControl("	<tr>\n"));
                this.Controls.Add(_Td);
                this.Controls.Add(new LiteralControl("	</tr>\n"));
                this.Controls.Add(new LiteralControl("</table>\n"));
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

        /// <summary>
        /// Login runs before the session test so that a valid cookie pair switches this very
        /// request to the info view.
        /// </summary>
        private void Refresh()
        {
            try
            {
                _Td.Controls.Clear();

                Login();

                if (Page.Session["User"] == null)
                {
                    AddControls();
                    AddScripts();
                }
                else
                {
                    AddInfos();
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Attempts cookie login only when no session user exists and both cookies are present; if
        /// either cookie is missing nothing happens.
        /// </summary>
        private void Login()
        {
            try
            {
                if (Page.Session["User"] == null)
                {
                    if (HttpContext.Current.Request.Cookies["Username"] != null && HttpContext.Current.Request.Cookies["Password"] != null)
                    {
                        HttpCookie cookie;

                        cookie = HttpContext.Current.Request.Cookies["Username"];
                        string username = cookie.Value;

                        cookie = HttpContext.Current.Request.Cookies["Password"];
                        string password = cookie.Value;

                        Dallenex.Site.BLL.Users.User _BLL_User = new Dallenex.Site.BLL.Users.User();
                        Dallenex.Site.Info.Users.User _Info_User = _BLL_User.GetUser(username, password);

                        // GetUser signals "no match" with a null Username, so only a matched user
                        // is stored in the session and gets Last updated and Login called.
                        if (_Info_User.Username != null)
                        {
                            Page.Session["User"] = _Info_User;
                            _Info_User.Last = DateTime.Now;

                            _BLL_User.Login(_Info_User);
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// IDs are derived from this control's ID, so two login controls on one page do not
        /// collide.
        /// </summary>
        private void AddControls()
        {
            try
            {
                _Username.ID = string.Format("{0}_Username", this.ID);
                _Username.MaxLength = 16;

                _Password.ID = string.Format("{0}_Password", this.ID);
                _Password.MaxLength = 16;
                _Password.TextMode = TextBoxMode.Password;

                _Code.ID = string.Format("{0}_Validation", this.ID);
                // Cleared on every rebuild, so the captcha field never comes back filled after a
                // postback.
                _Code.Text = string.Empty;
                _Code.MaxLength = 5;

                _From.ID = string.Format("{0}_From", this.ID);

                System.Collections.IList _Froms = GetFroms();
                // Cleared before refilling because Refresh can run twice per request; otherwise
                // the allies would be listed twice. Each item shows the ally's Name and carries
                // its Unique value as text.
                _From.Items.Clear();
                for (int i = 0; i < _Froms.Count; i++)
                {
                    Dallenex.Site.Info.Allies.Ally _Ally = (Dallenex.Site.Info.Allies.Ally)_Froms[i];
                    ListItem _Item = new ListItem(_Ally.Name, _Ally.Unique.ToString());

                    _From.Items.Add(_Item);
                }

                _Cookie.ID = string.Format("{0}_Cookie", this.ID);
                _Cookie.Text = "不用再登录";

                _Login.ID = string.Format("{0}_Login", this.ID);
                _Login.Src = "/Images/Login.gif";
                // Passes the client IDs of the username, password and captcha boxes to CheckNull,
                // which AddScripts registers. A false result cancels the image button's submit, so
                // no server-side check runs.
                _Login.Attributes.Add("onclick", string.Format("return CheckNull('{0}', '{1}', '{2}');", this.ClientID + this.ClientIDSeparator + _Username.ClientID, this.ClientID + this.ClientIDSeparator + _Password.ClientID, this.ClientID + this.ClientIDSeparator + _Code.ClientID));

                _Td.Controls.Add(new LiteralControl("<table width=\"200px\" cellpadding=\"2\" cellspacing=\"2\">\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td class=\"Content\" width=\"48px\">用户名：</td>\n"));
                _Td.AddControls(new LiteralControl("    <td>"), _Username, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td class=\"Content\">密码：</td>\n"));
                _Td.AddControls(new LiteralControl("    <td>"), _Password, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td class=\"Content\">验证码：</td>\n"));
                _Td.Controls.Add(new LiteralControl("    <td>\n"));
                _Td.Controls.Add(new LiteralControl("      <table cellpadding=\"0\" cellspacing=\"0\">\n"));
                _Td.Controls.Add(new LiteralControl("        <tr>\n"));
                _Td.AddControls(new LiteralControl("          <td width=\"58\">"), _Code, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("          <td width=\"6\"></td>\n"));
                // The captcha image is loaded from /Users/Code.aspx, and GetUser compares the
                // typed text with Session["Code"].
                _Td.Controls.Add(new LiteralControl("          <td width=\"58\"><img src=\"/Users/Code.aspx\"></td>\n"));
                _Td.Controls.Add(new LiteralControl("        </tr>\n"));
                _Td.Controls.Add(new LiteralControl("      </table>\n"));
                _Td.Controls.Add(new LiteralControl("    </td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td class=\"Content\">来自：</td>\n"));
                _Td.AddControls(new LiteralControl("    <td>"), _From, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td>&nbsp;</td>\n"));
                _Td.AddControls(new LiteralControl("    <td>"), _Cookie, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.AddControls(new LiteralControl("    <td colspan=\"2\" align=\"right\">"), _Login, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("</table>\n"));
                _Td.Controls.Add(new LiteralControl("<table width=\"100%\" cellpadding=\"2\" cellspacing=\"2\">\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td align=\"right\">\n"));
                _Td.Controls.Add(new LiteralControl("      <table cellpadding=\"0\" cellspacing=\"0\">\n"));
                _Td.Controls.Add(new LiteralControl("        <tr>\n"));
                _Td.Controls.Add(new LiteralControl("          <td><a href=\"/Users/Register.aspx\" class=\"A-Main\">注册用户</a></td>\n"));
                _Td.Controls.Add(new LiteralControl("          <td>&nbsp;</td>\n"));
                _Td.Controls.Add(new LiteralControl("          <td><a href=\"/Users/Forget.aspx\" class=\"A-Main\">找回密码</a></td>\n"));
                _Td.Controls.Add(new LiteralControl("        </tr>\n"));
                _Td.Controls.Add(new LiteralControl("      </table>\n"));
                _Td.Controls.Add(new LiteralControl("    </td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("</table>\n"));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Registered only when the form is shown, under the key "Script". CheckNull tests the
        /// three fields in order and alerts on the first one that is blank after trimming.
        /// </summary>
        private void AddScripts()
        {
            try
            {
                string _Script = @"
                    function CheckNull(username, password, code)
                    {
                        if (document.all(username).value.trim() == '')
                        {
                            alert('用户名不能为空，请重新输入！');
                            return false;
                        }
                        
                        if (document.all(password).value.trim() == '')
                        {
                            alert('密码不能为空，请重新输入！');
                            return false;
                        }
                        
                        if (document.all(code).value.trim() == '')
                        {
                            alert('验证码不能为空，请重新输入！');
                            return false;
                        }
                        
                        return true;
                    }";

                Javascript.Register(Page, "Script", _Script);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// Shown in place of the form whenever Session["User"] is set.
        /// </summary>
        private void AddInfos()
        {
            try
            {
                _Td.Controls.Add(_Infoer);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the ally list used for the "from" dropdown, with a new business object for each
        /// call.
        /// </summary>
        private System.Collections.IList GetFroms()
        {
            try
            {
                Dallenex.Site.BLL.Allies.Ally _Ally = new Dallenex.Site.BLL.Allies.Ally();
                return _Ally.GetAllies();
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// The captcha comparison ignores case, so "ab3xy" typed against a stored "AB3XY" passes. A
        /// missing Session["Code"] always fails with the captcha alert.
        /// </summary>
        private void GetUser()
        {
            try
            {
                if (Page.Session["Code"] != null && _Code.Text.ToUpper() == Page.Session["Code"].ToString().ToUpper())
                {
                    // Both values are trimmed, and these trimmed values are also what the
                    // remember-me cookies store.
                    string _Name = _Username.Text.Trim();
                    string _Pwd = _Password.Text.Trim();

                    Dallenex.Site.BLL.Users.User _BLL_User = new Dallenex.Site.BLL.Users.User();
                    Dallenex.Site.Info.Users.User _Info_User = _BLL_User.GetUser(_Name, _Pwd);

                    if (_Info_User.Username != null)
                    {
                        if (_Cookie.Checked)
                        {
                            HttpCookie cookie;

                            cookie = new HttpCookie("Username");
                            cookie.Value = _Name;
                            // 100 months from now, that is 8 years and 4 months, which keeps
                            // Login's cookie path working on later visits.
                            cookie.Expires = DateTime.Now.AddMonths(100);
                            HttpContext.Current.Response.Cookies.Add(cookie);

                            cookie = new HttpCookie("Password");
                            cookie.Value = _Pwd;
                            cookie.Expires = DateTime.Now.AddMonths(100);
                            HttpContext.Current.Response.Cookies.Add(cookie);
                        }
                    }
                    else
                    {
                        Javascript.Alert(Page, "用户名/密码不正确，请重新输入！");
                        // Returning here leaves the session without a user, so the following
                        // Refresh shows the form again.
                        return;
                    }

                    _Info_User.Last = DateTime.Now;
                    _BLL_User.Login(_Info_User);

                    // The count is raised after Login has been called, so the object passed to
                    // Login still held the old value at that call.
                    _Info_User.Times++;

                    // Setting the session last makes the Refresh that follows in the click handler
                    // show the Infoer.
                    Page.Session["User"] = _Info_User;
                }
                else
                {
                    Javascript.Alert(Page, "验证码不正确，请重新输入！");
                }
            }
            catch
            {
                throw;
            }
        }
    }
}
