/*
 * Builds a fresh FileDB.sdf beside the test binaries once for the class, by running the schema
 * script through the sqlite3 shell. The tests then call only DBLogic's static methods: a save
 * returns a Guid, GetFile reads the row back by it, and the listings are checked by path. Every
 * path starts with the instance's root, so all tests share one database without seeing each
 * other's rows.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using FredCK.EvdeLio.FileBrowser;
using Xunit;

// DBLogic against a database of its own, made from web/App_Data/FileDB.sql (see App.config).
public class DBLogicTests
{
    // Each test works under a folder of its own.
    readonly string root = Guid.NewGuid().ToString("N");

    static DBLogicTests()
    {
        string db = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FileDB.sdf");
        // Deleting first makes the script run on an empty file; File.Delete does nothing when the
        // file is absent.
        File.Delete(db);
        // WaitForExit holds the class setup until the tables exist; this needs sh and sqlite3 on
        // the path.
        Process.Start("sh", "-c \"sqlite3 '" + db + "' < '" + SiteTests.Web + "App_Data/FileDB.sql'\"").WaitForExit();
    }

    static Guid Save(string folderPath, string name, byte[] content)
    {
        return DBLogic.SaveDBFile(new Files { FolderPath = folderPath, FileName = name, Type = "text/plain", Size = content.Length, Content = content });
    }

    [Fact]
    public void SavedFileComesBack()
    {
        Files file = DBLogic.GetFile(Save(root + "/docs", "a.txt", new byte[] { 104, 105 }));

        Assert.Equal(new object[] { "a.txt", "text/plain", 2 }, new object[] { file.FileName, file.Type, file.Size });
        Assert.Equal(new byte[] { 104, 105 }, file.Content);
        // An unknown Guid gives null rather than an exception.
        Assert.Null(DBLogic.GetFile(Guid.NewGuid()));
    }

    [Fact]
    public void FoldersAndFilesAreListed()
    {
        DBLogic.CreateFolder(root + "/empty");
        Save(root + "/docs", "a.txt", new byte[1]);

        // Sorted, since listing order is not part of the check; docs exists only through the save
        // and empty only through CreateFolder.
        Assert.Equal(new[] { root + "/docs", root + "/empty" }, DBLogic.GetChildFolders(root).OrderBy(p => p));
        Assert.Equal("a.txt", DBLogic.GetChildFiles(root + "/docs").Single().FileName);
    }

    [Fact]
    public void ListingRules()
    {
        DBLogic.CreateFolder(root + "/a//");
        DBLogic.CreateFolder(root + "/a/b/c");
        Files first = DBLogic.GetFile(Save(root + "/a/b", "1.txt", new byte[1]));
        Files second = DBLogic.GetFile(Save(root + "/a/b", "2.txt", new byte[1]));

        // Direct subfolders only, with trailing slashes trimmed.
        Assert.Equal(new[] { root + "/a" }, DBLogic.GetChildFolders(root + "//"));
        Assert.Equal(new[] { root + "/a/b" }, DBLogic.GetChildFolders(root + "/a"));
        // A path with no folder row gives an empty list, not an error.
        Assert.Empty(DBLogic.GetChildFiles(root + "/none"));
        // The second file reuses the folder row.
        Assert.Equal(first.FolderID, second.FolderID);
        Assert.Equal(new[] { root + "/a/b/c" }, DBLogic.GetChildFolders(root + "/a/b"));
        // The listing leaves the content out.
        Assert.All(DBLogic.GetChildFiles(root + "/a/b/"), f => Assert.Null(f.Content));
    }
}
