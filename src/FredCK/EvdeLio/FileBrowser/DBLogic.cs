/*
 * Reads and writes file and folder records through a LINQ to SQL data context, opening a new
 * context built from the "FileDB" connection string for every call. Folders are keyed by a path
 * string and files point at their folder through FolderID. Saving a file first creates its folder
 * row if no row has that exact path. The read methods trim trailing slashes and then list the
 * files in one folder or the paths of its direct subfolders.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FredCK.EvdeLio.FileBrowser
{
    public class DBLogic
    {
        /// <summary>
        /// Read once, when the class is first used, and shared by every method.
        /// </summary>
        private static string conn = System.Configuration.ConfigurationManager.ConnectionStrings["FileDB"].ConnectionString;

        public static Files GetFile(Guid guid)
        {
            using (DBFileDataContext db = new DBFileDataContext(conn))
            {
                return db.Files.FirstOrDefault(f => f.FileID == guid);
            }
        }

        public static Guid SaveDBFile(Files file)
        {
            using (DBFileDataContext db = new DBFileDataContext(conn))
            {
                // Any FileID the caller set is replaced, and the new value is what the method
                // returns.
                file.FileID = Guid.NewGuid();

                // Ensure the folder exist:
                Folders folder = db.Folders.SingleOrDefault(f => f.FolderPath == file.FolderPath);

                if (folder == null)
                {
                    //Create the new folder
                    Folders newFolder = new Folders();
                    newFolder.FolderPath = file.FolderPath;
                    db.Folders.InsertOnSubmit(newFolder);
                    // The folder row is submitted on its own, before the file row that uses its
                    // FolderID is added.
                    db.SubmitChanges();
                    folder = newFolder;
                }

                // Link the file to its folder
                file.FolderID = folder.FolderID;
                db.Files.InsertOnSubmit(file);

                db.SubmitChanges();

                return file.FileID;

            }
        }

        public static List<Files> GetChildFiles(string path)
        {
            path = CheckPathName(path);

            using (DBFileDataContext db = new DBFileDataContext(conn))
            {
                Folders folder = db.Folders.FirstOrDefault(f => f.FolderPath == path);

                if (folder != null)
                {
                    // The query runs while the context is still open and copies only these five
                    // columns into new Files objects, so other members keep their default values.
                    var items = db.Files.Where(f => f.FolderID == folder.FolderID)
                        .Select(f => new
                        {
                            FileID = f.FileID,
                            FileName = f.FileName,
                            FolderID = f.FolderID,
                            Type = f.Type,
                            Size = f.Size
                        });

                    List<Files> fs = new List<Files>();

                    foreach (var item in items)
                    {
                        Files f = new Files()
                        {
                            FileID = item.FileID,
                            FileName = item.FileName,
                            FolderID = item.FolderID,
                            Type = item.Type,
                            Size = item.Size
                        };
                        fs.Add(f);
                    }
                    
                    return fs;
                }
                else
                {
                    return new List<Files>();   
                }
            }
        }

        public static List<string> GetChildFolders(string path)
        {
            path = CheckPathName(path);
            using (DBFileDataContext db = new DBFileDataContext(conn))
            {
                // A path is a direct child when it starts with the parent path and its last '/'
                // falls exactly at the parent's length. For parent "/a" (length 2), "/a/b" is
                // kept, while "/a/b/c" (last '/' at 4) and "/ab" (last '/' at 0) are not. For root
                // "/", trimmed to "", "/x" is kept.
                return
                   db.Folders.Where(f => f.FolderPath.StartsWith(path) && f.FolderPath.LastIndexOf("/") == path.Length)
                   .Select(f => f.FolderPath).ToList();
            }
        }

        public static void CreateFolder(string path)
        {
            path = CheckPathName(path);

            using (DBFileDataContext db = new DBFileDataContext(conn))
            {
                Folders newFolder = new Folders();
                newFolder.FolderPath = path;
                db.Folders.InsertOnSubmit(newFolder);
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// Removes every trailing slash, so "/a//" becomes "/a" and "/" becomes the empty string.
        /// </summary>
        private static string CheckPathName(string path)
        {
            // Remove any trailing '/'
            return path.TrimEnd('/');
        }
    }
}
