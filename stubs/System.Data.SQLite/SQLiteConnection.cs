// Stand-in for the System.Data.SQLite ADO.NET provider, written from the repo's callers: it hands on to Microsoft.Data.Sqlite.
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.SQLite
{
    /// <summary>
    /// A connection to a SQLite file, taking System.Data.SQLite's connection string keys.
    /// </summary>
    public class SQLiteConnection : SqliteConnection
    {
        public SQLiteConnection(string connectionString)
            : base(ToSqliteConnectionString(connectionString))
        {
        }

        public override void Open()
        {
            try
            {
                base.Open();
            }
            catch (SqliteException exception)
            {
                throw new SQLiteException(exception.Message, exception);
            }
        }

        public new SQLiteCommand CreateCommand()
        {
            return new SQLiteCommand { Connection = this };
        }

        /// <summary>
        /// Keeps the data source and read only; GUIDs go as binary and the text encoding is the file's own.
        /// </summary>
        private static string ToSqliteConnectionString(string connectionString)
        {
            var given = new DbConnectionStringBuilder { ConnectionString = connectionString };
            var sqlite = new SqliteConnectionStringBuilder { Pooling = false };
            if (given.TryGetValue("Data Source", out var dataSource))
            {
                sqlite.DataSource = Convert.ToString(dataSource);
            }
            if (given.TryGetValue("Read Only", out var readOnly) && string.Equals(Convert.ToString(readOnly), "True", StringComparison.OrdinalIgnoreCase))
            {
                sqlite.Mode = SqliteOpenMode.ReadOnly;
            }
            return sqlite.ToString();
        }
    }

    /// <summary>
    /// A command whose errors come out as <see cref="SQLiteException"/>.
    /// </summary>
    public class SQLiteCommand : SqliteCommand
    {
        public override int ExecuteNonQuery()
        {
            try
            {
                return base.ExecuteNonQuery();
            }
            catch (SqliteException exception)
            {
                throw new SQLiteException(exception.Message, exception);
            }
        }
    }

    /// <summary>
    /// The error the provider reports.
    /// </summary>
    [Serializable]
    public class SQLiteException : DbException
    {
        public SQLiteException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
