// Stand-in for the FCKeditor ASP.NET control (FredCK.FCKeditorV2.FCKeditor), whose editor files cannot be had.
// It holds only the members the controls set, renders a plain <textarea> whose posted text comes back in
// Value, and answers the client calls the controls' scripts make (FCKeditorAPI.GetInstance(id) with
// EditorDocument.body.innerHTML and SetHTML) from that textarea.
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace FredCK.FCKeditorV2
{
    public class FCKeditor : Control, IPostBackDataHandler
    {
        private const string Script =
            "var FCKeditorAPI = { GetInstance: function (id) { var area = document.getElementById(id); return {" +
            " EditorDocument: { body: { get innerHTML() { return area.value; } } }," +
            " SetHTML: function (html) { area.value = html; } }; } };";

        private string _Value = string.Empty;

        public string BasePath { get; set; }
        public string SkinPath { get; set; }
        public bool AutoDetectLanguage { get; set; }
        public string DefaultLanguage { get; set; }
        public string FontNames { get; set; }
        public string ToolbarSet { get; set; }
        public Unit Width { get; set; }
        public Unit Height { get; set; }

        public string Value
        {
            get { return _Value; }
            set { _Value = value ?? string.Empty; }
        }

        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);
            Page.ClientScript.RegisterClientScriptBlock(typeof(FCKeditor), "FCKeditorAPI", Script, true);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write("<textarea id=\"{0}\" name=\"{1}\" style=\"width:{2};height:{3}\">{4}</textarea>",
                ClientID, UniqueID, Width, Height, HttpUtility.HtmlEncode(_Value));
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            Value = postCollection[postDataKey];
            return false;
        }

        public void RaisePostDataChangedEvent()
        {
        }
    }
}
