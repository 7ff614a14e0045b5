/*
 * Extends the standard calendar so that days with blog articles become links to the blog index for
 * that day, while other days show plain numbers. OnDayRender fills the shared _List field through
 * GetDates the first time it renders a day numbered 1, then checks every later cell against that
 * list. OnPreRender sets the page culture and the header font size before rendering.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dallenex.Site.Controls.Blogs
{
    /// <summary>
    /// Kalendar 的摘要说明。
    /// </summary>
    public class Kalendar : System.Web.UI.WebControls.Calendar
    {
        /// <summary>
        /// Article dates for one year and month. It is null until loaded, and once set it is reused
        /// for every later cell of this instance.
        /// </summary>
        private IList _List = null;

        public Kalendar()
        {
            try
            {
                Style.Add("width", "100%");
            }
            catch
            {
                throw;
            }
        }

        protected override void OnDayRender(TableCell cell, CalendarDay day)
        {
            try
            {
                int _Year = day.Date.Year;
                int _Month = day.Date.Month;

                // Leading days of the previous month render before the 1st, so those cells run
                // with _List still null and get no links. The month of the first day-1 cell
                // decides which list is loaded.
                if (day.Date.Day == 1 && _List == null) GetDates(_Year, _Month);

                bool _Have = false;
                if (_List != null)
                {
                    for (int i = 0; i < _List.Count; i++)
                    {
                        // Each item is turned to text and parsed back, so it must parse under the
                        // current culture. Equality compares time as well, so only items at
                        // midnight can match a cell's date.
                        if (DateTime.Parse(_List[i].ToString()) == day.Date) _Have = true;
                    }
                }

                // Clearing the default cell content leaves room for only the link or the plain
                // number built below.
                cell.Controls.Clear();
                if (_Have)
                {
                    cell.Controls.Add(new LiteralControl("<a href=\"/Blogs/Index.aspx?Date=" + day.Date.ToString("yyyy-MM-dd") + "\">" + day.DayNumberText + "</a>"));
                }
                else
                {
                    cell.Attributes.Add("class", "Navigation");
                    cell.Controls.Add(new LiteralControl(day.DayNumberText));
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 设置给定年月的所有博客之日期列表。
        /// </summary>
        /// <param name="year">给定的年份</param>
        /// <param name="month">给定的月份</param>
        public void GetDates(int year, int month)
        {
            try
            {
                Dallenex.Site.BLL.Blogs.Article bll = new Dallenex.Site.BLL.Blogs.Article();
                _List = bll.GetDates(year, month);
            }
            catch
            {
                throw;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            try
            {
                base.OnPreRender(e);
                // This is set after the base pre-render but before rendering, so day and header
                // names written during render use this culture.
                Page.Culture = "zh-CN";
                this.DayHeaderStyle.Font.Size = 9;
            }
            catch
            {
                throw;
            }
        }
    }
}
