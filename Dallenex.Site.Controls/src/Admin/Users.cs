/*
 * Renders an admin-only, paged list of site users as one HTML table inside a single table cell.
 * CreateChildControls puts the persistent _Td cell into the control tree, and Refresh fills it.
 * Refresh first checks the admin login, then reads the page number from the request. It then has
 * GetContent build the markup from the page of users that GetUsers fetches. GetUsers passes the
 * page size (Length) and the page number to the business layer and receives the total row count
 * into _Count, which Count then exposes.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;

using Dallenex.Site.Info.Users;
using Dallenex.Site.BLL.Users;

using Dallenex.Site.Common;

namespace Dallenex.Site.Controls.Admin
{
    public class Users : WebControl
    {
        /// <summary>
        /// Page size, in rows, that GetUsers passes to the business layer; 10 unless a caller sets
        /// it before Refresh.
        /// </summary>
        public long Length
        {
            get { return _Length; }
            set { _Length = value; }
        }
        /// <summary>
        /// Total reported by the most recent GetUsers call; stays -1 until Refresh has run at least
        /// once.
        /// </summary>
        public long Count
        {
            get { return _Count; }
        }

        /// <summary>
        /// Created with the control and reused, so Refresh can fill it whether or not
        /// CreateChildControls has already added it to the tree.
        /// </summary>
        private Td _Td = new Td();
        private long _Length = 10;
        private long _Number = 1;
        private long _Count = -1;

        /// <summary>
        /// Builds only the outer one-cell frame; the rows inside _Td come solely from Refresh.
        /// </summary>
        protected override void CreateChildControls()
        {
            try
            {
                this.Controls.Add(new LiteralControl("<table width=\"100%\" cellpadding=\"0\" cellspacing=\"0\">\n"));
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

        /// <summary>
        /// Must be called by the host page; nothing in this control calls it, so without it the
        /// cell renders empty.
        /// </summary>
        public void Refresh()
        {
            try
            {
                // The login check runs before any user data is read.
                Function.IsLogined(Page, Function.Type.Admin);

                _Number = Function.GetNumber(Page, "Number", false);
                // GetNumber returns -1 when no "Number" value is found, and that is taken as the
                // first page: a request without Number gives -1, which becomes 1.
                if (_Number == -1) _Number = 1;

                // Clearing first means a second Refresh in the same request replaces the table
                // instead of appending another one.
                _Td.Controls.Clear();

                string _Content = GetContent();
                _Td.Controls.Add(new LiteralControl(_Content));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds the whole table as one string: a header row, then one row per user in the order
        /// the list holds them; an empty list yields just the header row.
        /// </summary>
        private string GetContent()
        {
            try
            {
                System.Collections.IList _Users = GetUsers();

                string _Strings = "<table width=\"100%\" cellspacing=\"3\" cellpadding=\"0\">\n";
                _Strings += "  <tr>\n";
                _Strings += "    <td width=\"8\"></td>\n";
                _Strings += "    <td class=\"Title\">用户名</td>\n";
                _Strings += "    <td class=\"Title\">昵称</td>\n";
                _Strings += "    <td class=\"Title\">管理员</td>\n";
                _Strings += "    <td class=\"Title\">来自</td>\n";
                _Strings += "    <td class=\"Title\">电子邮箱</td>\n";
                _Strings += "    <td class=\"Title\">状态</td>\n";
                _Strings += "  </tr>\n";

                for (int i = 0; i < _Users.Count; i++)
                {
                    Dallenex.Site.Info.Users.User _User = (Dallenex.Site.Info.Users.User)_Users[i];

                    // The username links to the admin detail page keyed by the user's Unique
                    // value.
                    string _Username = string.Format("<a href=\"/Admin/Detail.aspx?Unique={0}\" class='A-Main'>{1}</a>", _User.Unique, HttpUtility.HtmlEncode(_User.Username));
                    string _Nickname = HttpUtility.HtmlEncode(_User.Nickname);
                    string _Admin = _User.Admin ? "是" : "否";
                    // The homepage is JavaScript-string-encoded because it becomes a quoted
                    // argument to Read(), then attribute-encoded because that call sits inside the
                    // onclick attribute.
                    string _From = string.Format("<a href=\"#\" onclick=\"Read('{0}');\" class='A-Main'>{1}</a>", HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(_User.From.Homepage)), HttpUtility.HtmlEncode(_User.From.Name));
                    string _Email = HttpUtility.HtmlEncode(_User.Email);
                    string _Status = HttpUtility.HtmlEncode(_User.Status.Name);

                    _Strings += "  <tr>\n";
                    _Strings += "    <td valign=\"top\" width=\"8\"><img src=\"/Images/Item.gif\" width=\"4\" height=\"14\"></td>\n";
                    _Strings += "    <td class=\"Content\">" + _Username + "</td>\n";
                    _Strings += "    <td class=\"Content\">" + _Nickname + "</td>\n";
                    _Strings += "    <td class=\"Content\">" + _Admin + "</td>\n";
                    _Strings += "    <td class=\"Content\">" + _From + "</td>\n";
                    _Strings += "    <td class=\"Content\">" + _Email + "</td>\n";
                    _Strings += "    <td class=\"Content\">" + _Status + "</td>\n";
                    _Strings += "  </tr>\n";
                }

                _Strings += "</table>\n";
                return _Strings;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// The out parameter overwrites _Count on every call, so Count always matches the page last
        /// fetched.
        /// </summary>
        private System.Collections.IList GetUsers()
        {
            try
            {
                Dallenex.Site.BLL.Users.User _User = new Dallenex.Site.BLL.Users.User();
                return _User.GetUsers(_Length, _Number, out _Count);
            }
            catch
            {
                throw;
            }
        }
    }
}
