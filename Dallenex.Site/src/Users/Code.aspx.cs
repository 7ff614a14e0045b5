/*
 * Serves a verification-code image. It makes a random five-character code through
 * Function.GetRandomCode and stores it in the session under Code. It then draws the code as a GIF
 * over noise lines and random dots and writes only the image bytes to the response. The code is
 * saved in the session before the image is drawn, so the server keeps the text that the picture
 * shows.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

using Dallenex.Site.Common;

namespace Dallenex.Site.Users
{
    /// <summary>
    /// The code validation in the Users scope.
    /// </summary>
    public class Code : System.Web.UI.Page
    {
        /// <summary>
        /// Load the controls of the page and draw with data.
        /// </summary>
        /// <param name="sender">A parameter is contained to indicate the class.</param>
        /// <param name="e">A parameter is contained to indicate the events.</param>
        private void Page_Load(object sender, EventArgs e)
        {
            // The code is created and stored first, and then the same string is drawn.
            string strCode = GetCode();
            CreateImage(strCode);
        }

        /// <summary>
        /// Get the code.
        /// </summary>
        /// <returns>Return the code.</returns>
        private string GetCode()
        {
            string strCode = Function.GetRandomCode(5);

            // Each request for this page replaces any earlier code in the session.
            Session["Code"] = strCode;

            return strCode;
        }

        /// <summary>
        /// Create the picture.
        /// </summary>
        /// <param name="code">An value indicates the code.</param>
        private void CreateImage(string code)
        {
            // The width grows with the code length. Five characters give Ceiling(57.5) = 58
            // pixels, and the height is fixed at 20.
            Bitmap b = new Bitmap((int) Math.Ceiling(code.Length*11.5), 20);
            Graphics g = Graphics.FromImage(b);

            try
            {
                Random random = new Random();

                //Fill the background
                g.Clear(Color.White);

                //To draw some disturbing lines
                for ( int i = 0; i < 25; i++ )
                {
                    // Random line ends fall anywhere inside the bitmap, because Next(n) returns 0
                    // to n-1.
                    int x1 = random.Next(b.Width);
                    int x2 = random.Next(b.Width);
                    int y1 = random.Next(b.Height);
                    int y2 = random.Next(b.Height);

                    // Each pen is disposed right after its line is drawn.
                    using (Pen pen = new Pen(Color.Silver)) g.DrawLine(pen, x1, y1, x2, y2);
                }

                //To output the character string
                Font font = new Font("Arial", 11, (FontStyle.Bold | FontStyle.Italic));
                // The gradient runs from blue to dark red across the whole bitmap at an angle of
                // 1.2 degrees.
                LinearGradientBrush brush = 
                    new LinearGradientBrush(
                    new Rectangle(0, 0, b.Width, b.Height), 
                    Color.Blue, 
                    Color.DarkRed, 
                    1.2F, 
                    false);

                // The text starts 2 pixels in from the top-left corner.
                g.DrawString(code, font, brush, 2, 2);
                font.Dispose();
                brush.Dispose();

                //To draw some dithers
                for ( int i = 0; i < 25; i ++ ) 
                {
                    int x = random.Next(b.Width);
                    int y = random.Next(b.Height);

                    // Next() without an argument is never negative, so the alpha byte stays at or
                    // below 127 and these dots are at most about half opaque.
                    b.SetPixel(x, y, Color.FromArgb(random.Next()));
                }

                //To draw the border
                using (Pen border = new Pen(Color.FromArgb(127, 157, 185))) g.DrawRectangle(border, 0, 0, 
                    b.Width - 1, b.Height - 1);
                // A width and height reduced by 1 keep the border's right and bottom edges inside
                // the bitmap.
                MemoryStream ms = new MemoryStream();

                b.Save(ms, System.Drawing.Imaging.ImageFormat.Gif);
                // ClearContent removes any buffered page output, so the response body holds only
                // the GIF bytes.
                Response.ClearContent();
                Response.ContentType = "image/Gif";
                Response.BinaryWrite(ms.ToArray());
            }
            finally
            {
                // The finally block disposes the graphics and the bitmap even if drawing or saving
                // throws.
                g.Dispose();
                b.Dispose();
            }
        }
	}
}
