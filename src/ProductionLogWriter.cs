/*
 * Appends one ROW entry per call to an XML print log whose path comes from the project's log
 * settings, creating the folder and file when absent. The row carries the user name and, for each
 * mapping item marked for export, the grid cell value, description, print time and any print error
 * message. The whole document is loaded, extended in memory and saved back on each call.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Common;

namespace ProductionPrintLog
{
    public class ProductionLogWriter
    {
        /// <summary>
        /// Supplies the enable flag, the base log path and the field mappings read by WriteEntry.
        /// </summary>
        ProjectConnectionSettings connSettings = null;
        string projectName = string.Empty;
        string userName = string.Empty;

        public ProductionLogWriter(string projectName, ProjectConnectionSettings projectConnectionSettings)
        {
            this.connSettings = projectConnectionSettings;
            this.projectName = projectName;
        }

        /// <summary>
        /// A non-empty user name also changes the log file name, giving each user a separate file.
        /// </summary>
        public ProductionLogWriter(string projectName, string userName, ProjectConnectionSettings projectConnectionSettings)
        {
            this.connSettings = projectConnectionSettings;
            this.projectName = projectName;
            this.userName = userName;
        }

        /// <summary>
        /// Write log record
        /// </summary>
        public void WriteEntry(DataGridViewRow row, Exception printException)
        {
            // When logging is disabled nothing is touched on disk, not even the folder.
            if (!this.connSettings.LogFieldsMapping.EnableLogging)
                return;
            string logDir = Path.GetDirectoryName(connSettings.LogFieldsMapping.LogFileLocation);
            string logFileName = Path.GetFileNameWithoutExtension(connSettings.LogFieldsMapping.LogFileLocation);
            string logExtension = Path.GetExtension(connSettings.LogFieldsMapping.LogFileLocation);
            // For example, a location of C:\logs\print.xml with user op1 gives
            // C:\logs\print_op1.xml, while an empty user name keeps C:\logs\print.xml.
            string logFullName = Path.Combine(logDir, logFileName + (!string.IsNullOrEmpty(userName) ? "_" + userName : "" ) + logExtension);

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;

            //create folder if it not exists
            if (!string.IsNullOrEmpty(logDir) && !Directory.Exists(logDir))
            {
                // logDir is empty when the configured location has no folder part, and then the
                // file is resolved against the working directory.
                Directory.CreateDirectory(logDir);
            }

            if (!File.Exists(logFullName))
            {
                //create new file
                xmlDoc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\" ?><" + XmlConvert.EncodeName(projectName) + "/>");
            }
            else
            {
                xmlDoc.Load(logFullName);
            }

            XmlElement rowElement = xmlDoc.CreateElement("ROW");

            XmlAttribute userNameAttribute = xmlDoc.CreateAttribute("UserName");

            // Stays empty when the two-argument constructor was used.
            userNameAttribute.InnerText = userName;

            rowElement.Attributes.Append(userNameAttribute);

            xmlDoc.DocumentElement.AppendChild(rowElement);

            foreach (LogFieldsMappingItem item in connSettings.LogFieldsMapping.LogFieldsMapping.Values)
            {
                if (!item.ExportToLog)
                    continue;

                var columnElement = xmlDoc.CreateElement("COLUMN");
                var columnNameElement = xmlDoc.CreateElement("COLUMN_NAME");
                var columnDescriptionElement = xmlDoc.CreateElement("COLUMN_DESCRIPTION");

                var columnValueElement = xmlDoc.CreateElement("COLUMN_VALUE");

                var printTimeElement = xmlDoc.CreateElement("PRINT_TIME");
                var printExceptionElement = xmlDoc.CreateElement("PRINT_EXCEPTION");

                rowElement.AppendChild(columnElement);
                // A PRINT_EXCEPTION element is added beside every exported COLUMN and stays empty
                // when printException is null.
                rowElement.AppendChild(printExceptionElement);

                columnElement.AppendChild(columnNameElement);
                columnElement.AppendChild(columnDescriptionElement);
                columnElement.AppendChild(columnValueElement);

                columnElement.AppendChild(printTimeElement);

                columnNameElement.InnerText = item.ColumnName;
                columnDescriptionElement.InnerText = item.ColumnDescription;
                // The cell is looked up by the mapped column name, and a null cell value becomes
                // an empty string.
                columnValueElement.InnerText = Convert.ToString(row.Cells[item.ColumnName].Value);
                printTimeElement.InnerText = DateTime.Now.ToString();

                if (printException != null)
                {
                    printExceptionElement.InnerText = printException.Message;
                }
            }

            // Overwrites the file with the full document, including all earlier rows.
            xmlDoc.Save(logFullName);
        }
    }
}
