// Stand-in for SQL Server Compact 3.5, which can't be had here. LINQ to SQL takes its SQL Server Compact
// mode for a Data Source ending in .sdf and gets this provider by its invariant name; every call is handed
// on to SQLite through Mono.Data.Sqlite, and only the T-SQL that SQLite lacks is rewritten or added.
using System.Collections;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeProviderFactory : DbProviderFactory
    {
        public static readonly SqlCeProviderFactory Instance = new SqlCeProviderFactory();

        /// <summary>
        /// Only CreateConnection is overridden, so the factory's other methods keep
        /// DbProviderFactory's defaults and return null. SQL Server Compact's own factory makes its
        /// commands, parameters and builders there instead.
        /// </summary>
        public override DbConnection CreateConnection() => new SqlCeConnection();
    }

    public class SqlCeConnection : DbConnection
    {
        internal readonly SqliteConnection c = new SqliteConnection();

        static SqlCeConnection()
        {
            SqliteFunction.RegisterFunction(typeof(DataLength));
            SqliteFunction.RegisterFunction(typeof(CharIndex));
            SqliteFunction.RegisterFunction(typeof(Reverse));
        }

        public override string ConnectionString { get => c.ConnectionString; set => c.ConnectionString = value; }
        public override string Database => c.Database;
        public override string DataSource => c.DataSource;
        public override string ServerVersion => c.ServerVersion;
        public override ConnectionState State => c.State;
        public override void ChangeDatabase(string databaseName) => c.ChangeDatabase(databaseName);
        public override void Open() => c.Open();
        public override void Close() => c.Close();
        protected override DbTransaction BeginDbTransaction(IsolationLevel level) => new SqlCeTransaction(this, c.BeginTransaction(level));
        protected override DbCommand CreateDbCommand() => new SqlCeCommand { Connection = this };

        protected override void Dispose(bool disposing)
        {
            if (disposing) c.Dispose();
            base.Dispose(disposing);
        }
    }

    public class SqlCeTransaction : DbTransaction
    {
        readonly SqlCeConnection connection;
        internal readonly SqliteTransaction t;

        internal SqlCeTransaction(SqlCeConnection connection, SqliteTransaction t)
        {
            this.connection = connection;
            this.t = t;
        }

        // LINQ to SQL checks that this is the connection it holds.
        protected override DbConnection DbConnection => connection;
        public override IsolationLevel IsolationLevel => t.IsolationLevel;
        public override void Commit() => t.Commit();
        public override void Rollback() => t.Rollback();

        protected override void Dispose(bool disposing)
        {
            if (disposing) t.Dispose();
            base.Dispose(disposing);
        }
    }

    public class SqlCeCommand : DbCommand
    {
        readonly SqliteCommand c = new SqliteCommand();
        SqlCeConnection connection;
        SqlCeTransaction transaction;

        public override string CommandText { get; set; }
        public override int CommandTimeout { get => c.CommandTimeout; set => c.CommandTimeout = value; }
        public override CommandType CommandType { get => c.CommandType; set => c.CommandType = value; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get => c.UpdatedRowSource; set => c.UpdatedRowSource = value; }
        protected override DbParameterCollection DbParameterCollection => c.Parameters;

        protected override DbConnection DbConnection
        {
            get => connection;
            set { connection = (SqlCeConnection)value; c.Connection = connection?.c; }
        }

        protected override DbTransaction DbTransaction
        {
            get => transaction;
            set { transaction = (SqlCeTransaction)value; c.Transaction = transaction?.t; }
        }

        public override void Cancel() => c.Cancel();
        public override void Prepare() => ToSqlite().Prepare();
        /// <summary>
        /// Parameters come out as SqliteParameter objects, not the SqlCeParameter that SQL Server
        /// Compact hands out.
        /// </summary>
        protected override DbParameter CreateDbParameter() => c.CreateParameter();
        public override int ExecuteNonQuery() => ToSqlite().ExecuteNonQuery();
        public override object ExecuteScalar() => ToSqlite().ExecuteScalar();
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => new SqlCeDataReader(ToSqlite().ExecuteReader(behavior));

        // SELECT TOP (n) ... becomes SELECT ... LIMIT n; CONVERT(Int,x) becomes (x); @@IDENTITY the last rowid.
        SqliteCommand ToSqlite()
        {
            string sql = Regex.Replace(CommandText, @"^SELECT TOP \((\S+?)\) (.*)$", "SELECT $2 LIMIT $1", RegexOptions.Singleline);
            // The CONVERT(Int, prefix is only dropped, so the value keeps whatever type SQLite
            // holds for it, where SQL Server Compact converts it to an integer.
            c.CommandText = sql.Replace("CONVERT(Int,", "(").Replace("@@IDENTITY", "last_insert_rowid()");
            return c;
        }
    }

    // LINQ to SQL finds the reader type by this name in the provider's assembly, so it can't be Sqlite's own.
    public class SqlCeDataReader : DbDataReader
    {
        readonly SqliteDataReader r;

        internal SqlCeDataReader(SqliteDataReader r)
        {
            this.r = r;
        }

        public override object this[int i] => r[i];
        public override object this[string name] => r[name];
        public override int Depth => r.Depth;
        public override int FieldCount => r.FieldCount;
        public override bool HasRows => r.HasRows;
        public override bool IsClosed => r.IsClosed;
        public override int RecordsAffected => r.RecordsAffected;
        public override void Close() => r.Close();
        public override bool GetBoolean(int i) => r.GetBoolean(i);
        public override byte GetByte(int i) => r.GetByte(i);
        public override long GetBytes(int i, long offset, byte[] buffer, int bufferOffset, int length) => r.GetBytes(i, offset, buffer, bufferOffset, length);
        public override char GetChar(int i) => r.GetChar(i);
        public override long GetChars(int i, long offset, char[] buffer, int bufferOffset, int length) => r.GetChars(i, offset, buffer, bufferOffset, length);
        public override string GetDataTypeName(int i) => r.GetDataTypeName(i);
        public override DateTime GetDateTime(int i) => r.GetDateTime(i);
        public override decimal GetDecimal(int i) => r.GetDecimal(i);
        public override double GetDouble(int i) => r.GetDouble(i);
        public override IEnumerator GetEnumerator() => r.GetEnumerator();
        public override Type GetFieldType(int i) => r.GetFieldType(i);
        public override float GetFloat(int i) => r.GetFloat(i);
        public override Guid GetGuid(int i) => r.GetGuid(i);
        public override short GetInt16(int i) => r.GetInt16(i);
        public override int GetInt32(int i) => r.GetInt32(i);
        public override long GetInt64(int i) => r.GetInt64(i);
        public override string GetName(int i) => r.GetName(i);
        public override int GetOrdinal(string name) => r.GetOrdinal(name);
        public override string GetString(int i) => r.GetString(i);
        public override object GetValue(int i) => r.GetValue(i);
        public override int GetValues(object[] values) => r.GetValues(values);
        public override bool IsDBNull(int i) => r.IsDBNull(i);
        public override bool NextResult() => r.NextResult();
        public override bool Read() => r.Read();
    }

    // T-SQL's functions that LINQ to SQL sends for String.LastIndexOf.
    [SqliteFunction(Name = "DATALENGTH", Arguments = 1, FuncType = FunctionType.Scalar)]
    class DataLength : SqliteFunction
    {
        // Of text, two bytes a character, as SQL Server counts nvarchar.
        public override object Invoke(object[] args) => ((string)args[0]).Length * 2;
    }

    /// <summary>
    /// Matching here is ordinal and so case-sensitive, where SQL Server Compact compares by the
    /// database collation, which ignores case by default; a miss gives 0 in both.
    /// </summary>
    [SqliteFunction(Name = "CHARINDEX", Arguments = 2, FuncType = FunctionType.Scalar)]
    class CharIndex : SqliteFunction
    {
        public override object Invoke(object[] args) => ((string)args[1]).IndexOf((string)args[0], StringComparison.Ordinal) + 1;
    }

    [SqliteFunction(Name = "REVERSE", Arguments = 1, FuncType = FunctionType.Scalar)]
    class Reverse : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            char[] text = ((string)args[0]).ToCharArray();
            Array.Reverse(text);
            return new string(text);
        }
    }
}
