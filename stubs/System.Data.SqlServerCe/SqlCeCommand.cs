// Stand-in for SQL Server Compact's ADO.NET provider (System.Data.SqlServerCe), written from the repo's callers:
// the SQL that LINQ to SQL writes for SQL Server Compact is turned into SQLite's before it runs.
using System.Data.Common;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// A command taking SQL Server Compact's SQL; its reader is a <see cref="SqlCeDataReader"/>.
    /// </summary>
    public class SqlCeCommand : SqliteCommand
    {
        private static readonly Regex Top = new Regex(@"^(\s*SELECT\s+)TOP\s*\((\d+)\)\s*(.*)$", RegexOptions.Singleline | RegexOptions.IgnoreCase);

        public override int ExecuteNonQuery()
        {
            return Run(() => base.ExecuteNonQuery());
        }

        public override object ExecuteScalar()
        {
            return Run(() => base.ExecuteScalar());
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return Run(() => new SqlCeDataReader(base.ExecuteReader(behavior)));
        }

        private T Run<T>(Func<T> execute)
        {
            CommandText = ToSqlite(CommandText);
            try
            {
                return execute();
            }
            catch (SqliteException exception)
            {
                throw new SqlCeException(exception.Message, exception);
            }
        }

        /// <summary>
        /// Rewrites a leading TOP (n) as LIMIT n and the identity query as SQLite's last row id.
        /// </summary>
        private static string ToSqlite(string sql)
        {
            var top = Top.Match(sql);
            if (top.Success)
            {
                sql = top.Groups[1].Value + top.Groups[3].Value.TrimEnd() + " LIMIT " + top.Groups[2].Value;
            }
            return sql.Replace("CONVERT(Int,@@IDENTITY)", "CAST(last_insert_rowid() AS INTEGER)").Replace("@@IDENTITY", "last_insert_rowid()");
        }
    }
}
