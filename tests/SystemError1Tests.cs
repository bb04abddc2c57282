/*
 * Seeds a 200001-byte log, one byte past the limit named in the test's name. It then logs twice in
 * a separate AppDomain whose application path is a temp folder, and checks that the old text is
 * gone and both entries follow in order.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using Xunit;

public class SystemError1Tests
{
    [Fact]
    public void CreateErrorLogAppendsAndStartsAfreshPast200000Bytes()
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + "/";
        Directory.CreateDirectory(dir);
        File.WriteAllText(dir + "CmsSystemlog.log", new string('x', 200001));

        // ASP.NET's domain data would turn this runner's configuration into the web one: a domain of its own.
        AppDomain web = AppDomain.CreateDomain("web", null, AppDomain.CurrentDomain.SetupInformation);
        web.SetData(".appPath", dir);
        web.SetData(".appVPath", "/");
        web.DoCallBack(LogTwice);
        AppDomain.Unload(web);

        string log = File.ReadAllText(dir + "CmsSystemlog.log");
        Assert.DoesNotContain("x", log);
        Assert.Matches("first\n\n\n.*second\n$", log);
    }

    static void LogTwice()
    {
        // A bare request with an empty page and query, whose output is written nowhere.
        HttpContext.Current = new HttpContext(new SimpleWorkerRequest("", "", TextWriter.Null));
        SystemError1.CreateErrorLog("first");
        SystemError1.CreateErrorLog("second");
    }
}
