/*
 * One grid column's log mapping: its name, its description and an export flag.
 */
namespace Common
{
    public class LogFieldsMappingItem
    {
        public string ColumnName { get; set; } = string.Empty;

        public string ColumnDescription { get; set; } = string.Empty;

        public bool ExportToLog { get; set; }
    }
}
