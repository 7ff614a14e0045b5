/*
 * Master page that, on every load, restores a login from cookies when the session has no user, and
 * then highlights the navigation anchor that matches the current URL. Login reads the Username and
 * Password cookies, looks up the user through the BLL, stores the user in the session and records
 * the login time. SetColor takes the last two URL path segments as a lowercased folder and file
 * name. It then wraps the InnerHtml of the matching anchors in a span with class Mark.
 */
using System;

using Dallenex.Site.BLL.Users;
using Dallenex.Site.BLL;
using Dallenex.Site.Common;
using Dallenex.Site.Info.Users;

using System.Web.UI.HtmlControls;
using System.Web;

namespace Dallenex.Site
{
	/// <summary>
	/// The master page.
	/// </summary>
	public class Main : System.Web.UI.MasterPage
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form;
		/// <summary>
		/// Navigation anchors; SetColor wraps the one or ones that match the current folder and
		/// file in a Mark span.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlAnchor Users;
		protected System.Web.UI.HtmlControls.HtmlAnchor Default;
		protected System.Web.UI.HtmlControls.HtmlAnchor Allies;
		protected System.Web.UI.HtmlControls.HtmlAnchor Blogs;
        protected Dallenex.Site.Controls.General.Banners Banners;
		protected System.Web.UI.WebControls.ContentPlaceHolder ContentPlaceHolder;
		protected System.Web.UI.HtmlControls.HtmlAnchor Map;
		protected System.Web.UI.HtmlControls.HtmlAnchor Service;
		protected System.Web.UI.HtmlControls.HtmlAnchor About;
		protected System.Web.UI.HtmlControls.HtmlAnchor Contact;
        protected System.Web.UI.HtmlControls.HtmlAnchor Ally;
		protected System.Web.UI.HtmlControls.HtmlAnchor Link;

        /// <summary>
        /// Load the controls of the page and draw with data.
        /// </summary>
        /// <param name="sender">A parameter is contained to indicate the class.</param>
        /// <param name="e">A parameter is contained to indicate the events.</param>
		protected void Page_Load(object sender, EventArgs e)
        {
            // The login check runs on every page that uses this master, but it does nothing once
            // the session already holds a user.
            Login();
            SetColor();
        }

        /// <summary>
        /// This method is being used to set color.
        /// </summary>
        private void SetColor()
        {
            try
            {
                // Uri.Segments splits the path and keeps the trailing slash. For
                // /General/About.aspx the segments are "/", "General/", "About.aspx", which gives
                // the controller "general". For /Default.aspx the second-to-last segment is "/",
                // which becomes the empty string.
                string controller = this.Request.Url.Segments[this.Request.Url.Segments.Length - 2].Replace("/", string.Empty).ToLower();
                string action = this.Request.Url.Segments[this.Request.Url.Segments.Length - 1].ToLower();
                
                // Both the admin and users folders mark the same Users anchor.
                bool administrator = false;
                if ( controller == "admin" )  administrator = true;
                if ( controller == "users" )  administrator = true;

                // The five General statement pages all mark the single Service anchor.
                bool service = false;
                if ( controller == "general" && action == "civilized.aspx" ) service = true;
                if ( controller == "general" && action == "agreement.aspx" ) service = true;
                if ( controller == "general" && action == "secrecy.aspx" )   service = true;
                if ( controller == "general" && action == "copyright.aspx" ) service = true;
                if ( controller == "general" && action == "duty.aspx" )      service = true;

                // The mark wraps the anchor's existing inner HTML instead of replacing it.
                if ( administrator ) this.Users.InnerHtml = "<span class=\"Mark\">" + this.Users.InnerHtml + "</span>";

                // The home page matches only at the site root, where the controller comes out
                // empty.
                if ( controller == string.Empty && action == "default.aspx" ) this.Default.InnerHtml = "<span class=\"Mark\">" + this.Default.InnerHtml + "</span>";

                // Every page in the allies folder marks Allies, whatever the file name.
                if ( controller == "allies" ) this.Allies.InnerHtml = "<span class=\"Mark\">" + this.Allies.InnerHtml + "</span>";

                // Every page in the blogs folder marks Blogs.
                if ( controller == "blogs" )  this.Blogs.InnerHtml = "<span class=\"Mark\">" + this.Blogs.InnerHtml + "</span>";

                if ( controller == "general" && action == "map.aspx" )     Map.InnerHtml     = "<span class=\"Mark\">" + Map.InnerHtml     + "</span>";

                if ( service )  Service.InnerHtml = "<span class=\"Mark\">" + Service.InnerHtml + "</span>";

                if ( controller == "general" && action == "about.aspx" )   About.InnerHtml   = "<span class=\"Mark\">" + About.InnerHtml   + "</span>";

                if ( controller == "general" && action == "contact.aspx" ) Contact.InnerHtml = "<span class=\"Mark\">" + Contact.InnerHtml + "</span>";

                if ( controller == "general" && action == "ally.aspx" )    Ally.InnerHtml    = "<span class=\"Mark\">" + Ally.InnerHtml    + "</span>";

                if ( controller == "general" && action == "link.aspx" )    Link.InnerHtml    = "<span class=\"Mark\">" + Link.InnerHtml    + "</span>";
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// This method is being used to login.
        /// </summary>
        private void Login()
        {
            try
            {
                // A login is restored only when the session has no user and both cookies are
                // present; a missing cookie skips the whole block.
                if ( this.Page.Session["User"] == null && HttpContext.Current.Request.Cookies["Username"] != null && HttpContext.Current.Request.Cookies["Password"] != null )
                {
                    HttpCookie cookie = HttpContext.Current.Request.Cookies["Username"];

                    string username = cookie.Value;

                    cookie = HttpContext.Current.Request.Cookies["Password"];

                    string password = cookie.Value;

                    Dallenex.Site.BLL.Users.User manager = new Dallenex.Site.BLL.Users.User();

                    // A returned user with a null Username is treated as no match, and then
                    // nothing is stored.
                    Dallenex.Site.Info.Users.User user = manager.GetUser(username, password);

                    if ( user.Username != null )
                    {
                        // The user goes into the session before Last is set and manager.Login is
                        // called.
                        this.Page.Session["User"] = user;
                        // The login time is set to now just before the user is passed to
                        // manager.Login.
                        user.Last = DateTime.Now;

                        manager.Login(user);
                    }
                }
            }
            catch
            {
                throw;
            }
        }
	}
}
