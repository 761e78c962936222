/*
 * Logs one print entry per serial argument. It builds settings and a two-column grid that match
 * the mapped fields, then passes each newly added row to a single production log writer with no
 * print error.
 */
using System.Windows.Forms;
using Common;
using ProductionPrintLog;

namespace Example
{
    // Does the print program's part: arguments LOG_FILE USER SERIAL...
    class Program
    {
        static void Main(string[] args)
        {
            ProjectConnectionSettings settings = new ProjectConnectionSettings();
            settings.LogFieldsMapping.EnableLogging = true;
            settings.LogFieldsMapping.LogFileLocation = args[0];
            // Serial is exported to the log, while Copies stays mapped but is not exported.
            settings.LogFieldsMapping.LogFieldsMapping["Serial"] = new LogFieldsMappingItem { ColumnName = "Serial", ColumnDescription = "Serial number", ExportToLog = true };
            settings.LogFieldsMapping.LogFieldsMapping["Copies"] = new LogFieldsMappingItem { ColumnName = "Copies", ColumnDescription = "Copies", ExportToLog = false };

            DataGridView grid = new DataGridView();
            grid.Columns.Add("Serial", "Serial");
            grid.Columns.Add("Copies", "Copies");

            ProductionLogWriter writer = new ProductionLogWriter("Labels", args[1], settings);
            // Arguments from index 2 on are serials, and each one gets a row with copies fixed at
            // 1.
            for (int i = 2; i < args.Length; i++)
            {
                writer.WriteEntry(grid.Rows[grid.Rows.Add(args[i], 1)], null);
            }
        }
    }
}
