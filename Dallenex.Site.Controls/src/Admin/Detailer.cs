/*
 * Admin control that shows one user's record in an editable form and saves changes back through
 * the business layer. Each load runs Refresh, which checks admin login, reads the user id from the
 * request, and rebuilds the form rows inside _Td. The rows are filled from the stored user, the
 * ally list and the User-kind statuses, and Refresh also registers the client-side CheckNull
 * script. Clicking the OK image first has CheckNull test the username and email in the browser. On
 * the server the click handler checks login again and runs Update, which turns away a taken
 * username or email before saving, then calls Refresh so the form shows the stored data.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;

using Dallenex.Site.Common;

namespace Dallenex.Site.Controls.Admin
{
    /// <summary>
    /// Detailer
    /// </summary>
    public class Detailer : WebControl, INamingContainer
    {
        /// <summary>
        /// Cell that holds the whole form; Refresh empties and refills it on each load and again
        /// after a save.
        /// </summary>
        private Td _Td = new Td();
        private Textbox _Username = new Textbox();
        private Textbox _Nickname = new Textbox();
        private Checkbox _Admin = new Checkbox();
        private Select _From = new Select();
        private Textbox _Email = new Textbox();
        private Select _Status = new Select();
        private Command _Ok = new Command();
        /// <summary>
        /// Id of the user being edited. It stays -1 until Refresh reads it from the request, and
        /// AddControls treats -1 as no stored user when choosing the ally to preselect.
        /// </summary>
        private long _Unique = -1;

        /// <summary>
        /// 初始化Detailer实例的新实例
        /// </summary>
        public Detailer()
        {
            // The handler is attached in the constructor, so it is in place before postback events
            // are raised. Refresh runs after Update so the rows are rebuilt from the record as it
            // now stands.
            _Ok.ServerClick += delegate(Object sender, ImageClickEventArgs e)
            {
                try
                {
                    // The admin check is repeated here, ahead of Update, rather than relying only
                    // on the one made in Refresh.
                    Function.IsLogined(Page, Function.Type.Admin);

                    Update();
                    Refresh();
                }
                catch
                {
                    throw;
                }
            };
        }

        /// <summary>
        /// 添加控件到控件集合中
        /// </summary>
        protected override void CreateChildControls()
        {
            try
            {
                // Only the outer shell is built here. The form rows go into _Td later, in Refresh,
                // so they can be cleared and rebuilt without touching this table.
                Controls.Add(new LiteralControl("<table width=\"100%\" cellspacing=\"6\" cellpadding=\"0\">\n"));
                Controls.Add(new LiteralControl("\t<tr>\n"));
                Controls.Add(_Td);
                Controls.Add(new LiteralControl("\t</tr>\n"));
                Controls.Add(new LiteralControl("</table>\n"));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 引发 Load 事件
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            try
            {
                base.OnLoad(e);

                // The form is rebuilt on every load, postbacks included, from the stored user
                // record.
                Refresh();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 刷新
        /// </summary>
        private void Refresh()
        {
            try
            {
                Function.IsLogined(Page, Function.Type.Admin);
                // The "Unique" request value picks the user to edit, and Update later uses the
                // same id for its duplicate checks and for loading the record it saves.
                _Unique = Function.GetNumber(Page, "Unique", true);

                // Clearing first keeps a second Refresh in the same request, as after a save, from
                // adding the rows twice.
                _Td.Controls.Clear();
                AddControls();
                AddScripts();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 添加控件
        /// </summary>
        private void AddControls()
        {
            try
            {
                // The stored record supplies the initial value of every field below.
                Dallenex.Site.Info.Users.User info = GetUser(_Unique);

                // Child ids are prefixed with this control's own ID, so an ID of Detailer1 gives
                // Detailer1_Username.
                _Username.ID = String.Format("{0}_Username", ID);
                _Username.Text = info.Username;
                // The length caps are set on the input fields only; Update does not check the
                // lengths again.
                _Username.MaxLength = 16;

                _Nickname.ID = String.Format("{0}_Nickname", ID);
                _Nickname.Text = info.Nickname;
                _Nickname.MaxLength = 50;

                _Admin.ID = String.Format("{0}_Admin", ID);
                _Admin.Checked = info.Admin;

                _From.ID = String.Format("{0}_From", ID);
                IList allies = GetAllies();
                // Items are cleared before refilling, so a rebuild after a save does not list each
                // ally twice.
                _From.Items.Clear();
                for (int i = 0; i < allies.Count; i++)
                {
                    Dallenex.Site.Info.Allies.Ally ally = (Dallenex.Site.Info.Allies.Ally)allies[i];
                    ListItem item = new ListItem(ally.Name, ally.Unique.ToString());
                    _From.Items.Add(item);

                    // The stored partner is preselected for a real user, also when the form is rebuilt
                    // after a save. A user with no partner gets no explicit selection.
                    if (_Unique != -1 && info.From != null && ally.Unique == info.From.Unique)
                    {
                        // The item currently reported as selected is unmarked before the match is
                        // marked, so only the stored ally ends up selected.
                        _From.SelectedItem.Selected = false;
                        item.Selected = true;
                    }
                }

                _Email.ID = String.Format("{0}_Email", ID);
                _Email.Text = info.Email;
                _Email.MaxLength = 50;

                _Status.ID = String.Format("{0}_Status", ID);
                // Only statuses of the User kind are offered.
                IList statuses = GetStatuses();
                // Cleared before refilling for the same reason as the ally list.
                _Status.Items.Clear();
                for (int i = 0; i < statuses.Count; i++)
                {
                    Dallenex.Site.Info.Status status = (Dallenex.Site.Info.Status)statuses[i];
                    ListItem item = new ListItem(status.Name, status.Unique.ToString());
                    _Status.Items.Add(item);

                    // This marks the stored status, clearing the previous mark first as in the
                    // ally loop. It reads info.Status.Unique directly, so the stored user must
                    // have a status.
                    if (status.Unique == info.Status.Unique)
                    {
                        _Status.SelectedItem.Selected = false;
                        item.Selected = true;
                    }
                }

                _Ok.ID = String.Format("{0}_Ok", ID);
                _Ok.Src = "/Images/Ok.gif";
                // The client ids of the username and email boxes are passed to CheckNull. When
                // CheckNull returns false, the onclick returns false, which stops the click from
                // posting back, so the server handler does not run.
                _Ok.Attributes.Add("onclick", String.Format("return CheckNull('{0}', '{1}');", 
                    ClientID + ClientIDSeparator + _Username.ClientID, 
                    ClientID + ClientIDSeparator + _Email.ClientID));

                _Td.Controls.Add(new LiteralControl("<table width=\"100%\" cellpadding=\"2\" cellspacing=\"2\">\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                // Each row pairs a label cell with a cell that wraps one input, in the order
                // username, nickname, admin, ally, email and status, followed by the OK button
                // row.
                _Td.Controls.Add(new LiteralControl("    <td class=\"Title\" width=\"13%\">用 户 名：</td>\n"));
                _Td.AddControls(new LiteralControl("    <td width=\"87%\">"), _Username, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td class=\"Title\">昵\u3000\u3000称：</td>\n"));
                _Td.AddControls(new LiteralControl("    <td>"), _Nickname, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td class=\"Title\">管 理 员：</td>\n"));
                _Td.AddControls(new LiteralControl("    <td>"), _Admin, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td class=\"Title\">来\u3000\u3000自：</td>\n"));
                _Td.AddControls(new LiteralControl("    <td>"), _From, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td class=\"Title\">电子邮箱：</td>\n"));
                _Td.AddControls(new LiteralControl("    <td>"), _Email, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td class=\"Title\">状\u3000\u3000态：</td>\n"));
                _Td.AddControls(new LiteralControl("    <td>"), _Status, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.AddControls(new LiteralControl("    <td colspan=\"2\" align=\"right\">"), _Ok, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("</table>\n"));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 添加脚本
        /// </summary>
        private void AddScripts()
        {
            try
            {
                string script = @"
                    function CheckNull(username, email)
                    {
                        if (document.all(username).value.trim() == '')
                        {
                            alert('用户名不能为空，请重新输入！');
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

                // Registered under the key "Script"; each Refresh calls this again with the same
                // key and text.
                Javascript.Register(Page, "Script", script);
            }
            catch
            {
                throw;
            }
        }
        
        /// <summary>
        /// 获取用户
        /// </summary>
        /// <param name="unique"></param>
        /// <returns></returns>
        private Dallenex.Site.Info.Users.User GetUser(long unique)
        {
            try
            {
                Dallenex.Site.BLL.Users.User bll = new Dallenex.Site.BLL.Users.User();
                // Update calls this again instead of reusing the record loaded in AddControls, and
                // writes the form values onto what it returns.
                return bll.GetUser(unique);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取联盟集
        /// </summary>
        /// <returns></returns>
        private IList GetAllies()
        {
            try
            {
                Dallenex.Site.BLL.Allies.Ally bll = new Dallenex.Site.BLL.Allies.Ally();
                return bll.GetAllies();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取状态集
        /// </summary>
        /// <returns></returns>
        private IList GetStatuses()
        {
            try
            {
                Dallenex.Site.BLL.Status bll = new Dallenex.Site.BLL.Status();
                return bll.GetStatuses(Dallenex.Site.Info.Type.Status.User);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 检测用户名是否已存在
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private bool IsUserExisted(Dallenex.Site.Info.Users.User info)
        {
            try
            {
                Dallenex.Site.BLL.Users.User bll = new Dallenex.Site.BLL.Users.User();
                return bll.IsUserExisted(info);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 检测电子邮箱是否已存在
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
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

        /// <summary>
        /// 更新用户
        /// </summary>
        private void Update()
        {
            try
            {
                // 设置条件，检测数据重复性
                Dallenex.Site.Info.Users.User condition = new Dallenex.Site.Info.Users.User();
                // The id goes into the condition along with the trimmed username and email, and
                // both duplicate checks receive this same object.
                condition.Unique = _Unique;
                condition.Username = _Username.Text.Trim();
                condition.Email = _Email.Text.Trim();
                
                // 如果用户名重复
                if (IsUserExisted(condition))
                {
                    // The username check runs first. If it fails, the email is not checked,
                    // nothing is saved, and only this one alert is shown.
                    Javascript.Alert(Page, "该用户名已被注册，不能使用！");
                    return;
                }

                // 如果电子邮箱重复
                if (IsEmailExisted(condition))
                {
                    Javascript.Alert(Page, "该电子邮箱已被注册，不能使用！");
                    return;
                }

                // 设置来自联盟及状态
                Dallenex.Site.Info.Allies.Ally from = new Dallenex.Site.Info.Allies.Ally();
                // SelectedValue holds the ally id as the text written in AddControls. A value that
                // is not a whole number makes long.Parse throw, and the save is abandoned.
                from.Unique = long.Parse(_From.SelectedValue);

                Dallenex.Site.Info.Status status = new Dallenex.Site.Info.Status();
                // The status id is parsed the same way, with the same outcome on a non-numeric
                // value.
                status.Unique = long.Parse(_Status.SelectedValue);
                
                // 设置用户修改信息
                Dallenex.Site.Info.Users.User info = GetUser(_Unique);
                info.Username = _Username.Text.Trim();
                info.Nickname = _Nickname.Text.Trim();
                info.Admin = _Admin.Checked;
                info.From = from;
                info.Email = _Email.Text.Trim();
                info.Status = status;
                // Modify is stamped with the server's local time, not UTC.
                info.Modify = DateTime.Now;

                // 保存用户
                Dallenex.Site.BLL.Users.User bll = new Dallenex.Site.BLL.Users.User();
                bll.Update(info);

                // Shown only after bll.Update returns without throwing.
                Javascript.Alert(Page, "更改用户信息成功！");
            }
            catch
            {
                throw;
            }
        }
    }
}
