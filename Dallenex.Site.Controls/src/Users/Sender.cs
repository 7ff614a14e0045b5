/*
 * Shows a signed-in user whether their e-mail address is verified and lets an unverified user
 * request the verification mail again. OnLoad calls Refresh on every request; Refresh clears _Td
 * and fills it with either a verified message or a checkbox, an OK button and the client script
 * that blocks submission until the box is ticked. The button's click handler, wired in the
 * constructor, checks login, sends the mail through Validation and SendMail, and calls Refresh
 * again. Because Refresh runs during Load and the click is raised after Load, the button is back
 * in the tree when its event fires.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dallenex.Site.BLL.Users;
using Dallenex.Site.Common;
using Dallenex.Site.Info.Users;


namespace Dallenex.Site.Controls.Users
{
	/// <summary>
	/// 验证邮箱控件。
	/// </summary>
	public class Sender : WebControl, INamingContainer
	{
		#region 内容

		/// <summary>
		/// Each Refresh fills this anew; CreateChildControls only places it inside a one-row table.
		/// </summary>
		private Td _Td = new Td();

		/// <summary>
		/// These are fields so that the same instances, and the click handler attached to _Ok,
		/// survive each clearing of _Td.
		/// </summary>
		private Checkbox _Checkbox = new Checkbox();
		private Command _Ok = new Command();

		#endregion


		#region 构造函数

		/// <summary>
		/// 构造函数。
		/// </summary>
		public Sender()
		{
			try
			{
				// The handler is attached once here, and AddControls only re-adds _Ok. Every click
				// therefore runs the login check, the mail sending and a refresh, in that order.
				this._Ok.ServerClick += new ImageClickEventHandler(
					delegate(Object sender, ImageClickEventArgs e)
					{
						Function.IsLogined(this.Page, Function.Type.User);
						this.Validation();
						// The second Refresh clears the controls that OnLoad added and rebuilds
						// them, picking up any status change.
						this.Refresh();
					});
			}
			catch (Exception)
			{
				// 显示异常信息。

				throw;
			}
		}

		#endregion


		#region 初始化控件

		/// <summary>
		/// 初始化控件。
		/// </summary>
		protected override void CreateChildControls()
		{
			try
			{
				// 对控件的生成

				this.Controls.Add(new LiteralControl("<table width=\"100%\" cellspacing=\"6\" cellpadding=\"0\" class=\"Info\">\n"));
				this.Controls.Add(new LiteralControl("\t<tr>\n"));
				this.Controls.Add(this._Td);
				this.Controls.Add(new LiteralControl("\t</tr>\n"));
				this.Controls.Add(new LiteralControl("</table>\n"));
			}
			catch (Exception)
			{
				// 显示异常信息。

				throw;
			}
		}

		#endregion


		#region 加载控件

		/// <summary>
		/// 加载控件。
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			try
			{
				base.OnLoad(e);

				// This runs on every request, including postbacks, so the checkbox and button
				// exist before their postback is processed.
				this.Refresh();
			}
			catch (Exception)
			{
				// 显示异常信息。

				throw;
			}
		}

		#endregion


		#region 显示页面

		/// <summary>
		/// 显示页面。
		/// </summary>
		private void Refresh()
		{
			try
			{
				// 判断用户是否登录

				Function.IsLogined(this.Page, Function.Type.User);

				// 显示用户信息

				this._Td.Controls.Clear();
				Dallenex.Site.Info.Users.User user = Function.GetUser(this.Page);
				// Only status Normal counts as verified; every other status shows the resend form.
				if (user.Status.Unique == (int)Dallenex.Site.Info.Status.User.Normal)
				{
					this.AddInfos();
				}
				else
				{
					this.AddControls();
					this.AddScripts();
				}
			}
			catch (Exception)
			{
				// 显示异常信息。

				throw;
			}
		}

		#endregion


		#region 增加控件

		/// <summary>
		/// 增加控件。
		/// </summary>
		private void AddControls()
		{
			try
			{
				// 设置Checkbox

				this._Checkbox.ID = string.Format("{0}_Checkbox", this.ID);
				this._Checkbox.Text = "再次发送验证邮件";

				// 设置Ok

				this._Ok.ID = string.Format("{0}_Ok", this.ID);
				this._Ok.Src = "/Images/Ok.gif";
				// When the client check returns false, the onclick returns false and no postback
				// happens.
				this._Ok.Attributes.Add("onclick", string.Format("return CheckNull('{0}');", this.ClientID + this.ClientIDSeparator + this._Checkbox.ClientID));

				// 控件：用户信息

				this._Td.Controls.Add(new LiteralControl("<table width=\"100%\" cellpadding=\"2\" cellspacing=\"2\">\n"));
				this._Td.Controls.Add(new LiteralControl("  <tr>\n"));
				this._Td.AddControls(new LiteralControl("    <td>"), this._Checkbox, new LiteralControl("</td>\n"));
				this._Td.Controls.Add(new LiteralControl("    <td width=\"2%\">*</td>\n"));
				this._Td.Controls.Add(new LiteralControl("  </tr>\n"));
				this._Td.Controls.Add(new LiteralControl("  <tr>\n"));
				this._Td.AddControls(new LiteralControl("    <td colspan=\"2\" align=\"right\">"), this._Ok, new LiteralControl("</td>\n"));
				this._Td.Controls.Add(new LiteralControl("  </tr>\n"));
				this._Td.Controls.Add(new LiteralControl("  <tr>\n"));
				this._Td.Controls.Add(new LiteralControl("    <td colspan=\"2\" class=\"Content\">温馨提示：<br>\u3000\u3000带*号的项目为必填项。</td>\n"));
				this._Td.Controls.Add(new LiteralControl("  </tr>\n"));
				this._Td.Controls.Add(new LiteralControl("</table>\n"));
			}
			catch (Exception)
			{
				// 显示异常信息。

				throw;
			}
		}

		#endregion


		#region 增加脚本

		/// <summary>
		/// 增加脚本。
		/// </summary>
		private void AddScripts()
		{
			try
			{
				// 复选框检查脚本

				string script = @"
                    function CheckNull(checkbox)
                    {
                        if (document.all(checkbox).checked == false)
                        {
                            alert('必须选中“再次发送验证邮件”复选框，请重新操作！');
                            return false;
                        }
                        
                        return true;
                    }";

				// The script is registered under the key "Script" and only alongside the form,
				// because the verified view has no onclick that needs it.
				Javascript.Register(this.Page, "Script", script);
			}
			catch (Exception)
			{
				// 显示异常信息。

				throw;
			}
		}

		#endregion


		#region 增加资料

		/// <summary>
		/// 增加资料。
		/// </summary>
		private void AddInfos()
		{
			try
			{
				// 控件：用户信息

				this._Td.Controls.Add(new LiteralControl("<table width=\"100%\" cellpadding=\"2\" cellspacing=\"2\">\n"));
				this._Td.Controls.Add(new LiteralControl("  <tr>\n"));
				this._Td.Controls.Add(new LiteralControl("    <td class=\"Content\">(电子邮件已验证成功。)</td>\n"));
				this._Td.Controls.Add(new LiteralControl("  </tr>\n"));
				this._Td.Controls.Add(new LiteralControl("</table>\n"));
			}
			catch (Exception)
			{
				// 显示异常信息。

				throw;
			}
		}

		#endregion


		#region 验证

		/// <summary>
		/// 验证。
		/// </summary>
		private void Validation()
		{
			try
			{
				// 发送邮件

				Dallenex.Site.Info.Users.User user = Function.GetUser(this.Page);
				// A false result from SendMail shows a retry alert and returns before the success
				// message.
				if (!this.SendMail(user.Email, user.Code, user.Username, user.Password))
				{
					Javascript.Alert(this.Page, "验证邮件发送失败，请稍后再次发送！");
					return;
				}

				// 进行提示

				Javascript.Alert(this.Page, "您的已发送到您注册的邮箱了！\\n如果您仍不能收到验证邮件，请尝试再次发送，或者更换邮箱后再次尝试。");
			}
			catch (Exception)
			{
				// 显示异常信息。

				throw;
			}
		}

		#endregion


		#region 发送邮件

		/// <summary>
		/// 发送邮件。
		/// </summary>
		/// <param name="email"></param>
		/// <param name="code"></param>
		/// <param name="username"></param>
		/// <param name="password"></param>
		/// <returns></returns>
		private bool SendMail(string email, string code, string username, string password)
		{
			// Builds an HTML body containing the username, the password and a validation link that
			// carries user.Code, then hands it to Function.SendMail and returns that call's
			// result.
			try
			{
				// 获取验证连接

				string url = "http://www.sample.example/Users/Validation.aspx?Code=" + code;

				// 生成邮件

				string content = "尊敬的用户：<br><br>";
				content += "\u3000\u3000您好！<br><br>";
				content += "\u3000\u3000您在示例网站上注册的用户资料为：<br><br>";
				content += "\u3000\u3000用户名：<font color='red'>" + username + "</font><br>";
				content += "\u3000\u3000密\u3000码：<font color='red'>" + password + "</font><br><br>";
				content += "\u3000\u3000请注意保管好您的密码。<br><br>";
				content += "\u3000\u3000请<a href=\"" + url + "\">单击此处</a>完成注册用户/更改信息的最后一步。<br>";
				content += "\u3000\u3000或复制下面的信息到Microsoft Internet Explorer中的地址栏中，并运行：" + url + "<br><br>";
				content += "\u3000\u3000感谢您注册成为我们的用户！<br><br>";
				content += "示例网站<br>";
				content += "<a href=\"http://www.sample.example\">http://www.sample.example</a>";

				// 发送邮件

				return Function.SendMail(email, "[示例网站]验证邮箱邮件", content);
			}
			catch (Exception)
			{
				// 显示异常信息。

				throw;
			}
		}

		#endregion
	}
}
