/*
 * Handles a Flash upload from an editor dialog. btnUpFlash_Click saves a .swf file under a GUID
 * name in a per-month swf folder below the configured setuppath. It then writes a script that
 * inserts an embed tag with the entered width and height into the editor and closes the window. A
 * different extension, or any exception while saving, instead calls returnNull, whose script sets
 * window.returnValue to null and closes the dialog.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;


namespace FredCK.EvdeLio {
	public class FlashUploader : Page {
		public System.Web.UI.WebControls.FileUpload fileFlash;
		public int iMaxWidth = 800;
		public System.String sPhotoPath = "upload/";
		/// <summary>
		/// This is evaluated when the page object is built, so a missing setuppath key throws from
		/// ToString before any handler runs.
		/// </summary>
		public System.String sHostUrl = ConfigurationManager.AppSettings["setuppath"].ToString();
		public TextBox txtWidth;
		public TextBox txtHeight;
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

		protected void btnUpFlash_Click(object sender, EventArgs e) {
			string saveFileName = Guid.NewGuid().ToString() + ".swf";
			string sScript;
			
			try {
				// Only the extension of the client-supplied name is checked, and the check ignores
				// case.
				if (fileFlash.FileName.ToLower().EndsWith(".swf")) {
					saveFileName = HttpUtility.HtmlEncode(saveFileName);
					// Appending the yyyyMM stamp gives one folder per month; the field is changed
					// in place for this request.
					sPhotoPath = HttpUtility.HtmlEncode(sPhotoPath) + DateTime.Now.ToString("yyyyMM") + "/";

					// CreateDirectory also creates any missing parent folders, so the month folder
					// needs no separate step.
					if (!System.IO.Directory.Exists(Server.MapPath("/" + sHostUrl + sPhotoPath + "swf/")))
					{
						System.IO.Directory.CreateDirectory(Server.MapPath("/" + sHostUrl + sPhotoPath + "swf/"));
					}
					fileFlash.SaveAs(Server.MapPath("/" + sHostUrl + sPhotoPath + "swf/" + saveFileName));
				} else {
					returnNull();
					return;
				}
			} catch (Exception) {

				returnNull();
				return;
			}
			fileFlash.Dispose();
			sScript = "<script language=\"javascript\">";
			sScript += "var oEditor = window.parent.InnerDialogLoaded();";
			// A GUID name and the month path hold no HTML-special characters, so encoding them
			// again leaves them unchanged.
			saveFileName = HttpUtility.HtmlEncode(saveFileName);
			sPhotoPath = HttpUtility.HtmlEncode(sPhotoPath);
			// The values are HTML-encoded for the attribute, then JavaScript-escaped, because the
			// markup sits inside a single-quoted script string.
			string sWidth = HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlEncode(txtWidth.Text));
			string sHeight = HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlEncode(txtHeight.Text));

			sScript += "oEditor.FCK.InsertHtml( '<embed src=\"/" + sHostUrl + sPhotoPath + @"swf/" + saveFileName + "\" width=\"" + sWidth + "\" height=\"" + sHeight + "\" scale=\"ShowAll\" play=\"true\" loop=\"true\" menu=\"true\" wmode=\"Window\" quality=\"1\" type=\"application/x-shockwave-flash\"></embed>' ) ;window.close();";

			sScript += "</script>";

			Response.Write(sScript);
			sScript = "";
		}

	}
}
