/*
 * Renders an admin form for writing or editing a news item with a title, rich-text body and
 * status, and saves it through the business layer. Refresh runs on every load and again after
 * every save. It checks the admin login, reads the Unique number, clears the inner cell, rebuilds
 * the form and registers the client-side check. Unique -1 means the Write click inserts a new
 * item. Otherwise the existing item is loaded into the fields on the first, non-postback request
 * only, and the click updates it.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Common = Dallenex.Site.Common;

namespace Dallenex.Site.Controls.Admin
{
    using BLL = Dallenex.Site.BLL.General;
    using Info = Dallenex.Site.Info.General;
    /// <summary>
    ///		Newser 的摘要说明。
    /// </summary>
    public class Newser : WebControl, INamingContainer
    {
        /// <summary>
        /// Inner cell placed once by CreateChildControls; each Refresh replaces only its contents.
        /// </summary>
        private Td _Td = new Td();
        /// <summary>
        /// The inputs are fields so that the same instances, with their posted values, are re-added
        /// on every rebuild.
        /// </summary>
        private Textbox _Title = new Textbox();
        private Editor _Content = new Editor();
        private Select _Status = new Select();
        private Command _Write = new Command();

        /// <summary>
        /// News number read by Refresh; -1 selects the insert path and skips all prefilling.
        /// </summary>
        private long _Unique = -1;
        
        public Newser()
		{
            // Attached in the constructor; postback events fire after OnLoad, so the form has
            // already been rebuilt with the submitted values when this runs.
            _Write.ServerClick += delegate(object sender, ImageClickEventArgs e)
            {
                try
                {
                    Common.Function.IsLogined(Page, Common.Function.Type.Admin);

                    // Insert does not change _Unique, so one click runs either Insert or Update,
                    // never both.
                    if (_Unique == -1)
                        Insert();

                    if (_Unique != -1)
                        Update();

                    // Rebuilds the form after the save; on postback the fields keep what was
                    // submitted instead of reloading the stored item.
                    Refresh();
                }
                catch
                {
                    throw;
                }
            };
        }
		// 要创建数据绑定页，请重写 CreateChildControls()

        protected override void CreateChildControls()
        {
            try
            {
                // Fixed outer table; its only child control is _Td, which receives everything
                // AddControls builds.
                Controls.Add(new LiteralControl("<table width=\"100%\" cellpadding=\"0\" cellspacing=\"0\">\n"));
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

        protected override void OnLoad(EventArgs e)
        {
            try
            {
                base.OnLoad(e);

                // Building on every load, including postbacks, puts the controls in the tree
                // before the Write click handler reads them.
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
                Common.Function.IsLogined(Page, Common.Function.Type.Admin);

                // Taken afresh on each build, so a build and the click that follows use the number
                // supplied with this request.
                _Unique = Common.Function.GetNumber(Page, "Unique", false);

                // Without this clear, the second Refresh after a save would append a duplicate
                // form.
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
                Info.News news = null;
                // The stored item is loaded only for an edit on a first request. On postback news
                // stays null and every guarded assignment below is skipped.
                if (_Unique != -1 && !Page.IsPostBack)
                    news = GetNews();

                // IDs are built from this control's ID, for example "Newser1_Title",
                // "Newser1_Content", "Newser1_Status" and "Newser1_Write".
                _Title.ID = string.Format("{0}_Title", ID);
                _Title.MaxLength = 100;
                if (_Unique != -1 && !Page.IsPostBack)
                    _Title.Text = news.Title;

                _Content.ID = string.Format("{0}_Content", ID);
                // The editor fills the cell's width at a fixed 750-pixel height.
                _Content.Width = Unit.Percentage(100);
                _Content.Height = Unit.Pixel(750);
                if (_Unique != -1 && !Page.IsPostBack)
                    _Content.Value = news.Content;

                _Status.ID = string.Format("{0}_Status", ID);

                // Statuses are refetched on each build; each item stores the status number as text
                // for Insert and Update to parse.
                IList statuses = GetStatuses();
                _Status.Items.Clear();

                for (int i = 0; i < statuses.Count; i++)
                {
                    Dallenex.Site.Info.Status status = (Dallenex.Site.Info.Status)statuses[i];

                    ListItem newItem = new ListItem();

                    newItem.Text = status.Name;
                    newItem.Value = status.Unique.ToString();

                    _Status.Items.Add(newItem);

                    // Marks the item matching the stored status after clearing the current
                    // selection, so exactly one item is selected.
                    if (_Unique != -1 && !Page.IsPostBack && status.Unique == news.Status.Unique)
                    {
                        _Status.SelectedItem.Selected = false;
                        newItem.Selected = true;
                    }
                }

                _Write.ID = string.Format("{0}_Write", ID);
                _Write.Src = "/Images/Write.gif";
                // The Write image's client click returns CheckNull's result, so a blank title or
                // body cancels the postback. The arguments are this control's ClientID,
                // ClientIDSeparator and each input's ClientID joined together.
                _Write.Attributes.Add("onclick", string.Format("return CheckNull('{0}', '{1}');",
                    ClientID + ClientIDSeparator + _Title.ClientID,
                    ClientID + ClientIDSeparator + _Content.ClientID));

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
                _Td.AddControls(new LiteralControl("    <td colspan=\"2\" align=\"right\">"), _Write);
                _Td.AddControls(new LiteralControl("</td>\n"));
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
                // The title must be non-blank after trimming. The body is read from the FCKeditor
                // instance and counts as empty when its HTML trims to nothing or is exactly
                // "<P>&nbsp;</P>".
                string script = @"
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

                // Registered under the key "Script" on each build.
                Common.Javascript.Register(Page, "Script", script);
            }
            catch
            {
                throw;
            }
        }

        private IList GetStatuses()
        {
            try
            {
                Dallenex.Site.BLL.Status status = new Dallenex.Site.BLL.Status();
                // Only statuses of the news type are listed.
                return status.GetStatuses(Dallenex.Site.Info.Type.Status.News);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Fetches the stored news item by _Unique; only reached when editing on a non-postback
        /// request.
        /// </summary>
        private Info.News GetNews()
        {
            try
            {
                BLL.News news = new BLL.News();
                return news.GetNews(_Unique);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds a new news item from the form. The author is the user in Session["User"], the
        /// status carries just its number, and creation and modification are both stamped with the
        /// current time.
        /// </summary>
        private void Insert()
        {
            try
            {
                Dallenex.Site.Info.Users.User user = (Dallenex.Site.Info.Users.User)Page.Session["User"];

                Dallenex.Site.Info.Status status = new Dallenex.Site.Info.Status();
                status.Unique = long.Parse(_Status.SelectedValue);

                Info.News news = new Info.News();

                news.Title = _Title.Text.Trim();
                // Only trailing whitespace is removed from the body, so leading spaces in the
                // editor's HTML are kept.
                news.Content = _Content.Value.TrimEnd();
                news.Author = user;
                news.Status = status;
                news.Create = DateTime.Now;
                news.Modify = DateTime.Now;

                BLL.News bll = new BLL.News();
                bll.Insert(news);

                Common.Javascript.Alert(Page, "添加最新新闻成功！");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Updates item _Unique with the form's title, body and status and a new modify time; the
        /// object passed to Update carries no author or creation time.
        /// </summary>
        private void Update()
        {
            try
            {
                Dallenex.Site.Info.Status status = new Dallenex.Site.Info.Status();
                status.Unique = long.Parse(_Status.SelectedValue);

                Info.News news = new Info.News();
                news.Unique = _Unique;
                news.Title = _Title.Text.Trim();
                news.Content = _Content.Value.TrimEnd();
                news.Status = status;
                news.Modify = DateTime.Now;

                BLL.News bll = new BLL.News();
                bll.Update(news);

                Common.Javascript.Alert(Page, "修改最新新闻成功！");
            }
            catch
            {
                throw;
            }
        }
    }
}
