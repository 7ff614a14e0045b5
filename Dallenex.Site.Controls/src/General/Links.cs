/*
 * Shows one page of public links for the page number found in the request. The hosting page calls
 * Refresh, which reads the number, clears the cell set up by CreateChildControls and fills it with
 * GetContent's table. GetContent gets the page from GetLinks, which passes Length and the number
 * to the business layer and stores the total in Count. It then writes one row per link whose click
 * calls a client-side Read function with the escaped URL.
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
    /// <summary>
    /// ParseChildren(false) makes markup inside the control's tag be treated as child controls
    /// rather than property values.
    /// </summary>
    [DefaultProperty("Title")]
    [ToolboxData("<{0}:Links runat=server></{0}:Links>"), ParseChildren(false), Themeable(true)]
    public class Links : WebControl
    {
        private Td _Td = new Td();

        private long _Length = 10;
        /// <summary>
        /// Passed unchanged with the page number to GetLinks; it has no range check.
        /// </summary>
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

        /// <summary>
        /// 1-based page number, read from the "Number" request value in Refresh.
        /// </summary>
        private long _Number = 1;

        /// <summary>
        /// Stays -1 until GetLinks runs during Refresh, so a page that reads Count before Refresh
        /// gets -1.
        /// </summary>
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
                // -1 means there is no "Number" value in the request, so page 1 is shown.
                if (_Number == -1) _Number = 1;

                // Clearing first keeps repeated Refresh calls from stacking copies of the list.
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
                IList _Info_Links = GetLinks();

                String Content = "<table width=\"100%\" cellspacing=\"3\" cellpadding=\"0\">\n";

                for (int i = 0; i < _Info_Links.Count; i++)
                {
                    Info.General.Link _Info_Link = (Info.General.Link)_Info_Links[i];

                    TimeSpan Span = DateTime.Now - _Info_Link.Create;

                    // The URL sits in a quoted script string inside an onclick attribute, so it is
                    // escaped with ScriptString. The title is HTML text and uses HtmlEncode.
                    String Pattern = string.Format("<a href=\"#\" onclick=\"Read('{0}');\" class='A-Main'>{1}</a>", ScriptString(_Info_Link.Url), HttpUtility.HtmlEncode(_Info_Link.Title));
                    // Marked new for 48 hours after Create.
                    if (Span.TotalHours < 48) Pattern += "&nbsp;<img src=\"/Images/New.gif\" width=\"21\" height=\"9\" />";

                    Content += "  <tr>\n";
                    Content += "    <td valign=\"top\" width=\"8\"><img src=\"/Images/Item.gif\" width=\"4\" height=\"14\"></td>\n";
                    Content += "    <td>" + Pattern + "</td>\n";
                    Content += "  </tr>\n";
                }

                // An empty page gives a single message row instead of an empty table.
                if (_Info_Links.Count == 0)
                {
                    Content += "  <tr>\n";
                    Content += "    <td class=\"Content\">(尚未有友情链接。)</td>\n";
                    Content += "  </tr>\n";
                }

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
                // The c < 128 test is needed because char.IsLetterOrDigit is also true for
                // non-ASCII letters, so those are escaped as well.
                if (c < 128 && char.IsLetterOrDigit(c)) Builder.Append(c);
                else Builder.AppendFormat("\\u{0:x4}", (int)c);
            }
            return Builder.ToString();
        }

        private IList GetLinks()
        {
            try
            {
                BLL.General.Link _BLL_Link = new BLL.General.Link();
                // _Count receives the total number of links through the out argument.
                return _BLL_Link.GetLinks(_Length, _Number, out _Count);
            }
            catch { throw; }
        }
    }
}
