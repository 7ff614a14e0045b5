/*
 * Renders one page of news headlines as an HTML table inside _Td, with each headline linking to a
 * read page through a client-side Read function. The host sets Length (the page size, default 10)
 * and has to call Refresh itself, because nothing in this control calls it. Refresh takes the page
 * number from the request's "Number" value, falling back to 1, builds the markup and stores the
 * total item count that Count exposes. Until Refresh runs, Count stays at -1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.ComponentModel;
using Dallenex.Site.Common;
using Dallenex.Site.Info;

namespace Dallenex.Site.Controls.General
{
    [DefaultProperty("Title")]
    [ToolboxData("<{0}:Newses runat=server></{0}:Newses>"), Themeable(true)]
   public class Newses : WebControl
    {
        private Td _Td = new Td();

        private long _Length = 10;
        public long Length
        {
            get
            {
                return this._Length;
            }

            set
            {
                this._Length = value;
            }
        }

        private long _Number = 1;

        private long _Count = -1;
        public long Count
        {
            get
            {
                return this._Count;
            }
        }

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
            catch { throw; }
        }

        public void Refresh()
        {
            try
            {
                _Number = Function.GetNumber(Page, "Number", false);
                // -1 means the request had no usable page number, so page 1 is shown instead.
                if (_Number == -1) _Number = 1;

                // Clearing first lets Refresh be called again without showing the list twice.
                _Td.Controls.Clear();
                String Content = GetContent();
                _Td.Controls.Add(new LiteralControl(Content));
            }
            catch { throw; }
        }

        private String GetContent()
        {
            try
            {
                IList _Info_Newses = GetNewses();

                String Content = "<table width=\"100%\" cellspacing=\"3\" cellpadding=\"0\">\n";

                for (int i = 0; i < _Info_Newses.Count; i++)
                {
                    Info.General.News _Info_News = ((Info.General.News)_Info_Newses[i]);

                    String Create = _Info_News.Create.ToString("yyyy-MM-dd");
                    // Items from today show only their time: one created today at 09:15 shows
                    // 09:15:00, while one from an earlier day shows its date.
                    if (DateTime.Now.ToString("yyyy-MM-dd") == _Info_News.Create.ToString("yyyy-MM-dd")) Create = _Info_News.Create.ToString("HH:mm:ss");

                    TimeSpan Span = DateTime.Now - _Info_News.Create;

                    // Only the title is HTML-encoded before it goes into the link text.
                    String Pattern = string.Format("<a href=\"#\" onclick=\"Read('/General/Read.aspx?Type=News&Unique={0}');\" class='A-Main'>{1}&nbsp;{2}</a>", _Info_News.Unique.ToString(), HttpUtility.HtmlEncode(_Info_News.Title), Create);
                    // Items less than 48 hours old get the New image even when they are not from
                    // today, so an item created 30 hours ago shows its date plus the image.
                    if(Span.TotalHours < 48) Pattern += "&nbsp;<img src=\"/Images/New.gif\" width=\"21\" height=\"9\" />";

                    Content += "  <tr>\n";
                    Content += "    <td valign=\"top\" width=\"8\"><img src=\"/Images/Item.gif\" width=\"4\" height=\"14\"></td>\n";
                    Content += "    <td>" + Pattern + "</td>\n";
                    Content += "  </tr>\n";
                }

                // An empty page gets one placeholder row saying there is no news yet, so the table
                // is never empty.
                if (_Info_Newses.Count == 0)
                {
                    Content += "  <tr>\n";
                    Content += "    <td class=\"Content\">(尚未有最新新闻。)</td>\n";
                    Content += "  </tr>\n";
                }

                Content += "</table>\n";

                return Content;
            }
            catch { throw; }
        }

        private IList GetNewses()
        {
            try
            {
                BLL.General.News _BLL_News = new BLL.General.News();
                // _Count receives the total number of items through the out argument. Count
                // exposes it.
                return _BLL_News.GetNewses(_Length, _Number, out _Count);
            }
            catch { throw; }
        }
    }
}
