/*
 * Application-wide event handlers. On every request, the folder above the application root and the
 * database file name from the app settings are stored in static Parameter fields. When each new
 * session starts, one visit is recorded through a BLL Parameter while holding the application
 * lock.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Web;
using System.Web.SessionState;

using Dallenex.Site.Common;
using Dallenex.Site.BLL;

namespace Dallenex.Site
{
    /// <summary>
    /// The global data class.
    /// </summary>
	public class Global : System.Web.HttpApplication
	{
        /// <summary>
        /// This method is being used to begin the request.
        /// </summary>
        /// <param name="sender">The sender parameter contains the information of the object.</param>
        /// <param name="e">The e parameter contains event handler object for events.</param>
        protected void Application_BeginRequest(Object sender, EventArgs e)
        {
            try
            {
                // PhysicalApplicationPath ends with a separator, so GetParent returns the
                // application folder itself. For example, C:\Sites\App\ gives C:\Sites\App, and
                // its Parent is C:\Sites.
                string path = Request.PhysicalApplicationPath;
                DirectoryInfo info = Directory.GetParent(path);
                // If the application folder sits at a drive root, Parent is null and reading
                // FullName throws.
                string parent = info.Parent.FullName;

                // These are static values, so each request overwrites them for every other
                // request.
                Dallenex.Site.Common.Parameter.Parent = parent;

                AppSettingsReader reader = new AppSettingsReader();
                // AppSettingsReader.GetValue throws when the key Database:Filename is absent from
                // the app settings.
                Dallenex.Site.Common.Parameter.Filename = reader.GetValue("Database:Filename", typeof(System.String)).ToString();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// This method is being used to start the session.
        /// </summary>
        /// <param name="sender">The sender parameter contains the information of the object.</param>
        /// <param name="e">The e parameter contains event handler object for events.</param>
        protected void Session_Start(Object sender, EventArgs e)
        {
            try
            {
                // The application lock makes sessions that start at the same time record their
                // visits one after another.
                Application.Lock();
                Dallenex.Site.BLL.Parameter parameter = new Dallenex.Site.BLL.Parameter();

                parameter.Visit();

                Application.UnLock();
            }
            catch
            {
                throw;
            }
        }
	}
}
