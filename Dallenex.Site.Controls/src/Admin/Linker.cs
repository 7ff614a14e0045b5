/*
 * Renders an admin form for creating or editing a link record with a title, URL and status, and
 * saves it through the business layer. On every load and after every save, Refresh re-checks the
 * admin login, reads the Unique number for the request, empties the inner cell and rebuilds the
 * form and its client-side check. A Unique of -1 means a new record, so an OK click inserts. Any
 * other value means an existing record: it is loaded into the fields only on the first,
 * non-postback request, and the click updates it.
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
    ///		Linker 的摘要说明。
    /// </summary>
    public class Linker : WebControl, INamingContainer
    {
        /// <summary>
        /// Inner cell that CreateChildControls places once; Refresh clears and refills only its
        /// contents, so the outer table stays as it is.
        /// </summary>
        private Td _Td = new Td();
        /// <summary>
        /// The inputs are held in fields rather than created in AddControls, so the same instances,
        /// with the values they already hold, are re-added each time the cell is rebuilt.
        /// </summary>
        private Textbox _Title = new Textbox();
        private Textbox _Url = new Textbox();
        private Select _Status = new Select();
        private Command _Ok = new Command();

        /// <summary>
        /// Record number read by Refresh; -1 marks a new link, and every insert, update and prefill
        /// branch keys on it.
        /// </summary>
        private long _Unique = -1;
        
        public Linker()
		{
            // Wired in the constructor so the handler exists before postback events are raised.
            // Those events come after OnLoad has rebuilt the form, so the fields hold the
            // submitted values when Insert or Update reads them.
            _Ok.ServerClick += delegate(object sender, ImageClickEventArgs e)
            {
                try
                {
                    Common.Function.IsLogined(Page, Common.Function.Type.Admin);

                    // Insert leaves _Unique unchanged, so exactly one of these two branches runs
                    // per click.
                    if (_Unique == -1)
                        Insert();

                    if (_Unique != -1)
                        Update();

                    // Rebuilds the form after saving; because this is a postback, the fields are
                    // not reloaded from the store.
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
                // Outer one-row table whose only child control is _Td; everything visible is added
                // inside _Td later.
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

                // The form is built on every load, postback or not, so the controls are in the
                // tree before the click handler reads them.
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

                // Re-read on each build rather than kept, so both the build and the following
                // click act on the number supplied with the current request.
                _Unique = Common.Function.GetNumber(Page, "Unique", false);

                // Clearing first stops the two Refresh calls in one request, on load and after a
                // save, from stacking a second copy of the form.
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
                Info.Link link = null;
                // The stored link is fetched only when editing on a first request. On postback it
                // stays null and the guarded assignments below are skipped, which leaves the
                // posted values in place.
                if (_Unique != -1 && !Page.IsPostBack)
                    link = GetLink();

                // Child IDs derive from this control's ID. For example, ID "Linker1" gives
                // "Linker1_Title", "Linker1_Url", "Linker1_Status" and "Linker1_Ok".
                _Title.ID = string.Format("{0}_Title", ID);
                _Title.MaxLength = 100;
                if (_Unique != -1 && !Page.IsPostBack)
                    _Title.Text = link.Title;

                _Url.ID = string.Format("{0}_Url", ID);
                _Url.MaxLength = 50;
                if (_Unique != -1 && !Page.IsPostBack)
                    _Url.Text = link.Url;

                _Status.ID = string.Format("{0}_Status", ID);

                // The status list is rebuilt from the store on every build. Each item's value is
                // the status number as text, which Insert and Update parse back.
                IList statuses = GetStatuses();
                _Status.Items.Clear();

                for (int i = 0; i < statuses.Count; i++)
                {
                    Dallenex.Site.Info.Status status = (Dallenex.Site.Info.Status)statuses[i];

                    ListItem newItem = new ListItem();

                    newItem.Text = status.Name;
                    newItem.Value = status.Unique.ToString();

                    _Status.Items.Add(newItem);

                    // When editing, the item matching the stored status becomes selected. The
                    // current selection is cleared first so that only one item ends up marked.
                    if (_Unique != -1 && !Page.IsPostBack && status.Unique == link.Status.Unique)
                    {
                        _Status.SelectedItem.Selected = false;
                        newItem.Selected = true;
                    }
                }

                _Ok.ID = string.Format("{0}_Ok", ID);
                _Ok.Src = "/Images/Ok.gif";
                // The OK image's client click returns CheckNull's result, so an empty title or URL
                // stops the postback before the server sees it. Each argument joins this control's
                // ClientID, ClientIDSeparator and the textbox's ClientID.
                _Ok.Attributes.Add("onclick", string.Format("return CheckNull('{0}', '{1}');",
                    ClientID + ClientIDSeparator + _Title.ClientID,
                    ClientID + ClientIDSeparator + _Url.ClientID));

                _Td.Controls.Add(new LiteralControl("<table width=\"100%\" cellpadding=\"2\" cellspacing=\"2\">\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td class=\"Content\" width=\"13%\">标题：</td>\n"));
                _Td.AddControls(new LiteralControl("    <td width=\"87%\">"), _Title, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td class=\"Content\">链接：</td>\n"));
                _Td.AddControls(new LiteralControl("    <td>"), _Url, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td class=\"Content\">状态：</td>\n"));
                _Td.AddControls(new LiteralControl("    <td>"), _Status, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                // The OK image and the closing tag are added in two calls; together they form one
                // right-aligned cell spanning both columns.
                _Td.AddControls(new LiteralControl("    <td colspan=\"2\" align=\"right\">"), _Ok);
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
                // Checks the title first, then the URL. It alerts and returns false on the first
                // value that is blank after trimming, and returns true otherwise.
                string script = @"
                    function CheckNull(title, url)
                    {
                        if (document.all(title).value.trim() == '')
                        {
                            alert('标题不能为空，请重新输入！');
                            return false;
                        }
                        
                        if (document.all(url).value.trim() == '')
                        {
                            alert('链接不能为空，请重新输入！');
                            return false;
                        }
                        
                        return true;
                    }";

                // Registered under the key "Script" on every build.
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
                // Only statuses of the link type are offered.
                return status.GetStatuses(Dallenex.Site.Info.Type.Status.Link);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Loads the stored link by _Unique; AddControls calls this only when _Unique is not -1 and
        /// the request is not a postback.
        /// </summary>
        private Info.Link GetLink()
        {
            try
            {
                BLL.Link link = new BLL.Link();
                return link.GetLink(_Unique);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Creates a new link from the form. The author is the user object kept in Session["User"],
        /// the status carries only its number, and both timestamps are set to the current time.
        /// </summary>
        private void Insert()
        {
            try
            {
                Dallenex.Site.Info.Users.User user = (Dallenex.Site.Info.Users.User)Page.Session["User"];

                Dallenex.Site.Info.Status status = new Dallenex.Site.Info.Status();
                // SelectedValue is one of the numbers written by AddControls, so the parse yields
                // a listed status.
                status.Unique = long.Parse(_Status.SelectedValue);

                Info.Link link = new Info.Link();

                link.Title = _Title.Text.Trim();
                link.Url = _Url.Text.Trim();
                link.Author = user;
                link.Status = status;
                link.Create = DateTime.Now;
                link.Modify = DateTime.Now;

                BLL.Link bll = new BLL.Link();
                bll.Insert(link);

                Common.Javascript.Alert(Page, "添加友情链接成功！");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Updates link _Unique with the form's trimmed title and URL, the chosen status and a new
        /// modify time; author and creation time are not set on the object passed to Update.
        /// </summary>
        private void Update()
        {
            try
            {
                Dallenex.Site.Info.Status status = new Dallenex.Site.Info.Status();
                status.Unique = long.Parse(_Status.SelectedValue);

                Info.Link link = new Info.Link();
                link.Unique = _Unique;
                link.Title = _Title.Text.Trim();
                link.Url = _Url.Text.Trim();
                link.Status = status;
                link.Modify = DateTime.Now;

                BLL.Link bll = new BLL.Link();
                bll.Update(link);

                Common.Javascript.Alert(Page, "修改友情链接成功！");
            }
            catch
            {
                throw;
            }
        }
    }
}
