/*
 * Renders the signed-in user's profile as a read-only HTML table. The user comes from
 * Function.GetUser. Text fields are HTML-encoded, and dates are formatted as yyyy-MM-dd HH:mm:ss.
 * The "from" entry is a link whose onclick calls a page script Read with the homepage address.
 * That address is first escaped by EncodeScriptString so it can sit inside a single-quoted script
 * string within an HTML attribute.
 */
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dallenex.Site.Common;
using Dallenex.Site.Info.Users;

namespace Dallenex.Site.Controls.Users
{
    /// <summary>
    /// 用户信息显示控件。
    /// </summary>
    public class Infoer : WebControl
    {
        #region 虚拟方法

        /// <summary>
        /// 将WebControl控件向指定的输出参数提供的 HtmlTextWriter 对象呈交用户。
        /// </summary>
        /// <param name="writer">要输出到的 HTML 编写器。</param>
        protected override void Render(HtmlTextWriter writer)
        {
            // The markup is written directly during Render, so the control adds no child controls
            // or view state.
            var content = GetContent();
            writer.Write(content);
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 获取用户信息字符串。
        /// </summary>
        private string GetContent()
        {
            var user = Function.GetUser(Page);

            var content = string.Empty;
            content += "<table width=\"100%\" cellpadding=\"2\" cellspacing=\"2\">\n";
            content += "  <tr>\n";
            content += "    <td class=\"Content\">用 户 名：" + HttpUtility.HtmlEncode(user.Username) + "</td>\n";
            content += "  </tr>\n";
            content += "  <tr>\n";
            content += "    <td class=\"Content\">昵　　称：" + HttpUtility.HtmlEncode(user.Nickname) + "</td>\n";
            content += "  </tr>\n";
            content += "  <tr>\n";
            // The homepage goes through EncodeScriptString because it lands inside a JavaScript
            // string literal in an onclick attribute. The display name goes through HtmlEncode
            // because it is element text.
            content += "    <td class=\"Content\">来　　自：<a href=\"#\" onclick=\"Read('" + EncodeScriptString(user.From.Homepage) + "');\" class=\"A-Main\">" + HttpUtility.HtmlEncode(user.From.Name) + "</a></td>\n";
            content += "  </tr>\n";
            content += "  <tr>\n";
            content += "    <td class=\"Content\">电子邮箱：" + HttpUtility.HtmlEncode(user.Email) + "</td>\n";
            content += "  </tr>\n";
            content += "  <tr>\n";
            content += "    <td class=\"Content\">状　　态：" + HttpUtility.HtmlEncode(user.Status.Name) + "</td>\n";
            content += "  </tr>\n";
            content += "  <tr>\n";
            content += "    <td class=\"Content\">注册日期：" + user.Create.ToString("yyyy-MM-dd HH:mm:ss") + "</td>\n";
            content += "  </tr>\n";
            content += "  <tr>\n";
            content += "    <td class=\"Content\">最后修改：" + user.Modify.ToString("yyyy-MM-dd HH:mm:ss") + "</td>\n";
            content += "  </tr>\n";
            content += "  <tr>\n";
            // Times and the three dates are not encoded, because their string forms are digits and
            // separators only.
            content += "    <td class=\"Content\">登录次数：" + user.Times.ToString() + "</td>\n";
            content += "  </tr>\n";
            content += "  <tr>\n";
            content += "    <td class=\"Content\">最后登录：" + user.Last.ToString("yyyy-MM-dd HH:mm:ss") + "</td>\n";
            content += "  </tr>\n";
            content += "</table>\n";

            return content;
        }

        /// <summary>
        /// 将文本编码为可放入HTML属性中单引号脚本字符串的形式。
        /// </summary>
        private static string EncodeScriptString(string value)
        {
            // Null or empty input yields an empty string, so the script receives Read('').
            if (string.IsNullOrEmpty(value)) return string.Empty;

            var builder = new StringBuilder();
            foreach (var c in value)
            {
                if (char.IsLetterOrDigit(c) || "./:-_?=%~#+,".IndexOf(c) >= 0)
                    builder.Append(c);
                else
                    builder.Append("\\u").Append(((int) c).ToString("x4"));
            }

            return builder.ToString();
        }

        #endregion
    }
}
