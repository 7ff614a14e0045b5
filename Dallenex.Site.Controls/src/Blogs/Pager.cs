/*
 * Blog pager that carries the Category and Date request filters into its page links. Refresh reads
 * both values, turns the ones present into a query-string suffix stored in Extra, then lets the
 * base pager build the links.
 */
using System;
using System.Web.UI.WebControls;

using Dallenex.Site.Common;

namespace Dallenex.Site.Controls.Blogs
{
    /// <summary>
    /// 分页控件
    /// </summary>
    public class Pager : Dallenex.Site.Controls.Pager
    {
        private long _Category = -1;
        private DateTime _Date = DateTime.MinValue;

        /// <summary>
        /// 刷新
        /// </summary>
        new public void Refresh()
        {
            try
            {
                _Category = Function.GetNumber(Page, "Category", false);
                _Date = Function.GetDate(Page, "Date", false);

                // Extra must be set before base.Refresh, which builds the links from it. This
                // method hides rather than overrides the base one, so a call through a base-typed
                // reference skips it.
                SetExtra();
                base.Refresh();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 设置额外参数
        /// </summary>
        private void SetExtra()
        {
            try
            {
                string extra = String.Empty;
                if (_Category != -1) extra += String.Format("&Category={0}", _Category);
                // Each part starts with "&" because the base pager appends Extra right after its
                // own "?Number=" parameter. With only a category of 4, Extra is "&Category=4".
                if (_Date != DateTime.MinValue) extra += String.Format("&Date={0}", _Date.ToString("yyyy-MM-dd"));

                Extra = extra;
            }
            catch
            {
                throw;
            }
        }
    }
}
