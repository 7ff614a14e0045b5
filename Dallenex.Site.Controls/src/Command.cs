/*
 * Image submit button with a preset 50×18 size and a "Button" CSS class that changes to "Over"
 * while the pointer is over it and back on mouse-out.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Dallenex.Site.Controls
{
    public class Command : HtmlInputImage
    {
        public Command()
        {
            try
            {
                Attributes.Add("width", "50px");
                Attributes.Add("height", "18px");

                Attributes.Add("class", "Button");
                Attributes.Add("onmouseover", "this.className='Over';");
                Attributes.Add("onmouseout", "this.className='Button';");
            }
            catch { throw; }
        }
    }
}
