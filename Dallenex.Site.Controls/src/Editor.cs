/*
 * Configures the FCKeditor control in its constructor: script and skin paths under
 * /Supports/FCKeditor/, a fixed zh-cn interface with auto-detection off, a font list and the
 * "Common" toolbar set.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using FredCK.FCKeditorV2;


namespace Dallenex.Site.Controls
{
	/// <summary>
	/// 编辑器控件。
	/// </summary>
	public class Editor : FredCK.FCKeditorV2.FCKeditor
	{
		#region 构造函数

		/// <summary>
		/// 构造函数。
		/// </summary>
		public Editor()
		{
			try
			{
				this.BasePath = "/Supports/FCKeditor/";
				this.SkinPath = "/Supports/FCKeditor/editor/skins/office2003/";
				this.AutoDetectLanguage = false;
				this.DefaultLanguage = "zh-cn";

				this.FontNames = "黑体;宋体;新宋体;Arial;Comic Sans MS;Courier New;Tahoma;Times New Roman;Verdana";
				this.ToolbarSet = "Common";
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
