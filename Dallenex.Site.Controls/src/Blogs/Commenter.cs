/*
 * Renders a blog comment form inside a one-cell table and handles its submit. The form has a
 * title, a name, a verification code, a rich-text body and an image button. Refresh reloads the
 * signed-in user, guest name and article number, rebuilds the form inside _Td and registers the
 * client script. On click, an empty hidden field means a new comment (Insert); otherwise the field
 * holds the number of a comment being edited (Update). Afterwards this form and any linked
 * Comments list are refreshed. The registered script lets the list load an existing comment into
 * the form, so the next submit edits it.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dallenex.Site.Common;
using Dallenex.Site.BLL.Blogs;
using Dallenex.Site.BLL.Users;
using Dallenex.Site.Info;
using Dallenex.Site.Info.Blogs;
using Dallenex.Site.Info.Users;

namespace Dallenex.Site.Controls.Blogs
{
    public class Commenter : WebControl, INamingContainer
    {
        /// <summary>
        /// Linked list control; it names the client function built in AddScripts and is refreshed
        /// after each submit.
        /// </summary>
        private Comments _Comments = null;
        /// <summary>
        /// Cell that holds the whole visible form; Refresh empties it and AddControls fills it
        /// again.
        /// </summary>
        private Td _Td = new Td();
        /// <summary>
        /// Empty for a new comment; otherwise holds the number of the comment being edited, written
        /// by the client script and cleared after a successful Update.
        /// </summary>
        private HiddenField _Hidden = new HiddenField();
        private Textbox _Title = new Textbox();
        private Textbox _Username = new Textbox();
        private Textbox _Code = new Textbox();
        private Editor _Editor = new Editor();
        private Command _Write = new Command();
        /// <summary>
        /// Signed-in user read in Refresh; null means a guest, which changes name handling, the
        /// registered-name check in Insert and the ownership test in Update.
        /// </summary>
        private Info.Users.User _Author = null;
        /// <summary>
        /// Guest name read in Refresh, used to prefill the name box when nobody is signed in.
        /// </summary>
        private string _Visitor = String.Empty;
        /// <summary>
        /// Article number read in Refresh; stays -1 until Refresh runs.
        /// </summary>
        private long _Article = -1;

        #region 属性
        
        /// <summary>
        /// 获取或设置评论框所属的评论列表控件
        /// </summary>
        public Comments Comments
        {
            get { return _Comments; }
            set { _Comments = value; }
        }
        
        #endregion
        #region 构造函数

        /// <summary>
        /// 初始化 Commenter 类的新实例
        /// </summary>
        public Commenter()
        {
            try
            {
                // Insert never changes _Hidden, so only one of the two branches runs per click;
                // Update clears _Hidden only on success, after which the next click inserts.
                _Write.ServerClick += delegate(object sender, ImageClickEventArgs e)
                {
                    if (_Hidden.Value == String.Empty) Insert();
                    if (_Hidden.Value != String.Empty) Update();
                    
                    // Rebuilds the form, resetting the title, name and code boxes, then lets the
                    // list show the change.
                    Refresh();
                    if(_Comments != null) _Comments.Refresh();
                };
            }
            catch { throw; }
        }
        
        #endregion
        #region 重写的方法

        /// <summary>
        /// 创建用于表示 Web 服务器控件的表单项
        /// </summary>
        protected override void CreateChildControls()
        {
            try
            {
                // Fixed outer frame; everything visible lives in _Td, so Refresh can replace the
                // form without touching this markup.
                this.Controls.Add(new LiteralControl("<table width=\"100%\" cellpadding=\"0\" cellspacing=\"0\">\n"));
                this.Controls.Add(new LiteralControl("\t<tr>\n"));
                this.Controls.Add(_Td);
                this.Controls.Add(new LiteralControl("\t</tr>\n"));
                this.Controls.Add(new LiteralControl("</table>\n"));
            }
            catch { throw; }
        }

        /// <summary>
        /// 初始化 OnLoad 控件
        /// </summary>
        /// <param name="e">事件</param>
        protected override void OnLoad(EventArgs e)
        {
            try
            {
                base.OnLoad(e);
                
                // Stores the FCKeditor upload path in session as /Uploads/<folder>/, with the
                // folder taken from the page.
                string folder = Function.GetFolder(this.Page);
                this.Page.Session["FCKeditor:UserFilesPath"] = String.Format("/Uploads/{0}/", folder);
            }
            catch { throw; }
        }
        #endregion
        #region 方法

        /// <summary>
        /// 刷新评论框界面
        /// </summary>
        public void Refresh()
        {
            try
            {
                // Read again on every refresh so the form follows the current sign-in state, guest
                // name and article.
                _Author = Function.GetUser(this.Page);
                _Visitor = Function.GetVisitor(this.Page);
                _Article = Function.GetNumber(this.Page, "Unique", true);
                
                // Drops the previous form, including its literal markup pieces, before AddControls
                // rebuilds it from scratch.
                _Td.Controls.Clear();
                AddControls();

                AddScripts();
            }
            catch { throw; }
        }

        /// <summary>
        /// 显示控件内容
        /// </summary>
        private void AddControls()
        {
            try
            {
                BLL.Blogs.Article article = new BLL.Blogs.Article();
                // Loaded only to prefill the title; an article titled Spring gives "Re: Spring".
                Info.Blogs.Article model = article.GetArticle(_Article);

                // Child IDs are built from this control's ID, so two commenters on one page get
                // distinct names.
                _Hidden.ID = String.Format("{0}_Hidden", ID);

                _Title.ID = String.Format("{0}_Title", ID);
                _Title.Text = String.Format("Re: {0}", model.Title);
                _Title.MaxLength = 100;

                _Username.ID = String.Format("{0}_Username", ID);
                // Signed-in users get their own name in a locked box; guests get the remembered
                // visitor name or an empty box.
                if (_Author == null)
                {
                    if (_Visitor == String.Empty) _Username.Text = String.Empty;
                    if (_Visitor != String.Empty) _Username.Text = _Visitor;
                }
                else
                {
                    _Username.Text = _Author.Username;
                    _Username.Enabled = false;
                }
                _Username.MaxLength = 16;

                _Code.ID = String.Format("{0}_Validation", ID);
                _Code.Text = String.Empty;
                _Code.MaxLength = 5;

                _Editor.ID = String.Format("{0}_Editor", ID);
                _Editor.Width = Unit.Percentage(100);
                _Editor.Height = Unit.Pixel(250);

                _Write.ID = String.Format("{0}_Write", ID);
                _Write.Src = "/Images/Write.gif";
                // CheckNull gets each field's client ID, formed as this control's ClientID, the
                // separator and the child's ClientID; a false return cancels the postback.
                _Write.Attributes.Add("onclick", String.Format(@"return CheckNull('{0}', '{1}', '{2}', '{3}');",
                    ClientID + ClientIDSeparator + _Title.ClientID,
                    ClientID + ClientIDSeparator + _Username.ClientID,
                    ClientID + ClientIDSeparator + _Editor.ClientID,
                    ClientID + ClientIDSeparator + _Code.ClientID));

                // Added ahead of the table so the edit number posts back with the rest of the
                // form.
                _Td.Controls.Add(_Hidden);

                _Td.Controls.Add(new LiteralControl("<table width=\"100%\" cellpadding=\"2\" cellspacing=\"2\">\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td class=\"Content\" width=\"13%\">标题：</td>\n"));
                _Td.AddControls(
                    new LiteralControl("    <td colspan=\"4\" width=\"87%\">"), _Title, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td class=\"Content\">用户名：</td>\n"));
                _Td.AddControls(
                    new LiteralControl("    <td width=\"26%\">"), _Username, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("    <td width=\"108\">&nbsp;</td>\n"));
                _Td.Controls.Add(new LiteralControl("    <td class=\"Content\" width=\"13%\">验证码：</td>\n"));
                _Td.Controls.Add(new LiteralControl("    <td width=\"122\">\n"));
                _Td.Controls.Add(new LiteralControl("      <table width=\"100%\" cellpadding=\"0\" cellspacing=\"0\">\n"));
                _Td.Controls.Add(new LiteralControl("        <tr>\n"));
                _Td.AddControls(
                    new LiteralControl("          <td width=\"58\">"), _Code, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("          <td width=\"6\"></td>\n"));
                // The verification image from /Users/Code.aspx sits beside the code box.
                _Td.Controls.Add(new LiteralControl("          <td width=\"58\"><img src=\"/Users/Code.aspx\"></td>\n"));
                _Td.Controls.Add(new LiteralControl("        </tr>\n"));
                _Td.Controls.Add(new LiteralControl("      </table>\n"));
                _Td.Controls.Add(new LiteralControl("    </td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.Controls.Add(new LiteralControl("    <td colspan=\"5\" class=\"Content\">正文：</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.AddControls(
                    new LiteralControl("    <td colspan=\"5\">"), _Editor, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("  <tr>\n"));
                _Td.AddControls(
                    new LiteralControl("    <td colspan=\"5\" align=\"right\">"), _Write, new LiteralControl("</td>\n"));
                _Td.Controls.Add(new LiteralControl("  </tr>\n"));
                _Td.Controls.Add(new LiteralControl("</table>\n"));
            }
            catch { throw; }
        }

        /// <summary>
        /// 显示控件脚本
        /// </summary>
        private void AddScripts()
        {
            try
            {
                // This is a format string: the doubled braces become literal braces in the
                // JavaScript. {0} is the list's function name and {1} to {3} are the client IDs of
                // the hidden field, title box and editor. CheckNull rejects a blank title, name,
                // body or code, in that order, and treats the editor's "<P>&nbsp;</P>" as a blank
                // body. The second function puts a comment number into the hidden field and copies
                // a title element and a content element into the form.
                string script = @"
                    function CheckNull(title, username, content, code)
                    {{
                        if (document.all(title).value.trim() == '')
                        {{
                            alert('标题不能为空，请重新输入！');
                            return false;
                        }}
                        
                        if (document.all(username).value.trim() == '')
                        {{
                            alert('用户名不能为空，请重新输入！');
                            return false;
                        }}
                        
                        var editor = FCKeditorAPI.GetInstance(content);
                        if (editor.EditorDocument.body.innerHTML.trim() == '' || editor.EditorDocument.body.innerHTML.trim() == '<P>&nbsp;</P>')
                        {{
                            alert('正文不能为空，请重新输入！');
                            return false;
                        }}
                        
                        if (document.all(code).value.trim() == '')
                        {{
                            alert('验证码不能为空，请重新输入！');
                            return false;
                        }}
                        
                        return true;
                    }}
                    
                    function {0}(unique, title, content)
                    {{
                        document.all('{1}').value = unique;
                        
                        document.all('{2}').value = document.all(title).innerHTML;
                        
                        var editor = FCKeditorAPI.GetInstance('{3}');
                        editor.SetHTML(document.all(content).innerHTML);
                    }}";
                string hidden = _Hidden.ClientID;
                string title = _Title.ClientID;
                string editor = _Editor.ClientID;
                // When the hidden field's ClientID lacks this control's ClientID as a prefix, all
                // three IDs get that prefix and the separator, matching how the IDs are built for
                // CheckNull.
                if (!_Hidden.ClientID.StartsWith(this.ClientID)) hidden = this.ClientID + this.ClientIDSeparator + _Hidden.ClientID;
                if (!_Hidden.ClientID.StartsWith(this.ClientID)) title = this.ClientID + this.ClientIDSeparator + _Title.ClientID;
                if (!_Hidden.ClientID.StartsWith(this.ClientID)) editor = this.ClientID + this.ClientIDSeparator + _Editor.ClientID;
                script = String.Format(script, _Comments.Function, hidden, title, editor);

                // Registered on the page under the key "Script".
                Javascript.Register(this.Page, "Script", script);
            }
            catch { throw; }
        }
        
        /// <summary>
        /// 判断用户名是否已被注册
        /// </summary>
        /// <param name="username">用户名</param>
        private bool IsExisted(string username)
        {
            try
            {
                // Insert calls this to stop a guest from posting under a registered user's name.
                BLL.Users.User user = new BLL.Users.User();
                return user.IsUserExisted(username);
            }
            catch { throw; }
        }

        /// <summary>
        /// 增加评论信息
        /// </summary>
        /// <param name="unique">编号</param>
        private void AddComments(long unique)
        {
            try
            {
                BLL.Blogs.Article article = new BLL.Blogs.Article();
                
                // Called after each successful insert with the article number.
                article.AddComments(unique);
            }
            catch { throw; }
        }

        /// <summary>
        /// 插入评论信息
        /// </summary>
        private void Insert()
        {
            try
            {
                // A guest whose name matches a registered account gets an alert and nothing is
                // saved.
                if (_Author == null)
                {
                    if (IsExisted(_Username.Text.Trim()))
                    {
                        Javascript.Alert(this.Page, "该用户名已被注册，不能使用！");
                        return;
                    }
                }
                // The code check ignores case, so "ab3xz" matches "AB3XZ"; a missing session Code
                // also fails.
                if (this.Page.Session["Code"] == null || _Code.Text.ToUpper() != this.Page.Session["Code"].ToString().ToUpper())
                {
                    Javascript.Alert(this.Page, "验证码不正确，请重新输入！");
                    return;
                }
                
                Info.Blogs.Article article = new Info.Blogs.Article();
                article.Unique = _Article;

                Info.Users.User user = new Info.Users.User();
                // Guests are stored with author number -1 and their typed name in Visitor;
                // signed-in users are stored with their own number and an empty Visitor.
                user.Unique = -1;
                if (_Author != null) user.Unique = _Author.Unique;
                
                string visitor = String.Empty;
                if (_Author == null) visitor = _Username.Text.Trim();
                
                Status status = new Status();
                status.Unique = (int)Status.Comment.Normal;

                Info.Blogs.Comment model = new Info.Blogs.Comment();
                model.Article = article;
                model.Title = _Title.Text.Trim();
                // Only trailing whitespace is removed from the body; leading markup is kept as
                // entered.
                model.Content = _Editor.Value.TrimEnd();
                model.Author = user;
                model.Visitor = visitor;
                model.Ip = this.Page.Request.ServerVariables["REMOTE_ADDR"];
                model.Status = status;
                // A new comment starts with Create and Modify equal.
                model.Create = DateTime.Now;
                model.Modify = DateTime.Now;
                
                BLL.Blogs.Comment comment = new BLL.Blogs.Comment();
                
                comment.Insert(model);
                // Runs only after the comment row is inserted, so a failed insert throws before
                // the article is touched.
                AddComments(_Article);
                if (_Author == null)
                {
                    // Remembers the guest name in a Visitor cookie that expires 100 months from
                    // now.
                    HttpCookie Cookie = new HttpCookie("Visitor");
                    Cookie.Value = _Username.Text.Trim();
                    Cookie.Expires = DateTime.Now.AddMonths(100);
                    HttpContext.Current.Response.Cookies.Add(Cookie);
                }
                
                Javascript.Alert(this.Page, "发表评论成功！");
            }
            catch { throw; }
        }

        /// <summary>
        /// 更新评论信息
        /// </summary>
        private void Update()
        {
            try
            {
                // Same check as Insert, done before the ownership test.
                if (this.Page.Session["Code"] == null || _Code.Text.ToUpper() != this.Page.Session["Code"].ToString().ToUpper())
                {
                    Javascript.Alert(this.Page, "验证码不正确，请重新输入！");
                    return;
                }
                // Only the author of the comment may change it.
                if (_Author == null || new BLL.Blogs.Comment().GetComment(long.Parse(_Hidden.Value)).Author.Unique != _Author.Unique) return;
                
                Status status = new Status();
                status.Unique = (int)Status.Comment.Normal;
                
                Info.Blogs.Comment model = new Info.Blogs.Comment();
                // Only title, content, address, status and modify time are set; article, author,
                // visitor and create time stay unset on this model.
                model.Unique = long.Parse(_Hidden.Value);
                model.Title = _Title.Text.Trim();
                model.Content = _Editor.Value.TrimEnd();
                model.Ip = this.Page.Request.ServerVariables["REMOTE_ADDR"];
                model.Status = status;
                model.Modify = DateTime.Now;
                
                BLL.Blogs.Comment comment = new BLL.Blogs.Comment();
                
                comment.Update(model);
                
                Javascript.Alert(this.Page, "修改评论成功！");

                // Clearing the field puts the form back into insert mode for the next click.
                _Hidden.Value = String.Empty;
            }
            catch { throw; }
        }
        
        #endregion
    }
}
