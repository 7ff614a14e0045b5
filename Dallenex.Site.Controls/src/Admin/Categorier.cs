/*
 * Edits or creates one blog category in an admin form with a name box, a rich-text remark editor,
 * a status drop-down and an image submit button. OnLoad calls Refresh, which checks the admin
 * login, reads "Unique" from the request into _Unique and rebuilds the form inside _Td; a value of
 * -1 means a new category. ASP.NET raises postback events after Load, so the Ok click handler sees
 * the _Unique that Refresh just read, saves with Insert or Update, then calls Refresh again. On
 * the first request for an existing category, AddControls fills the fields from the stored record;
 * on postbacks they keep the posted values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using FredCK.FCKeditorV2;
using Dallenex.Site.Common;
using Dallenex.Site.Info;

namespace Dallenex.Site.Controls.Admin
{
    /// <summary>
    /// Acts as a naming container, so the client IDs of its child controls are scoped under this
    /// control's ID.
    /// </summary>
    public class Categorier : WebControl, INamingContainer
    {
        private Td _Td = new Td();
        private Textbox _Name = new Textbox();
        private Editor _Remark = new Editor();
        private Select _Status = new Select();
        private Command _Ok = new Command();

        /// <summary>
        /// -1 means no category is being edited, so the form inserts a new one; any other value is
        /// the key of the category to update, read again from the request on each Refresh.
        /// </summary>
        private long _Unique = -1;

        public Categorier()
        {
            try
            {
                // Runs on postback after OnLoad has already set _Unique from the request.
                _Ok.ServerClick += delegate(object sender, ImageClickEventArgs e)
                {
                    try
                    {
                        Function.IsLogined(Page, Function.Type.Admin);

                        // The two tests are separate ifs, but Insert leaves _Unique at -1, so only
                        // one of the two saves runs per click.
                        if (_Unique == -1) Insert();
                        if (_Unique != -1) Update();

                        // Rebuilds the form after saving; after an insert _Unique is still -1, so
                        // the form stays in insert mode.
                        Refresh();
                    }
                    catch { throw; }
                };
            }
            catch { throw; }
        }

        protected override void CreateChildControls()
        {
            try
            {
                Controls.Add(new LiteralControl("<table width=\"100%\" cellpadding=\"0\" cellspacing=\"0\">\n"));
                Controls.Add(new LiteralControl("\t<tr>\n"));
                Controls.Add(_Td);
                Controls.Add(new LiteralControl("\t</tr>\n"));
                Controls.Add(new LiteralControl("</table>\n"));
            }
            catch { throw; }
        }

        protected override void OnLoad(EventArgs e)
        {
            try
            {
                base.OnLoad(e);

                // Refresh runs on every load, postbacks included, so the dynamically added fields
                // and button are in the control tree before the click event is raised.
                Refresh();
            }
            catch { throw; }
        }

        private void Refresh()
        {
            try
            {
                // The admin check runs before any data is read or any field is built.
                Function.IsLogined(Page, Function.Type.Admin);

                _Unique = Function.GetNumber(Page, "Unique", false);

                // Clearing first stops repeated Refresh calls (on load, then again after a save)
                // from stacking a second copy of the form.
                _Td.Controls.Clear();
                AddControls();
                AddScripts();
            }
            catch { throw; }
        }

        private void AddControls()
        {
            try
            {
                Info.Blogs.Category _Info_Category = null;
                // The stored category is loaded only on the first request for an existing record;
                // on postback _Info_Category stays null, and every later use of it sits behind the
                // same condition.
                if (_Unique != -1 && !Page.IsPostBack) _Info_Category = GetCategory();

                // IDs are derived from this control's ID, so several instances on one page keep
                // distinct field names.
                _Name.ID = string.Format("{0}_Name", ID);
                _Name.MaxLength = 50;
                if(_Unique != -1 && !Page.IsPostBack) _Name.Text = _Info_Category.Name;

                _Remark.ID = string.Format("{0}_Remark", ID);
                _Remark.Width = Unit.Percentage(100);
                _Remark.Height = Unit.Pixel(750);
                if (_Unique != -1 && !Page.IsPostBack) _Remark.Value = _Info_Category.Remark;

                _Status.ID = string.Format("{0}_Status", ID);
                IList _Info_Statuses = GetStatuses();
                _Status.Items.Clear();
                
                for (int i = 0; i < _Info_Statuses.Count; i++)
                {
                    Status _Info_Status = (Status)_Info_Statuses[i];
                    ListItem _Item = new ListItem(_Info_Status.Name, _Info_Status.Unique.ToString());

                    _Status.Items.Add(_Item);
                    // Selects the stored status; the current selection is cleared first so only
                    // the matching item ends up selected.
                    if (_Unique != -1 && !Page.IsPostBack && _Info_Status.Unique == _Info_Category.Status.Unique)
                    {
                        _Status.SelectedItem.Selected = false;
                        _Item.Selected = true;
                    }
                }

                _Ok.ID = string.Format("{0}_Ok", ID);
                _Ok.Src = "/Images/Ok.gif";
                // Client-side guard: CheckNull returns false and cancels the postback when the
                // trimmed name is empty, so a blank name from a browser never reaches the server
                // handler.
                _Ok.Attributes.Add("onclick", string.Format("return CheckNull('{0}');", ClientID + ClientIDSeparator + _Name.ClientID));

                _Td.Controls.Add(new LiteralControl("<table width=\"100%\" cellpadding=\"2\" cellspacing=\"2\">\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td class=\"Content\" width=\"13%\">名称：</td>\n"));
                _Td.AddControls(new LiteralControl("    <td width=\"87%\">"), _Name, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td colspan=\"2\" class=\"Content\">备注：</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.AddControls(new LiteralControl("    <td colspan=\"2\">"), _Remark, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td class=\"Content\">状态：</td>\n"));
                _Td.AddControls(new LiteralControl("    <td>"), _Status, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.AddControls(new LiteralControl("    <td colspan=\"2\" align=\"right\">"), _Ok, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("</table>\n"));   
            }
            catch { throw; }
        }

        private void AddScripts()
        {
            try
            {
                // Defines the CheckNull function called by the Ok button's onclick; it looks up
                // the name box by the id it is given and shows an alert when the box is blank.
                String Script = @"
                    function CheckNull(name)
                    {
                        if (document.all(name).value.trim() == '')
                        {
                            alert('名称不能为空，请重新输入！');
                            return false;
                        }
                        
                        return true;
                    }";

                // Registered on every Refresh under the fixed key "Script".
                Javascript.Register(Page, "Script", Script);
            }
            catch { throw; }
        }

        private IList GetStatuses()
        {
            try
            {
                BLL.Status _BLL_Status = new BLL.Status();
                // Only statuses of the Category type fill the drop-down; their Unique values
                // become the item values that Insert and Update parse back.
                return _BLL_Status.GetStatuses(Info.Type.Status.Category);
            }
            catch { throw; }
        }

        private Info.Blogs.Category GetCategory()
        {
            try
            {
                BLL.Blogs.Category _BLL_Category = new BLL.Blogs.Category();
                return _BLL_Category.GetCategory(_Unique);
            }
            catch { throw; }
        }

        private void Insert()
        {
            try
            {
                Status _Info_Status = new Status();
                // Int64.Parse throws a FormatException if the posted value is empty or not
                // numeric, which stops the save.
                _Info_Status.Unique = Int64.Parse(_Status.SelectedValue);

                Info.Blogs.Category _Info_Category = new Info.Blogs.Category();
                _Info_Category.Name = _Name.Text.Trim();
                // TrimEnd(null) strips only trailing whitespace, so any leading whitespace in the
                // editor's HTML is kept.
                _Info_Category.Remark = _Remark.Value.TrimEnd(null);
                _Info_Category.Status = _Info_Status;
                // On insert, Create and Modify both get the current time; Update sets only Modify.
                _Info_Category.Create = DateTime.Now;
                _Info_Category.Modify = DateTime.Now;

                BLL.Blogs.Category _BLL_Category = new BLL.Blogs.Category();
                _BLL_Category.Insert(_Info_Category);

                Javascript.Alert(Page, "添加文章分类成功！");
            }
            catch { throw; }
        }

        private void Update()
        {
            try
            {
                Status _Info_Status = new Status();
                _Info_Status.Unique = Int64.Parse(_Status.SelectedValue);

                Info.Blogs.Category _Info_Category = new Info.Blogs.Category();
                // The key comes from the request's Unique value, not from a form field.
                _Info_Category.Unique = _Unique;
                _Info_Category.Name = _Name.Text.Trim();
                _Info_Category.Remark = _Remark.Value.TrimEnd(null);
                _Info_Category.Status = _Info_Status;
                _Info_Category.Modify = DateTime.Now;

                BLL.Blogs.Category _BLL_Category = new BLL.Blogs.Category();
                _BLL_Category.Update(_Info_Category);

                Javascript.Alert(Page, "修改文章分类成功！");
            }
            catch { throw; }
        }
    }
}
