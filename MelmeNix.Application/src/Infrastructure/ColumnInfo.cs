/*
 * Pairs a grid field name with the caption shown for it; both stay settable after construction.
 */
namespace MelmeNix.Application.Infrastructure
{
    public class ColumnInfo
    {
        public ColumnInfo(string fieldName, string caption)
        {
            FieldName = fieldName;
            Caption = caption;
        }

        public string FieldName { get; set; }

        public string Caption { get; set; }
    }
}
