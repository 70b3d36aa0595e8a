// Stand-in for SQL Server Compact's ADO.NET provider (System.Data.SqlServerCe), written from the repo's callers:
// LINQ to SQL reads SQL Server Compact results through this type; it hands each call on to SQLite's reader, answering uniqueidentifier
// and int columns with the types SQL Server Compact gives them.
using System.Collections;
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// The rows a <see cref="SqlCeCommand"/> returns.
    /// </summary>
    public class SqlCeDataReader : DbDataReader
    {
        private readonly DbDataReader _reader;

        internal SqlCeDataReader(DbDataReader reader)
        {
            _reader = reader;
        }

        public override int Depth => _reader.Depth;
        public override int FieldCount => _reader.FieldCount;
        public override bool HasRows => _reader.HasRows;
        public override bool IsClosed => _reader.IsClosed;
        public override int RecordsAffected => _reader.RecordsAffected;
        public override object this[int ordinal] => GetValue(ordinal);
        public override object this[string name] => GetValue(GetOrdinal(name));
        public override bool GetBoolean(int ordinal) => _reader.GetBoolean(ordinal);
        public override byte GetByte(int ordinal) => _reader.GetByte(ordinal);
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => _reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        public override char GetChar(int ordinal) => _reader.GetChar(ordinal);
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => _reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        public override string GetDataTypeName(int ordinal) => _reader.GetDataTypeName(ordinal);
        public override DateTime GetDateTime(int ordinal) => _reader.GetDateTime(ordinal);
        public override decimal GetDecimal(int ordinal) => _reader.GetDecimal(ordinal);
        public override double GetDouble(int ordinal) => _reader.GetDouble(ordinal);
        public override IEnumerator GetEnumerator() => _reader.GetEnumerator();
        public override Type GetFieldType(int ordinal) => GetColumnType(ordinal) ?? _reader.GetFieldType(ordinal);
        public override float GetFloat(int ordinal) => _reader.GetFloat(ordinal);
        public override Guid GetGuid(int ordinal) => _reader.GetGuid(ordinal);
        public override short GetInt16(int ordinal) => _reader.GetInt16(ordinal);
        public override int GetInt32(int ordinal) => _reader.GetInt32(ordinal);
        public override long GetInt64(int ordinal) => _reader.GetInt64(ordinal);
        public override string GetName(int ordinal) => _reader.GetName(ordinal);
        public override int GetOrdinal(string name) => _reader.GetOrdinal(name);
        public override string GetString(int ordinal) => _reader.GetString(ordinal);
        public override object GetValue(int ordinal)
        {
            var type = GetColumnType(ordinal);
            if (type == null || _reader.IsDBNull(ordinal))
            {
                return _reader.GetValue(ordinal);
            }
            return type == typeof(Guid) ? (object)_reader.GetGuid(ordinal) : _reader.GetInt32(ordinal);
        }
        public override bool IsDBNull(int ordinal) => _reader.IsDBNull(ordinal);
        public override bool NextResult() => _reader.NextResult();
        public override bool Read() => _reader.Read();
        public override void Close() => _reader.Close();

        public override DataTable GetSchemaTable()
        {
            var schema = _reader.GetSchemaTable();
            foreach (DataRow column in schema.Rows)
            {
                column[SchemaTableColumn.DataType] = GetFieldType((int)column[SchemaTableColumn.ColumnOrdinal]);
            }
            return schema;
        }

        public override int GetValues(object[] values)
        {
            var count = Math.Min(values.Length, FieldCount);
            for (var ordinal = 0; ordinal < count; ordinal++)
            {
                values[ordinal] = GetValue(ordinal);
            }
            return count;
        }

        /// <summary>
        /// The type SQL Server Compact answers for a uniqueidentifier or int column, whose values SQLite keeps as blobs and 64-bit
        /// integers; LINQ to SQL, when it buffers a reader into a DataTable, builds the columns from these answers. Null for the others.
        /// </summary>
        private Type GetColumnType(int ordinal)
        {
            switch (_reader.GetDataTypeName(ordinal).ToLowerInvariant())
            {
                case "uniqueidentifier":
                    return typeof(Guid);
                case "int":
                case "integer":
                    return typeof(int);
                default:
                    return null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _reader.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
