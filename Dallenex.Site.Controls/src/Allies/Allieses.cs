/*
 * Empty class whose only member is a parameterless constructor that does nothing.
 */
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace Dallenex.Site.Controls.Allies
{
	public class Allieses
	{
		public Allieses()
		{
		}
	}
}
