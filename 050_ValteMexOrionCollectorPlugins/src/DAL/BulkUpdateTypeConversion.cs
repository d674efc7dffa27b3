/*
 * Describes how one column maps between a .NET type and a SQL Server type with an optional size.
 * From that mapping it produces the SqlParameter for a value, the column definition used in temp
 * tables, and a size-limited copy of text. Text types must carry a size, because the two-argument
 * constructor rejects them.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace ValteMex.Orion.Collector.Plugins.DAL
{
    public struct BulkUpdateTypeConversion
    {
        private readonly System.Type _netType;
        private readonly SqlDbType _sqlType;
        private readonly int? _size;

        public System.Type NetType => _netType;
        public SqlDbType SqlType => _sqlType;
        public int? Size => _size;

        public bool IsText => IsTextType(this.SqlType);
        
        public static bool IsTextType(SqlDbType sqlDbType)
        {
            switch (sqlDbType)
            {
                case SqlDbType.Text:
                case SqlDbType.NText:
                case SqlDbType.Char:
                case SqlDbType.NChar:
                case SqlDbType.VarChar:
                case SqlDbType.NVarChar:
                    return true;
                default:
                    return false;
            }
        }

        public BulkUpdateTypeConversion(System.Type type, SqlDbType sqlDbType)
        {
            _netType = type;
            _sqlType = sqlDbType;
            _size = null;

            if(IsText)
                throw new InvalidOperationException($"Missing size parameter for a text column.");
        }

        public BulkUpdateTypeConversion(System.Type type, SqlDbType sqlDbType, int size)
        {
            _netType = type;
            _sqlType = sqlDbType;
            _size = size;
        }

        /// <summary>
        /// Rejects an empty name. A size of int.MaxValue becomes -1, which SqlParameter treats as
        /// max, and having no size gives 0.
        /// </summary>
        public SqlParameter ToSqlParameter(string name, object value)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException(nameof(name));
            
            int size = 0;
            if(Size.HasValue)
                size = Size.Value == int.MaxValue ? -1 : Size.Value;

            return new SqlParameter(name, SqlType, size) { Value = value };
        }

        /// <summary>
        /// For name Caption, type NVarChar and size 255, this gives [Caption] [nvarchar](255)
        /// COLLATE DATABASE_DEFAULT, while sizes -1, 0 and int.MaxValue give (max). Text columns
        /// take the database's collation, so temp table text can be compared with target text
        /// without a collation conflict.
        /// </summary>
        public string ToSqlColumnDefinition(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException(nameof(name));

            var builder = new StringBuilder();

            builder.Append("[" + name + "] " + $"[{this.SqlType.ToString().ToLowerInvariant()}]");
            if (this.Size != null)
            {
                if (this.Size < -1)
                    throw new ArgumentOutOfRangeException(nameof(Size));

                var sizeStr = (this.Size == -1 || this.Size == 0 || this.Size == int.MaxValue) ? "max" : this.Size.Value.ToString();
                builder.Append($"({sizeStr})");
            }

            if (this.IsText)
                builder.Append(" COLLATE DATABASE_DEFAULT");

            return builder.ToString();
        }

        /// <summary>
        /// Cuts text to Size characters; for example, Size 5 turns abcdefg into abcde. Empty text,
        /// no size, or a size of 0 or -1 leaves it unchanged, and int.MaxValue never cuts.
        /// </summary>
        public string TruncateTextValue(string text)
        {
            if (string.IsNullOrEmpty(text) || Size == null || Size == 0 || Size == -1 || text.Length <= Size)
                return text;

            return text.Substring(0, Size.Value);
        }
    }
}
