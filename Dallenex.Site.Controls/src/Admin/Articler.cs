/*
 * Renders the article editing form and saves it. Each load reads the Unique request number, where
 * -1 means a new article, and rebuilds the form inside _Td. It also registers the CheckNull
 * script, which the Write button runs before posting. On a first request for an existing article,
 * the stored values fill the fields; on postbacks the fields keep what was posted. Clicking Write
 * runs the login check and compares the typed verification code with Session["Code"]. It then
 * builds an Article from the fields, inserts or updates it through BLL.Blogs.Article, and rebuilds
 * the form.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dallenex.Site.Info;
using Dallenex.Site.Info.Blogs;
using Dallenex.Site.Common;


namespace Dallenex.Site.Controls.Admin
{
    /// <summary>
    /// Implements INamingContainer, so child IDs are scoped under this control; the Write button's
    /// onclick builds the element ids from ClientID plus ClientIDSeparator for that reason.
    /// </summary>
    public class Articler : WebControl, INamingContainer
    {
        private Td _Td = new Td();
        /// <summary>
        /// The form fields are created once with the control and only re-added after
        /// _Td.Controls.Clear, so every rebuild reuses the same instances and the values they hold.
        /// </summary>
        private Select _Category = new Select();
        private Textbox _Title = new Textbox();
        private Editor _Brief = new Editor();
        private Editor _Content = new Editor();
        private Checkbox _Top = new Checkbox();
        private Select _Status = new Select();
        private Textbox _Code = new Textbox();
        private Command _Write = new Command();

        /// <summary>
        /// -1 means no existing article: Write inserts instead of updating, and no stored values
        /// are loaded into the fields. Refresh overwrites this from the request on every rebuild.
        /// </summary>
        private long _Unique = -1;

        public Articler()
        {
            // Hooked in the constructor so the handler is attached before ASP.NET raises postback
            // events, which come after Load; by then OnLoad's Refresh has already rebuilt the form
            // and set _Unique.
            _Write.ServerClick += delegate(object sender, ImageClickEventArgs e)
            {
                try
                {
                    Function.IsLogined(Page, Function.Type.User);

                    if (_Unique == -1)
                    {
                        Insert();
                    }
                    // Insert never changes _Unique, so after an insert this test still sees -1,
                    // and only one of the two saves runs per click.
                    if (_Unique != -1)
                    {
                        Update();
                    }
                    // Rebuilds the form after saving, which also leaves the verification code box
                    // blank again.
                    Refresh();
                }
                catch
                {
                    // Rethrows unchanged, keeping the stack trace; the same pattern closes every
                    // method in this class.
                    throw;
                }
            };
        }

        /// <summary>
        /// Builds only the fixed outer wrapper; the form itself goes into _Td during Refresh, so it
        /// can be cleared and rebuilt without touching this wrapper.
        /// </summary>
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

                // Refresh runs before the session user is read below, so its login check comes
                // first; a null Session["User"] would throw a NullReferenceException at
                // user.Username.
                Refresh();

                Info.Users.User user = (Info.Users.User)Page.Session["User"];
                // Points the editor's upload folder at a per-user path under /Uploads, built from
                // the signed-in username.
                Page.Session["FCKeditor:UserFilesPath"] = string.Format("/Uploads/{0}/", user.Username);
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
                // The login check runs on every rebuild, including the one after a save.
                Function.IsLogined(Page, Function.Type.User);

                // Re-read from the Unique request value each time; -1 selects new-article mode for
                // both the form and the Write handler.
                _Unique = Function.GetNumber(Page, "Unique", false);

                // Clearing first keeps repeated Refresh calls in one request, such as OnLoad
                // followed by the click handler, from adding the form twice.
                _Td.Controls.Clear();

                AddControls();

                // Registered on every rebuild so the Write button's onclick always has CheckNull
                // available.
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
                Article art = null;
                // The stored article is fetched only on the first request for an existing article.
                // On postbacks art stays null, and every use of it below sits behind this same
                // test, so posted edits are never replaced by stored values.
                if (_Unique != -1 && !Page.IsPostBack)
                {
                    art = GetArticle();
                }

                // Child IDs derive from this control's ID; an ID of "Writer" gives
                // "Writer_Category".
                _Category.ID = string.Format("{0}_Category", ID);

                IList categories = GetCategories();
                // Items are cleared before refilling because the same list instance is reused on
                // every rebuild.
                _Category.Items.Clear();
                for (int i = 0; i < categories.Count; i++)
                {
                    Category category = (Category)categories[i];

                    // Each item's value is the category's Unique as text, which Insert and Update
                    // parse back with long.Parse.
                    ListItem item = new ListItem(category.Name, category.Unique.ToString());
                    _Category.Items.Add(item);

                    if (_Unique != -1 && !Page.IsPostBack)
                    {
                        // Moves the selection to the item matching the stored article's category,
                        // deselecting the current item first so that only one stays selected.
                        if (category.Unique == art.Category.Unique)
                        {
                            _Category.SelectedItem.Selected = false;
                            item.Selected = true;
                        }
                    }
                }

                _Title.ID = string.Format("{0}_Title", ID);
                // Limits the title to 100 characters on input.
                _Title.MaxLength = 100;
                if (_Unique != -1 && !Page.IsPostBack)
                {
                    _Title.Text = art.Title;
                }

                _Brief.ID = string.Format("{0}_Brief", ID);
                _Brief.Width = Unit.Percentage(100);
                _Brief.Height = 250;
                if (_Unique != -1 && !Page.IsPostBack)
                {
                    _Brief.Value = art.Brief;
                }

                _Content.ID = string.Format("{0}_Content", ID);
                _Content.Width = Unit.Percentage(100);
                _Content.Height = 750;
                if (_Unique != -1 && !Page.IsPostBack)
                {
                    _Content.Value = art.Content;
                }

                _Top.ID = string.Format("{0}_Top", ID);
                if (_Unique != -1 && !Page.IsPostBack)
                {
                    _Top.Checked = art.Top;
                }

                _Status.ID = string.Format("{0}_Status", ID);

                // Only statuses of the article kind are listed; selection follows the same rule as
                // the category list.
                IList statuses = GetStatuses();
                _Status.Items.Clear();
                for (int i = 0; i < statuses.Count; i++)
                {
                    Status status = (Status)statuses[i];

                    ListItem item = new ListItem(status.Name, status.Unique.ToString());
                    _Status.Items.Add(item);

                    if (_Unique != -1 && !Page.IsPostBack)
                    {
                        if (status.Unique == art.Status.Unique)
                        {
                            _Status.SelectedItem.Selected = false;
                            item.Selected = true;
                        }
                    }
                }

                _Code.ID = string.Format("{0}_Code", ID);
                // The verification code box is emptied whenever the form is built, so it starts
                // blank after each rebuild.
                _Code.Text = string.Empty;
                _Code.MaxLength = 5;

                _Write.ID = string.Format("{0}_Write", ID);
                _Write.Src = "/Images/Write.gif";
                // Client-side validation: onclick returns CheckNull's result, and a false result
                // cancels the post. Each argument joins this control's ClientID, ClientIDSeparator
                // and the child's ClientID.
                _Write.Attributes.Add("onclick", string.Format("return CheckNull('{0}', '{1}', '{2}');", ClientID + ClientIDSeparator + _Title.ClientID, ClientID + ClientIDSeparator + _Content.ClientID, ClientID + ClientIDSeparator + _Code.ClientID));

                // Two-column layout with a 13% label cell and an 87% field cell. The brief and
                // content editors each span both columns on their own rows under their labels.
                _Td.Controls.Add(new LiteralControl("<table width=\"100%\" cellpadding=\"2\" cellspacing=\"2\">\n"));

                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td class=\"Content\" width=\"13%\">分类：</td>\n"));
                _Td.AddControls(new LiteralControl("    <td width=\"87%\">"), _Category, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));

                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td class=\"Content\">标题：</td>\n"));
                _Td.AddControls(new LiteralControl("    <td>"), _Title, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));

                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td colspan=\"2\" class=\"Content\">摘要：</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.AddControls(new LiteralControl("    <td colspan=\"2\">"), _Brief, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));

                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td colspan=\"2\" class=\"Content\">正文：</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.AddControls(new LiteralControl("    <td colspan=\"2\">"), _Content, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));

                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td class=\"Content\">置顶：</td>\n"));
                _Td.AddControls(new LiteralControl("    <td>"), _Top, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));

                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td class=\"Content\">状态：</td>\n"));
                _Td.AddControls(new LiteralControl("    <td>"), _Status, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));

                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td class=\"Content\">验证码：</td>\n"));
                _Td.Controls.Add(new LiteralControl("    <td>\n"));

                _Td.Controls.Add(new LiteralControl("      <table cellpadding=\"0\" cellspacing=\"0\">\n"));

                _Td.Controls.Add(new LiteralControl("        <tr>\n"));
                _Td.AddControls(new LiteralControl("          <td width=\"58\">"), _Code, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("          <td width=\"6\"></td>\n"));
                // The verification image is loaded from /Users/Code.aspx; the typed value is later
                // compared with Session["Code"] in Insert and Update.
                _Td.Controls.Add(new LiteralControl("          <td width=\"58\"><img src=\"/Users/Code.aspx\"></td>\n"));
                _Td.Controls.Add(new LiteralControl("        </tr>\n"));

                _Td.Controls.Add(new LiteralControl("      </table>\n"));

                _Td.Controls.Add(new LiteralControl("    </td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));

                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.AddControls(new LiteralControl("    <td colspan=\"2\" align=\"right\">"), _Write, new LiteralControl("</td>\n"));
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
                // CheckNull stops submission when the title is blank, the content editor is empty
                // or holds only an empty paragraph, or the code is blank. It alerts for the first
                // failing field in that order. It relies on document.all, a string trim and
                // FCKeditorAPI being available in the browser.
                string script = @"
                    function CheckNull(title, content, code)
                    {
                        if (document.all(title).value.trim() == '')
                        {
                            alert('标题不能为空，请重新输入！');
                            return false;
                        }
                        
                        var editor = FCKeditorAPI.GetInstance(content);
                        if (editor.EditorDocument.body.innerHTML.trim() == '' || editor.EditorDocument.body.innerHTML.trim() == '<P>&nbsp;</P>')
                        {
                            alert('内容不能为空，请重新输入！');
                            return false;
                        }
                        
                        if (document.all(code).value.trim() == '')
                        {
                            alert('验证码不能为空，请重新输入！');
                            return false;
                        }
                        
                        return true;
                    }";

                Javascript.Register(Page, "Script", script);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Called only when _Unique is not -1 and the request is not a postback.
        /// </summary>
        private Article GetArticle()
        {
            try
            {
                BLL.Blogs.Article logic = new BLL.Blogs.Article();
                return logic.GetArticle(_Unique);
            }
            catch
            {
                throw;
            }
        }

        private IList GetCategories()
        {
            try
            {
                BLL.Blogs.Category logic = new BLL.Blogs.Category();
                return logic.GetCategories();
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
                BLL.Status logic = new BLL.Status();
                return logic.GetStatuses(Info.Type.Status.Article);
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
                // The code check ignores case: a typed "ab12c" matches a session value of "AB12C".
                // A missing session code always fails, and the method returns after the alert
                // without saving anything.
                if (Page.Session["Code"] == null || _Code.Text.ToUpper() != Page.Session["Code"].ToString().ToUpper())
                {
                    Javascript.Alert(Page, "验证码不正确，请重新输入！");
                    return;
                }

                Category category = new Category();
                // Only Unique is set, so the business layer receives stub category and status
                // objects carrying just the chosen ids.
                category.Unique = long.Parse(_Category.SelectedValue);

                Status status = new Status();
                status.Unique = long.Parse(_Status.SelectedValue);

                Article article = new Article();
                article.Category = category;
                // Title is trimmed at both ends, but brief and content only at the end, which
                // keeps their leading markup intact.
                article.Title = _Title.Text.Trim();
                article.Brief = _Brief.Value.TrimEnd();
                article.Content = _Content.Value.TrimEnd();
                // Author is the session user, and Ip comes from the REMOTE_ADDR server variable.
                article.Author = (Info.Users.User)Page.Session["User"];
                article.Ip = Page.Request.ServerVariables["REMOTE_ADDR"];
                // A new article starts with zero reads and zero comments; Create and Modify each
                // take DateTime.Now.
                article.Reads = 0;
                article.Comments = 0;
                article.Top = _Top.Checked;
                article.Status = status;
                article.Create = DateTime.Now;
                article.Modify = DateTime.Now;

                BLL.Blogs.Article logic = new BLL.Blogs.Article();
                logic.Insert(article);

                Javascript.Alert(Page, "发表文章成功！");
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
                if (Page.Session["Code"] == null || _Code.Text.ToUpper() != Page.Session["Code"].ToString().ToUpper())
                {
                    Javascript.Alert(Page, "验证码不正确，请重新输入！");
                    return;
                }

                Category category = new Category();
                category.Unique = long.Parse(_Category.SelectedValue);

                Status status = new Status();
                status.Unique = long.Parse(_Status.SelectedValue);

                Article article = new Article();
                // Only the editable fields, Ip and Modify are set; Author, Reads, Comments and
                // Create keep their defaults on the object passed to logic.Update.
                article.Unique = _Unique;
                article.Category = category;
                article.Title = _Title.Text.Trim();
                article.Brief = _Brief.Value.TrimEnd();
                article.Content = _Content.Value.TrimEnd();
                article.Ip = Page.Request.ServerVariables["REMOTE_ADDR"];
                article.Top = _Top.Checked;
                article.Status = status;
                article.Modify = DateTime.Now;

                BLL.Blogs.Article logic = new BLL.Blogs.Article();
                logic.Update(article);

                Javascript.Alert(Page, "修改文章成功！");
            }
            catch
            {
                throw;
            }
        }
    }
}
