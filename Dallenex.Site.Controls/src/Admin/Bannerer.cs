/*
 * Builds an admin form for creating or editing one banner message: a title box, a rich-text
 * editor, a status drop-down and a save button, all inside one table cell. OnLoad calls Refresh on
 * every request. Refresh reads the "Unique" page value into _Unique, clears the cell and rebuilds
 * the form. On a first, non-postback request for an existing banner, the form is filled from the
 * database. The save button's click handler runs after that Refresh. It inserts when _Unique is -1
 * and updates otherwise, then calls Refresh again. A client-side CheckNull script registered here
 * must pass before the click is posted back.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dallenex.Site.Common;
using Dallenex.Site.Info;
using Dallenex.Site.Info.General;
using Dallenex.Site.Info.Users;

namespace Dallenex.Site.Controls.Admin
{
    /// <summary>
    /// 横幅消息编辑控件。
    /// </summary>
    public class Bannerer : WebControl, INamingContainer
    {
        #region 成员段

        /// <summary>
        /// Cell that holds the whole form. CreateChildControls places it only once, and Refresh
        /// empties and refills its contents on each call.
        /// </summary>
        private readonly Td _Td = new Td();

        private readonly Textbox _Title = new Textbox();
        private readonly Editor _Content = new Editor();
        private readonly Select _Status = new Select();
        private readonly Command _Write = new Command();

        /// <summary>
        /// -1 marks a new banner, and every branch in the class compares against -1 for this. Any
        /// other value is the id of the banner being edited, taken from the "Unique" page value in
        /// Refresh.
        /// </summary>
        private long _Unique = -1;

        #endregion

        #region 构造函数

        /// <summary>
        /// 初始化控件的新实例。
        /// </summary>
        public Bannerer()
        {
            // Runs during postback event handling, after OnLoad's Refresh has set _Unique for this
            // request. Insert does not change _Unique, so at most one of the two saves runs:
            // Unique=7 gives Update only, and no Unique gives Insert only. The closing Refresh
            // rebuilds the form after the save.
            _Write.ServerClick += delegate
            {
                Function.IsLogined(Page, Function.Type.Admin);

                if (_Unique == -1) Insert();
                if (_Unique != -1) Update();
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
            Controls.Add(new LiteralControl("<table width=\"100%\" cellpadding=\"0\" cellspacing=\"0\">\n"));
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

            // Refresh runs on postbacks too. This means the save button exists again before its
            // click event is raised.
            Refresh();
        }

        #endregion

        #region 私有方法

        private void Refresh()
        {
            Function.IsLogined(Page, Function.Type.Admin);

            // The false argument is passed through to Function.GetNumber unchanged. Its meaning is
            // not visible here.
            _Unique = Function.GetNumber(Page, "Unique", false);

            // Clearing first is needed because Refresh can run twice in one request, once from
            // OnLoad and once from the click handler; without it the form would appear twice.
            _Td.Controls.Clear();
            AddControls();
            AddScripts();
        }

        /// <summary>
        /// 添加控件集。
        /// </summary>
        private void AddControls()
        {
            Banner banner = null;
            // The banner is only loaded on a first visit to an existing id. On a postback it stays
            // null and the fields keep what the user posted. Every later use of banner repeats
            // this guard so that it is never dereferenced while null.
            if (_Unique != -1 && !Page.IsPostBack) banner = GetBanner();

            _Title.ID = string.Format("{0}_Title", ID);

            _Title.MaxLength = 100;
            if (_Unique != -1 && !Page.IsPostBack) _Title.Text = banner.Title;

            _Content.ID = string.Format("{0}_Content", ID);

            _Content.Width = Unit.Percentage(100);
            _Content.Height = 750;
            if (_Unique != -1 && !Page.IsPostBack) _Content.Value = banner.Content;

            _Status.ID = string.Format("{0}_Status", ID);

            var statuses = GetStatuses();

            // Items are rebuilt on each Refresh, so the clear keeps the statuses from piling up
            // when Refresh runs twice.
            _Status.Items.Clear();
            for (var i = 0; i < statuses.Count; i++)
            {
                var status = (Status) statuses[i];
                var item = new System.Web.UI.WebControls.ListItem(status.Name, status.Unique.ToString());

                _Status.Items.Add(item);
                // New banners and postbacks keep the drop-down's own selection. The code below
                // only runs when editing an existing banner for the first time.
                if (_Unique == -1 || Page.IsPostBack)
                    continue;

                if (status.Unique != banner.Status.Unique)
                    continue;

                // Deselects whatever item is currently selected before marking the one whose id
                // matches the banner's status. Exactly one item then ends up selected.
                _Status.SelectedItem.Selected = false;
                item.Selected = true;
            }

            _Write.ID = string.Format("{0}_Write", ID);

            _Write.Src = "/Images/Write.gif";
            // The onclick returns CheckNull's result, and false stops the image button from
            // posting back. Both ids are built by prefixing this control's ClientID and
            // ClientIDSeparator.
            _Write.Attributes.Add("onclick", string.Format("return CheckNull('{0}', '{1}');", ClientID + ClientIDSeparator + _Title.ClientID, ClientID + ClientIDSeparator + _Content.ClientID));

            _Td.Controls.Add(new LiteralControl("<table width=\"100%\" cellpadding=\"2\" cellspacing=\"2\">\n"));
            _Td.Controls.Add(new LiteralControl("  <tr>\n"));
            _Td.Controls.Add(new LiteralControl("    <td class=\"Content\" width=\"13%\">标题：</td>\n"));
            _Td.AddControls(new LiteralControl("    <td width=\"87%\">"), _Title, new LiteralControl("</td>\n"));
            _Td.Controls.Add(new LiteralControl("  </tr>\n"));
            _Td.Controls.Add(new LiteralControl("  <tr>\n"));
            _Td.Controls.Add(new LiteralControl("    <td colspan=\"2\" class=\"Content\">正文：</td>\n"));
            _Td.Controls.Add(new LiteralControl("  </tr>\n"));
            _Td.Controls.Add(new LiteralControl("  <tr>\n"));
            _Td.AddControls(new LiteralControl("    <td colspan=\"2\">"), _Content, new LiteralControl("</td>\n"));
            _Td.Controls.Add(new LiteralControl("  </tr>\n"));
            _Td.Controls.Add(new LiteralControl("  <tr>\n"));
            _Td.Controls.Add(new LiteralControl("    <td class=\"Content\">状态：</td>\n"));
            _Td.AddControls(new LiteralControl("    <td>"), _Status, new LiteralControl("</td>\n"));
            _Td.Controls.Add(new LiteralControl("  </tr>\n"));
            _Td.Controls.Add(new LiteralControl("  <tr>\n"));
            _Td.AddControls(new LiteralControl("    <td colspan=\"2\" align=\"right\">"), _Write, new LiteralControl("</td>\n"));
            _Td.Controls.Add(new LiteralControl("  </tr>\n"));
            _Td.Controls.Add(new LiteralControl("</table>\n"));
        }

        /// <summary>
        /// 添加脚本集。
        /// </summary>
        private void AddScripts()
        {
            // An empty editor body is rejected. So is the lone "<P>&nbsp;</P>" paragraph the
            // editor leaves in an empty document.
            const string script = @"
                    function CheckNull(title, content)
                    {
                        if (document.all(title).value.trim() == '')
                        {
                            alert('标题不能为空，请重新输入！');
                            return false;
                        }
                        
                        var editor = FCKeditorAPI.GetInstance(content);
                        if (editor.EditorDocument.body.innerHTML.trim() == '' || editor.EditorDocument.body.innerHTML.trim() == '<P>&nbsp;</P>')
                        {
                            alert('正文不能为空，请重新输入！');
                            return false;
                        }
                        
                        return true;
                    }";

            // Registers CheckNull under the key "Script". This is the function referenced by
            // _Write's onclick attribute.
            Javascript.Register(Page, "Script", script);
        }

        /// <summary>
        /// 获取相应的状态集。
        /// </summary>
        private IList GetStatuses()
        {
            var bll = new BLL.Status();
            // Only statuses of the Banner kind are offered in the drop-down.
            return bll.GetStatuses(Info.Type.Status.Banner);
        }

        /// <summary>
        /// 获得相应的横幅消息。
        /// </summary>
        private Banner GetBanner()
        {
            var bll = new BLL.General.Banner();
            return bll.GetBanner(_Unique);
        }

        /// <summary>
        /// 保存横幅消息到数据库。
        /// </summary>
        private void Insert()
        {
            // The author is the User object kept in session under "User". It is cast directly,
            // with no null check here.
            var user = (User) Page.Session["User"];
            // The selected value is the status.Unique text written by AddControls, so it parses
            // back to the same long.
            var status = new Status {Unique = long.Parse(_Status.SelectedValue)};
            var banner = new Banner
                             {
                                 Title = _Title.Text.Trim(),
                                 Content = _Content.Value.TrimEnd(),
                                 Author = user,
                                 Status = status,
                                 Create = DateTime.Now,
                                 Modify = DateTime.Now
                             };

            var bll = new BLL.General.Banner();
            bll.Insert(banner);

            Javascript.Alert(Page, "添加横幅消息成功！");
        }

        /// <summary>
        /// 保存横幅消息到数据库。
        /// </summary>
        private void Update()
        {
            // An update sends only Unique, Title, Content, Status and Modify. Author and Create
            // are left unset on this object.
            var status = new Status {Unique = long.Parse(_Status.SelectedValue)};
            var banner = new Banner
                             {
                                 Unique = _Unique,
                                 Title = _Title.Text.Trim(),
                                 Content = _Content.Value.TrimEnd(),
                                 Status = status,
                                 Modify = DateTime.Now
                             };

            var bll = new BLL.General.Banner();
            bll.Update(banner);

            Javascript.Alert(Page, "修改横幅消息成功！");
        }

        #endregion
    }
}
