/*
 * Renders the admin list of banner messages, either current or expired depending on Type. Refresh,
 * which the control's user must call, checks the admin login and fetches the matching list from
 * the business Banner component. It then replaces _Td's children with one HTML table of linked
 * titles, or a one-line notice when the list is empty.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dallenex.Site.BLL.General;
using Dallenex.Site.Common;
using Dallenex.Site.Info.General;


namespace Dallenex.Site.Controls.Admin
{
	/// <summary>
	/// 管理横幅消息控件。
	/// </summary>
	public class Banners : WebControl
	{
		#region 内容

		private Td _Td = new Td();
		private Status _Type = Status.Normal;

        /// <summary>
        /// Selects which banner list is shown; Normal is the default held in _Type.
        /// </summary>
        public enum Status
        {
            Normal = 0,
            Expire = 1
        }

		#endregion


		#region 设置状态

		/// <summary>
		/// 设置状态。
		/// </summary>
		public Status Type
		{
			get
			{
				return this._Type;
			}
			set
			{
				this._Type = value;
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

				this.Controls.Add(new LiteralControl("<table width=\"100%\" cellpadding=\"0\" cellspacing=\"0\">\n"));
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


		#region 刷新控件

		/// <summary>
		/// 刷新控件。
		/// </summary>
		public void Refresh()
		{
			try
			{
				// 判断是否有访问权限

				Function.IsLogined(this.Page, Function.Type.Admin);

				// 显示横幅消息

				this._Td.Controls.Clear();
				string content = this.GetContent();
				this._Td.Controls.Add(new LiteralControl(content));
			}
			catch (Exception)
			{
				// 显示异常信息。

				throw;
			}
		}

		#endregion


		#region 获取横幅内容

		/// <summary>
		/// 获取横幅内容。
		/// </summary>
		private string GetContent()
		{
			try
			{
				// 获取横幅列表

				IList banners = this.GetBanners();

				// 生成横幅列表

				string content = "<table width=\"100%\" cellspacing=\"3\" cellpadding=\"0\">\n";
				for (int i = 0; i < banners.Count; i++)
				{
                    // 获取横幅消息实体

					Dallenex.Site.Info.General.Banner banner = (Dallenex.Site.Info.General.Banner)banners[i];

					// 创建标题

					System.TimeSpan ts = System.DateTime.Now - banner.Create;
					// Each title links to /Admin/Banner.aspx with the banner's Unique, and the
					// title text is HTML-encoded.
					string title = string.Format("<a href=\"/Admin/Banner.aspx?Unique={0}\" class='A-Main'>{1}</a>", banner.Unique.ToString(), HttpUtility.HtmlEncode(banner.Title));
					// A banner created less than 48 hours ago gets the New image: one created 47.5
					// hours ago qualifies, one created exactly 48 hours ago does not.
					if (ts.TotalHours < 48) title += "&nbsp;<img src=\"/Images/New.gif\" width=\"21\" height=\"9\" />";

					// 进行内容的显示

					content += "  <tr>\n";
					content += "    <td valign=\"top\" width=\"8\"><img src=\"/Images/Arrow.gif\" width=\"4\" height=\"14\"></td>\n";
					content += "    <td valign=\"bottom\">" + title + "</td>\n";
					content += "  </tr>\n";
				}

				// 查看是否有消息

				if (banners.Count == 0)
				{
					// The empty notice follows Type: it says no banner messages yet for Normal and
					// no expired messages yet for Expire.
					string message = string.Empty;
					if (this._Type == Status.Normal) message = "(尚未有横幅消息。)";
					if (this._Type == Status.Expire) message = "(尚未有过期消息。)";
					content += "  <tr>\n";
					content += "    <td valign=\"bottom\" class=\"Content\">" + message + "</td>\n";
					content += "  </tr>\n";
				}

				content += "</table>\n";

				return content;
			}
			catch (Exception)
			{
				// 显示异常信息。

				throw;
			}
		}

		#endregion


		#region 获取横幅列表

		/// <summary>
		/// 获取横幅列表。
		/// </summary>
		private IList GetBanners()
		{
			try
			{
				// 获取业务组件

				Dallenex.Site.BLL.General.Banner banner = new Dallenex.Site.BLL.General.Banner();

                // 选择状态

                IList banners = null;
                // Normal reads current banners and Expire reads expired ones, each from its own
                // business method.
                if (this._Type == Status.Normal) banners = banner.GetBanners();
                if (this._Type == Status.Expire) banners = banner.GetExpireBanners();
                
                return banners;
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
