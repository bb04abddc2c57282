using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

// The dialogs as a browser uses them, on the site that ./start.sh serves.
public class SiteTests
{
    /// <summary>
    /// Four folders up from the test output folder; the trailing slash lets callers append relative
    /// paths directly, as DBLogicTests does with App_Data.
    /// </summary>
    public static readonly string Web = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../web/"));
    static readonly HttpClient client = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8080/editor/dialog/") };
    /// <summary>
    /// Read once, in local time, when the class loads; the replies are expected to name files under
    /// upload/yyyyMM/.
    /// </summary>
    static readonly string month = "upload/" + DateTime.Now.ToString("yyyyMM") + "/";
    // What an uploader writes when it saves nothing.
    const string ReturnNull = "<script language='javascript'>window.returnValue = null;window.close();</script>";

    // Gets the page, then posts its form back with its hidden fields and button, the given fields and a file.
    static async Task<string> PostBack(string page, string fileField, string fileName, byte[] file, params string[] fields)
    {
        var form = new MultipartFormDataContent();
        // The pattern needs type, then name, then value inside one tag; values go back exactly as
        // written in the HTML, with no entity decoding.
        foreach (Match input in Regex.Matches(await client.GetStringAsync(page), "type=\"(?:hidden|submit)\" name=\"([^\"]*)\"[^>]*value=\"([^\"]*)\""))
            form.Add(new StringContent(input.Groups[2].Value), input.Groups[1].Value);
        // fields holds name, value pairs; an odd count throws at fields[i + 1].
        for (int i = 0; i < fields.Length; i += 2)
            form.Add(new StringContent(fields[i + 1]), fields[i]);
        form.Add(new ByteArrayContent(file), fileField, fileName);
        return await (await client.PostAsync(page, form)).Content.ReadAsStringAsync();
    }

    [Fact]
    public async Task FaceDlgShowsEachFace()
    {
        var cells = Regex.Matches(await client.GetStringAsync("FaceDlg.aspx"), "<td><img src='([^']*)' onclick='InsertSmiley\\(this\\);'>");

        // Both sides are sorted, so every file in the face folder must appear as a cell and no
        // other cell may.
        Assert.Equal(Directory.GetFiles(Web + "face").Select(f => "../../face/" + Path.GetFileName(f)).OrderBy(s => s),
            cells.Cast<Match>().Select(m => m.Groups[1].Value).OrderBy(s => s));
    }

    [Fact]
    public async Task ImageUploaderSavesImagesOnly()
    {
        byte[] png = { 0x89, 0x50, 0x4E, 0x47, 13, 10, 26, 10, 0, 1 };
        string reply = await PostBack("ImageUploader.aspx", "filePhoto", "cat.png", png, "txtCaption", "A cat");
        // The 36 characters are a Guid in its hyphenated form: 32 hex digits and 4 hyphens.
        Match img = Regex.Match(reply, "InsertHtml\\( '<img alt=\"A cat\" src=\"/(" + month + "img/[0-9a-f-]{36}\\.png)\">' \\)");

        Assert.True(img.Success, reply);
        Assert.Equal(png, File.ReadAllBytes(Web + img.Groups[1].Value));

        int saved = Directory.GetFiles(Web + month + "img").Length;
        // The same bytes go up under a .txt name, so only the file name differs from the accepted
        // upload.
        reply = await PostBack("ImageUploader.aspx", "filePhoto", "notes.txt", png, "txtCaption", "notes");

        Assert.StartsWith(ReturnNull, reply);
        Assert.Equal(saved, Directory.GetFiles(Web + month + "img").Length);
    }

    [Fact]
    public async Task FlashUploaderSavesSwfOnly()
    {
        byte[] swf = { 0x46, 0x57, 0x53, 9, 0 };
        string reply = await PostBack("FlashUploader.aspx", "fileFlash", "movie.swf", swf, "txtWidth", "320", "txtHeight", "240");
        Match embed = Regex.Match(reply, "InsertHtml\\( '<embed src=\"/(" + month + "swf/[0-9a-f-]{36}\\.swf)\" width=\"320\" height=\"240\" ");

        Assert.True(embed.Success, reply);
        Assert.Equal(swf, File.ReadAllBytes(Web + embed.Groups[1].Value));

        int saved = Directory.GetFiles(Web + month + "swf").Length;
        reply = await PostBack("FlashUploader.aspx", "fileFlash", "movie.txt", swf, "txtWidth", "320", "txtHeight", "240");

        Assert.StartsWith(ReturnNull, reply);
        Assert.Equal(saved, Directory.GetFiles(Web + month + "swf").Length);
    }
}
