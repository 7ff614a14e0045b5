/*
 * Renders the banner messages as one line of HTML. Render writes what GetContent builds, and
 * GetContent walks the list that the business-layer Banner returns, turning each entry into an
 * icon and a link that opens it through a client-side Read call. Every catch block rethrows the
 * exception unchanged, so a failure while loading the list reaches the page.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dallenex.Site.BLL.General;
using Dallenex.Site.Info.General;


namespace Dallenex.Site.Controls.General
{
	/// <summary>
	/// 横幅消息控件。
	/// </summary>
	public class Banners : WebControl
	{
		#region 呈现控件

		/// <summary>
		/// 呈现控件。
		/// </summary>
		/// <param name="writer"></param>
		protected override void Render(HtmlTextWriter writer)
		{
			try
			{
				// 获取内容

				string content = this.GetContent();

				// 显示内容

				writer.Write(content);
			}
			catch (Exception)
			{
				// 显示异常信息。

				throw;
			}
		}

		#endregion


		#region 获取内容

		/// <summary>
		/// 获取内容。
		/// </summary>
		private string GetContent()
		{
			try
			{
				// 获取横幅列表

				IList banners = this.GetBanners();

				// 生成横幅列表

				string content = string.Empty;

				for (int i = 0; i < banners.Count; i++)
				{
					// 获取横幅消息实体

					Dallenex.Site.Info.General.Banner banner = (Dallenex.Site.Info.General.Banner)banners[i];

					// 创建标题

					System.TimeSpan ts = System.DateTime.Now - banner.Create;
					// Only the title is HTML-encoded; Unique goes into the script call as its
					// ToString text.
					string title = string.Format("<a href=\"#\" onclick=\"Read('/General/Read.aspx?Type=Banner&Unique={0}');\" class='A-Main'>{1}</a>", banner.Unique.ToString(), HttpUtility.HtmlEncode(banner.Title));
					// An entry created less than 48 hours ago gets the new marker, but one created
					// exactly 48 hours ago does not. A Create later than now gives a negative
					// span, so that entry also gets it.
					if (ts.TotalHours < 48) title += "&nbsp;<img src=\"/Images/New.gif\" width=\"21\" height=\"9\" />";
					if (i != banners.Count - 1) title += "&nbsp;&nbsp;";

					// 进行内容的显示

					content += "<img src=\"/Images/Item.gif\" width=\"4\" height=\"14\" style=\"vertical-align:bottom\">&nbsp;" + title;
				}

				// 查看是否有消息

				if (banners.Count == 0)
				{
					content = "(尚未有横幅消息。)";
				}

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

				// 返回横幅列表

				return banner.GetBanners();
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
