/*
 * Shows one banner or news item chosen by the request: its title, a line with the author and
 * times, and its body. Render first reads Type and Unique through Dallenex.Site.Common.Function
 * into _Type and _Unique. GetContent then builds the markup from the item that GetGeneral loads
 * from the matching business class. Both kinds are handled through the shared IGeneral interface,
 * so one layout serves either.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dallenex.Site.Controls.General
{
    /// <summary>
    /// Reader 的摘要说明。
    /// </summary>
    public class Reader : WebControl
    {
        public enum Type { Banner, News };

        /// <summary>
        /// Banner is the default and stays in place when the Type value matches neither name.
        /// </summary>
        private Type _Type = Type.Banner;
        private long _Unique = -1;

        protected override void Render(HtmlTextWriter writer)
        {
            try
            {
                string type = Dallenex.Site.Common.Function.GetString(this.Page, "Type", true);
                // Both sides are upper-cased, so the match ignores case. For example, news, News
                // and NEWS all select News.
                if (type.ToUpper() == "Banner".ToUpper()) this._Type = Type.Banner;
                if (type.ToUpper() == "News".ToUpper()) this._Type = Type.News;
                // Both fields are set before GetContent runs, because GetGeneral reads them to
                // choose and load the item.
                _Unique = Dallenex.Site.Common.Function.GetNumber(this.Page, "Unique", true);

                string _Content = GetContent();

                writer.Write(_Content);
            }
            catch
            {
                throw;
            }
        }

        private string GetContent()
        {
            try
            {
                Dallenex.Site.Info.General.IGeneral _IGeneral = GetGeneral();

                // The author's name is HTML-encoded. The link calls a Read script function with
                // the user view path and the author's Unique.
                string _Author = string.Format(
                    "作者：<a href=\"#\" onclick=\"Read('/Users/View.aspx?Unique={0}');\" class=\"A-Main\">{1}</a>",
                    _IGeneral.Author.Unique.ToString(),
                    HttpUtility.HtmlEncode(_IGeneral.Author.Username)
                    );
                _Author += "&nbsp;&nbsp;" + string.Format("发表：{0}", _IGeneral.Create.ToString("yyyy-MM-dd HH:mm:ss"));
                // The modified time is shown only when it differs from the creation time, so an
                // item that was never edited has only the posted line.
                if (_IGeneral.Create != _IGeneral.Modify) _Author += "&nbsp;&nbsp;" + string.Format("修改：{0}", _IGeneral.Modify.ToString("yyyy-MM-dd HH:mm:ss"));

                string _Content = "<table width=\"100%\" cellspacing=\"3\" cellpadding=\"0\">\n";
                _Content += "  <tr>\n";
                _Content += "    <td class=\"Title\" height=\"36px\" style=\"text-align: center; font-size: 18px\"><b>" + HttpUtility.HtmlEncode(_IGeneral.Title) + "</b></td>\n";
                _Content += "  </tr>\n";
                _Content += "  <tr>\n";
                _Content += "    <td class=\"Content\" height=\"28px\" style=\"text-align: center\">" + _Author + "</td>\n";
                _Content += "  </tr>\n";
                _Content += "  <tr>\n";
                // The body is written without encoding, unlike the title, so markup stored in it
                // renders as HTML.
                _Content += "    <td class=\"Content\">" + _IGeneral.Content + "</td>\n";
                _Content += "  </tr>\n";
                _Content += "</table>\n";

                return _Content;
            }
            catch
            {
                throw;
            }
        }

        private Dallenex.Site.Info.General.IGeneral GetGeneral()
        {
            try
            {
                Dallenex.Site.Info.General.IGeneral _IGeneral = null;

                if (_Type == Type.Banner)
                {
                    Dallenex.Site.BLL.General.Banner bll = new Dallenex.Site.BLL.General.Banner();
                    _IGeneral = bll.GetBanner(_Unique);
                    // A null Title is treated as no item for _Unique and is raised as a
                    // FormatException carrying the Unique message. The News branch below does the
                    // same.
                    if (_IGeneral.Title == null) throw new FormatException("Unique was not recognized as a valid Number.");
                }

                if (_Type == Type.News)
                {
                    Dallenex.Site.BLL.General.News bll = new Dallenex.Site.BLL.General.News();
                    _IGeneral = bll.GetNews(_Unique);
                    if (_IGeneral.Title == null) throw new FormatException("Unique was not recognized as a valid Number.");
                }
                
                return _IGeneral;
            }
            catch
            {
                throw;
            }
        }
    }
}
