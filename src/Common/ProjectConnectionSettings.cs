/*
 * Project settings that hold only a default-initialized log field mapping section.
 */
namespace Common
{
    public class ProjectConnectionSettings
    {
        public LogFieldsMappingSettings LogFieldsMapping { get; set; } = new LogFieldsMappingSettings();
    }
}
