// Stand-in for SQL Server Compact's ADO.NET provider (System.Data.SqlServerCe), written from the repo's callers:
// the project file is a SQLite database, opened through Microsoft.Data.Sqlite.
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// A connection to a project file, taking SQL Server Compact's connection string keys.
    /// </summary>
    public class SqlCeConnection : SqliteConnection
    {
        public SqlCeConnection(string connectionString)
            : base(ToSqliteConnectionString(connectionString))
        {
        }

        /// <summary>
        /// Opens the file and reads its header, so that a file that is no database fails here as the engine does.
        /// </summary>
        public override void Open()
        {
            try
            {
                base.Open();
                using (var command = CreateCommand())
                {
                    command.CommandText = "PRAGMA schema_version;";
                    command.ExecuteScalar();
                }
            }
            catch (SqliteException exception)
            {
                if (State == ConnectionState.Open)
                {
                    base.Close();
                }
                throw new SqlCeException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Commands of this connection take SQL Server Compact's SQL.
        /// </summary>
        public override SqliteCommand CreateCommand()
        {
            // The provider's own command carries the pending transaction, which only it can see.
            var command = base.CreateCommand();
            return new SqlCeCommand { Connection = this, CommandTimeout = command.CommandTimeout, Transaction = command.Transaction };
        }

        /// <summary>
        /// Keeps the data source and the read only file mode; the other keys (encryption, LCID, temp file directory) have no counterpart.
        /// </summary>
        private static string ToSqliteConnectionString(string connectionString)
        {
            var given = new DbConnectionStringBuilder { ConnectionString = connectionString };
            var sqlite = new SqliteConnectionStringBuilder { Pooling = false, Mode = SqliteOpenMode.ReadWrite };
            if (given.TryGetValue("Data Source", out var dataSource))
            {
                sqlite.DataSource = Convert.ToString(dataSource);
            }
            if (given.TryGetValue("File Mode", out var fileMode) && string.Equals(Convert.ToString(fileMode), "Read Only", StringComparison.OrdinalIgnoreCase))
            {
                sqlite.Mode = SqliteOpenMode.ReadOnly;
            }
            return sqlite.ToString();
        }
    }

    /// <summary>
    /// The error the provider reports.
    /// </summary>
    [Serializable]
    public class SqlCeException : DbException
    {
        public SqlCeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
