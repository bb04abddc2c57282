/*
 * Renders a smiley-picker page for an editor dialog. On every load, write builds the whole HTML
 * document in a StringBuilder and sends it with Response.Write. Each file in the folder named by
 * FacePath, two levels above the page, becomes a table cell. Clicking a cell's image runs the
 * embedded InsertSmiley script, which inserts an img tag with that image's src into the editor and
 * closes the window.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;

namespace FredCK.EvdeLio {
	public class FaceDlg: Page {
		protected void Page_Load(object sender, EventArgs e) {
			 write();
		}
		public string FacePath = "face";

		public int colums = 10;
		protected void write() {

			System.Text.StringBuilder sb=new System.Text.StringBuilder();
			sb.Append("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\" >");
			sb.Append("<html xmlns=\"http://www.w3.org/1999/xhtml\">");
			sb.Append("<head>");
			sb.Append("\t<title></title>");
			sb.Append("\t<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />");
			sb.Append("\t<meta name=\"robots\" content=\"noindex, nofollow\" />");
			sb.Append("\t<style type=\"text/css\">");
			sb.Append("\t\t.Hand");
			sb.Append("\t\t{");
			sb.Append("\t\t\tcursor: pointer;");
			sb.Append("\t\t\tcursor: hand;");
			sb.Append("\t\t}");
			sb.Append("\t</style>");
			sb.Append("\t<script type=\"text/javascript\">");
			sb.Append("");
			// The script gets the editor object from the parent dialog frame; InsertSmiley depends
			// on oEditor being set here.
			sb.Append("var oEditor = window.parent.InnerDialogLoaded() ;");
			sb.Append("");
			sb.Append("function InsertSmiley( img )");
			sb.Append("{");
			sb.Append("");
			sb.Append("\toEditor.FCK.InsertHtml( '<img  src=\\\"'  + img.src + '\\\">' );");
			sb.Append("\twindow.close();");
			sb.Append("}");
			sb.Append("");
			sb.Append("");
			sb.Append("\t</script>");
			sb.Append("</head>");
			sb.Append("<body scroll=\"no\">");
			sb.Append("\t<table cellpadding=\"2\" cellspacing=\"2\" align=\"center\" border=\"0\" width=\"100%\" height=\"100%\"><tr>");

			// Directory.GetFiles lists files only, not subfolders; an empty folder still yields
			// one empty row.
			string[] Files=Directory.GetFiles(Server.MapPath("../../"+FacePath+"/"));
			for(int i=0;i<Files.Length;i++){

				// A new row starts before each index that is a nonzero multiple of colums. With
				// 10, breaks fall before files 10, 20 and so on. A colums of 0 throws on the
				// modulo.
				if(i!=0 && i%colums==0){
					sb.Append("</tr><tr>");
				}
				// Only the name after the last separator is kept, so the src is relative to the
				// page, like the folder mapped above.
				sb.Append("\t\t<td><img src='../../"+FacePath+"/"+Files[i].Substring(Files[i].LastIndexOf(Path.DirectorySeparatorChar)+1)+"' onclick='InsertSmiley(this);'></td>");

			}
			
			sb.Append("\t</tr></table>");
			sb.Append("</body>");
			sb.Append("</html>");
			sb.Append("");
			Response.Write(sb.ToString());
		}
	}
}
