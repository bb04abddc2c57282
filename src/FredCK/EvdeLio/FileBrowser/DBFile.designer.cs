using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace FredCK.EvdeLio.FileBrowser
{
    /// <summary>
    /// The file store's tables; see web/App_Data/FileDB.sql for the schema.
    /// </summary>
    public class DBFileDataContext : DataContext
    {
        public DBFileDataContext(string connection) : base(connection)
        {
        }

        public Table<Files> Files
        {
            get { return GetTable<Files>(); }
        }

        public Table<Folders> Folders
        {
            get { return GetTable<Folders>(); }
        }
    }

    [Table]
    public class Files
    {
        [Column(IsPrimaryKey = true)]
        public Guid FileID { get; set; }

        [Column]
        public int FolderID { get; set; }

        [Column]
        public string FileName { get; set; }

        [Column]
        public string Type { get; set; }

        [Column]
        public int Size { get; set; }

        [Column]
        public byte[] Content { get; set; }

        /// <summary>
        /// Not a column: SaveDBFile finds or creates the folder by this path and links the file by FolderID.
        /// </summary>
        public string FolderPath { get; set; }
    }

    [Table]
    public class Folders
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int FolderID { get; set; }

        [Column]
        public string FolderPath { get; set; }
    }
}
