/*
 * Table cell whose AddControls appends any number of controls in argument order, so a caller can
 * add opening markup, a control and closing markup in one call; an empty argument list adds
 * nothing.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Dallenex.Site.Controls
{
    public class Td : HtmlTableCell
    {
        /// <summary>
        /// 添加子控件组
        /// </summary>
        public void AddControls(params Control[] args)
        {
            try
            {
                for (int i = 0; i < args.Length; i++)
                {
                    this.Controls.Add(args[i]);
                }
            }
            catch { throw; }
        }
    }
}
