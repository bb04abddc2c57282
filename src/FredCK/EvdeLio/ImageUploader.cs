/*
 * Handles an image upload from an editor dialog. btnUpPhoto_Click saves the upload under a GUID
 * name with its lowercased extension, in a per-month img folder below setuppath. It then writes a
 * script that inserts an img tag, using the caption as alt. Extensions other than gif, jpg, png
 * and bmp, or any exception, call returnNull instead, which closes the dialog with a null return
 * value.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;


namespace FredCK.EvdeLio {
	public class ImageUploader : Page {
		public System.Web.UI.WebControls.FileUpload filePhoto;
		public TextBox txtCaption;
        public int iMaxWidth = 800;
        public System.String sPhotoPath = "upload/";
		public System.String sHostUrl = ConfigurationManager.AppSettings["setuppath"].ToString();

		protected void Page_Load(object sender, EventArgs e) {
		}
		
		protected void returnNull(){

			string sError = "<script language='javascript'>";
			sError += "window.returnValue = null;window.close();";
			sError += "</"; 
			sError += "script>";

			Response.Write(sError);
		}
		
		public bool ThumbnailCallback() {
			return false;
		}
		
		protected void btnUpPhoto_Click(object sender, EventArgs e) {

			string sScript = "<script language=\"javascript\">";
			string sCaption = txtCaption.Text;
			// Path.GetExtension includes the dot and returns an empty string for names without
			// one, so such names fail the check below.
			string sExt =  Path.GetExtension(filePhoto.FileName).ToLower();

			string saveFileName = Guid.NewGuid().ToString() + sExt;

			try {
				// The caption is cut to 128 characters before encoding, so the encoded alt text
				// can be longer.
				if (sCaption.Length > 128) sCaption = sCaption.Substring(0, 128);
				sCaption = HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlEncode(sCaption));
				saveFileName = HttpUtility.HtmlEncode(saveFileName);
				sPhotoPath = HttpUtility.HtmlEncode(sPhotoPath) + DateTime.Now.ToString("yyyyMM") + "/img/";

				// The folder is created before the extension check, so a rejected file can still
				// leave the month folder behind.
				if (!System.IO.Directory.Exists(MapPath("/" + sHostUrl + sPhotoPath)))
				{
					System.IO.Directory.CreateDirectory(MapPath("/" + sHostUrl + sPhotoPath));
				}

                if (sExt != ".gif" && sExt != ".jpg" && sExt != ".png" && sExt != ".bmp")
                {
                    returnNull();
                    return;
                }
				filePhoto.SaveAs(Server.MapPath("/" + sHostUrl + sPhotoPath + saveFileName));

			} catch {
				returnNull();
				return;
			}

			// This is reached only after the file has been saved.
			sScript += "var oEditor = window.parent.InnerDialogLoaded();";

			sScript += "oEditor.FCK.InsertHtml( '<img alt=\"" + sCaption + "\" src=\"/" + sHostUrl + sPhotoPath + saveFileName + "\">' ) ;";
		
			sScript += "</script>";

			Response.Write(sScript);
			sScript = "";
		}

	}
}
