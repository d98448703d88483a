// Stand-in for the host program's report API, which the host hands to its report plug-ins.
// Written from the plug-in's calls: only the members that it uses.
namespace Illumina.BeadStudio.Reports
{
    /// <summary>
    /// Base class of a report plug-in that the host loads and lists.
    /// </summary>
    public abstract class ReportPluginGX
    {
        public abstract void GenerateReport(IReportInformationGX reportData);

        /// <summary>
        /// The settings object that the host shows in its property grid.
        /// </summary>
        public abstract object ReportProperties { get; set; }

        public abstract string Name { get; }
        public abstract string Author { get; }
        public abstract string Company { get; }
        public abstract string Version { get; }
        public abstract string CreateDate { get; }
    }

    /// <summary>
    /// What the host hands to a report: the chosen report file, the samples and their data.
    /// </summary>
    public interface IReportInformationGX
    {
        string Filename { get; }
        int NumberOfSamples { get; }
        string Manifest { get; }
        IBeadStudioTable GetTableInformation();
        void UpdateProgressMessage(string message);
        void UpdateProgressPercent(int percent);
    }

    /// <summary>
    /// The host's data tables: plain columns, and a super column per sample that holds its sub columns.
    /// A missing column gives -1.
    /// </summary>
    public interface IBeadStudioTable
    {
        int ColumnIndex(string tableName, string columnName);

        /// <summary>The column's values, one a row, as string[].</summary>
        object ColumnValue(string tableName, int columnIndex);

        int SubColIndex(string tableName, string subColumnName);
        string[] SuperColumnNames(string tableName);
        int SuperColumnIndex(string tableName, string superColumnName);

        /// <summary>The sub column's values for one super column, one a row, as float[].</summary>
        object SubColumnValue(string tableName, int superColumnIndex, int subColumnIndex);

        int NumberOfRows(string tableName);
    }
}
