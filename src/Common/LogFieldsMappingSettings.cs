/*
 * Groups the logging switch, the log file path and the per-column mappings that are handed to the
 * production log writer through project settings.
 */
using System.Collections.Generic;

namespace Common
{
    public class LogFieldsMappingSettings
    {
        public bool EnableLogging { get; set; }

        public string LogFileLocation { get; set; } = string.Empty;

        /// <summary>
        /// Mapped fields keyed by column name
        /// </summary>
        public Dictionary<string, LogFieldsMappingItem> LogFieldsMapping { get; set; } = new Dictionary<string, LogFieldsMappingItem>();
    }
}
