/*
 * Checks ProductionLogWriter against real XML files in a per-test temp folder. Settings always
 * exports Serial and exports Copies only when asked. Row adds rows to a shared grid and creates
 * its columns on first use. Each test writes entries, reads the file back with XPath, and Dispose
 * removes the folder.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Common;
using Xunit;

namespace ProductionPrintLog.Tests
{
    public class ProductionLogWriterTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own folder name and
        /// grid, and nothing here creates the folder.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        readonly DataGridView grid = new DataGridView();

        ProjectConnectionSettings Settings(bool enableLogging, bool exportCopies)
        {
            ProjectConnectionSettings settings = new ProjectConnectionSettings();
            settings.LogFieldsMapping.EnableLogging = enableLogging;
            settings.LogFieldsMapping.LogFileLocation = Path.Combine(folder, "prod.xml");
            settings.LogFieldsMapping.LogFieldsMapping["Serial"] = new LogFieldsMappingItem { ColumnName = "Serial", ColumnDescription = "Serial number", ExportToLog = true };
            settings.LogFieldsMapping.LogFieldsMapping["Copies"] = new LogFieldsMappingItem { ColumnName = "Copies", ColumnDescription = "Copies", ExportToLog = exportCopies };
            return settings;
        }

        DataGridViewRow Row(object serial, object copies)
        {
            if (grid.Columns.Count == 0)
            {
                // Columns are added once per grid, and turning off the placeholder new row keeps
                // only the rows added here.
                grid.AllowUserToAddRows = false;
                grid.Columns.Add("Serial", "Serial");
                grid.Columns.Add("Copies", "Copies");
            }
            return grid.Rows[grid.Rows.Add(serial, copies)];
        }

        public void Dispose()
        {
            // This check is needed because some tests never create the folder.
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        static XmlDocument Load(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            return doc;
        }

        [Fact]
        public void WriteEntry_AppendsOneRowPerPrintToTheUsersLog()
        {
            ProductionLogWriter writer = new ProductionLogWriter("Labels", "anna", Settings(true, true));

            writer.WriteEntry(Row("S-1", 2), null);
            writer.WriteEntry(Row("S-2", 3), new Exception("printer offline"));

            // With a user given, the test expects prod.xml to become prod_anna.xml and both
            // entries to land in that one file.
            XmlDocument doc = Load(Path.Combine(folder, "prod_anna.xml"));
            XmlNodeList rows = doc.SelectNodes("/Labels/ROW[@UserName='anna']");
            Assert.Equal(2, rows.Count);
            // XPath indexes start at 1, so COLUMN[1] is the first mapped column, Serial.
            Assert.Equal("Serial", rows[1].SelectSingleNode("COLUMN[1]/COLUMN_NAME").InnerText);
            Assert.Equal("Serial number", rows[1].SelectSingleNode("COLUMN[1]/COLUMN_DESCRIPTION").InnerText);
            Assert.Equal("S-2", rows[1].SelectSingleNode("COLUMN[1]/COLUMN_VALUE").InnerText);
            // A null exception is expected to give an empty PRINT_EXCEPTION element, not a missing
            // one.
            Assert.Equal("", rows[0].SelectSingleNode("PRINT_EXCEPTION").InnerText);
            Assert.Equal("printer offline", rows[1].SelectSingleNode("PRINT_EXCEPTION").InnerText);
        }

        [Fact]
        public void WriteEntry_WithoutUser_WritesTheConfiguredFileWithExportedColumnsOnly()
        {
            // Copies is mapped with ExportToLog false and Serial's value is null, so the test
            // expects one column with an empty value.
            new ProductionLogWriter("Labels", Settings(true, false)).WriteEntry(Row(null, 1), null);

            XmlNodeList columns = Load(Path.Combine(folder, "prod.xml")).SelectNodes("/Labels/ROW/COLUMN");
            Assert.Equal(1, columns.Count);
            Assert.Equal("Serial", columns[0].SelectSingleNode("COLUMN_NAME").InnerText);
            Assert.Equal("", columns[0].SelectSingleNode("COLUMN_VALUE").InnerText);
        }

        [Fact]
        public void WriteEntry_StartsANewLogForABareFileNameAndAnyProjectName()
        {
            ProjectConnectionSettings settings = Settings(true, true);
            settings.LogFieldsMapping.LogFileLocation = "prod.xml";
            string cwd = Environment.CurrentDirectory;
            // Pointing the working directory at the temp folder makes the bare file name land
            // there, and the finally block restores it afterwards.
            Environment.CurrentDirectory = Directory.CreateDirectory(folder).FullName;
            try
            {
                new ProductionLogWriter("2 Labels", settings).WriteEntry(Row("S-1", 1), null);
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }

            // "2 Labels" is not a valid XML name, so the expected root is its XmlConvert-style
            // encoding: the leading 2 becomes _x0032_ and the space becomes _x0020_.
            Assert.Equal(1, Load(Path.Combine(folder, "prod.xml")).SelectNodes("/_x0032__x0020_Labels/ROW").Count);
        }

        [Fact]
        public void WriteEntry_WithLoggingDisabled_WritesNothing()
        {
            new ProductionLogWriter("Labels", "anna", Settings(false, true)).WriteEntry(Row("S-1", 1), null);

            // Settings never creates the folder, so its absence shows that no file was written.
            Assert.False(Directory.Exists(folder));
        }
    }
}
