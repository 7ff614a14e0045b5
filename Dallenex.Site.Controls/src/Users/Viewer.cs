/*
 * Writes a read-only profile of one user straight to the output in Render, without adding child
 * controls. Render reads the user's key from the request's "Unique" value. GetContent then loads
 * the user through the business layer and builds a table of username, nickname, origin link,
 * email, status, dates and login count. A user record with no Username raises a FormatException,
 * the same kind of error as a key that cannot be parsed.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Dallenex.Site.Common;
using Dallenex.Site.Info;

namespace Dallenex.Site.Controls.Users
{
    public class Viewer : WebControl
    {
        private long _Unique = -1;

        protected override void Render(HtmlTextWriter writer)
        {
            try
            {
                _Unique = Function.GetNumber(Page, "Unique", true);

                String Content = GetContent();

                writer.Write(Content);
            }
            catch { throw; }
        }

        private String GetContent()
        {
            try
            {
                Info.Users.User _Info_User = GetUser();
                // A record with no Username is treated as an unrecognized key and raised as a
                // format error on Unique.
                if (_Info_User.Username == null) throw new FormatException("Unique was not recognized as a valid Number.");

                String Content = string.Empty;

                Content += "<table width=\"100%\" cellpadding=\"2\" cellspacing=\"2\">\n";
                Content += "  <tr>\n";
                Content += "    <td class=\"Content\">用 户 名：" + HttpUtility.HtmlEncode(_Info_User.Username) + "</td>\n";
                Content += "  </tr>\n";
                Content += "  <tr>\n";
                Content += "    <td class=\"Content\">昵　　称：" + HttpUtility.HtmlEncode(_Info_User.Nickname) + "</td>\n";
                Content += "  </tr>\n";
                Content += "  <tr>\n";
                // The homepage is placed inside a JavaScript string inside an HTML attribute, so
                // it is escaped with ScriptString rather than HtmlEncode; the origin's display
                // name is HTML-encoded.
                Content += "    <td class=\"Content\">来　　自：<a href=\"#\" onclick=\"Read('" + ScriptString(_Info_User.From.Homepage) + "');\" class=\"A-Main\">" + HttpUtility.HtmlEncode(_Info_User.From.Name) + "</a></td>\n";
                Content += "  </tr>\n";
                Content += "  <tr>\n";
                Content += "    <td class=\"Content\">电子邮箱：" + HttpUtility.HtmlEncode(_Info_User.Email) + "</td>\n";
                Content += "  </tr>\n";
                Content += "  <tr>\n";
                Content += "    <td class=\"Content\">状　　态：" + HttpUtility.HtmlEncode(_Info_User.Status.Name) + "</td>\n";
                Content += "  </tr>\n";
                Content += "  <tr>\n";
                Content += "    <td class=\"Content\">注册日期：" + _Info_User.Create.ToString("yyyy-MM-dd HH:mm:ss") + "</td>\n";
                Content += "  </tr>\n";
                Content += "  <tr>\n";
                Content += "    <td class=\"Content\">最后修改：" + _Info_User.Modify.ToString("yyyy-MM-dd HH:mm:ss") + "</td>\n";
                Content += "  </tr>\n";
                Content += "  <tr>\n";
                Content += "    <td class=\"Content\">登录次数：" + _Info_User.Times.ToString() + "</td>\n";
                Content += "  </tr>\n";
                Content += "  <tr>\n";
                Content += "    <td class=\"Content\">最后登录：" + _Info_User.Last.ToString("yyyy-MM-dd HH:mm:ss") + "</td>\n";
                Content += "  </tr>\n";
                Content += "</table>\n";

                return Content;
            }
            catch { throw; }
        }

        private static String ScriptString(String value)
        {
            if (value == null) return string.Empty;
            System.Text.StringBuilder Builder = new System.Text.StringBuilder();
            foreach (char c in value)
            {
                // char.IsLetterOrDigit alone would also pass non-ASCII letters, so the c < 128
                // test sends those to the escape branch. Characters outside the BMP are escaped as
                // two surrogate units, which JavaScript joins back together.
                if (c < 128 && char.IsLetterOrDigit(c)) Builder.Append(c);
                else Builder.AppendFormat("\\u{0:x4}", (int)c);
            }
            return Builder.ToString();
        }

        private Info.Users.User GetUser()
        {
            try
            {
                BLL.Users.User _BLL_User = new BLL.Users.User();
                return _BLL_User.GetUser(_Unique);
            }
            catch { throw; }
        }
    }
}
