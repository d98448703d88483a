// Stand-in for the host program that loads report plug-ins: it does the host's part and no more.
// It creates the plug-in from its folder, applies settings as the host's property grid does, serves
// the samples' data read from a tab-delimited table file, and runs the report.
// Start: ReportHost.exe <table file> <manifest> <report file> [Name=Value ...]
using Illumina.BeadStudio.Reports;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace ReportHost
{
    public static class Host
    {
        public const string TableName = "Sample Probe Profile";

        static void Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("Usage: ReportHost.exe <table file> <manifest> <report file> [Name=Value ...]");
                Environment.Exit(2);
            }

            ReportPluginGX plugin = LoadPlugin();
            Console.WriteLine("Loaded: " + string.Join(" | ", plugin.Name, plugin.Author, plugin.Company, plugin.Version, plugin.CreateDate));

            for (int ia = 3; ia < args.Length; ia++)
            {
                ApplySetting(plugin.ReportProperties, args[ia]);
            }

            string reportFile = Path.GetFullPath(args[2]);
            plugin.GenerateReport(new ReportInformation(reportFile, args[1], new TableFile(TableName, args[0])));
            Console.WriteLine("Report done: " + reportFile);
        }

        /// <summary>
        /// The plug-in folder under a startup folder.
        /// </summary>
        public static string PluginFolder(string startupFolder)
        {
            return Path.Combine(startupFolder, "Modules", "BSGX", "ReportPlugins", "EvmeNiaReportLibrary");
        }

        /// <summary>
        /// Creates the report plug-in found in the plug-in folder under the startup folder.
        /// </summary>
        public static ReportPluginGX LoadPlugin()
        {
            string folder = PluginFolder(Application.StartupPath);
            foreach (string dll in Directory.GetFiles(folder, "*.dll"))
            {
                foreach (Type type in Assembly.LoadFrom(dll).GetTypes())
                {
                    if (type.IsSubclassOf(typeof(ReportPluginGX)) && !type.IsAbstract)
                    {
                        return (ReportPluginGX)Activator.CreateInstance(type);
                    }
                }
            }
            throw new FileNotFoundException("No report plug-in in " + folder);
        }

        /// <summary>
        /// Sets one browsable setting from "Name=Value" through the property's converter, as a property grid does.
        /// </summary>
        public static void ApplySetting(object settings, string nameValue)
        {
            int eq = nameValue.IndexOf('=');
            PropertyDescriptor property = eq < 0 ? null : TypeDescriptor.GetProperties(settings, new Attribute[] { BrowsableAttribute.Yes })[nameValue.Substring(0, eq)];
            if (property == null)
            {
                throw new ArgumentException("Not a browsable setting: " + nameValue);
            }
            property.SetValue(settings, property.Converter.ConvertFromInvariantString(nameValue.Substring(eq + 1)));
        }
    }

    /// <summary>
    /// The report's data as the host hands it in; progress goes to the console.
    /// </summary>
    public class ReportInformation : IReportInformationGX
    {
        private readonly TableFile table;

        public ReportInformation(string filename, string manifest, TableFile table)
        {
            Filename = filename;
            Manifest = manifest;
            this.table = table;
        }

        public string Filename { get; private set; }
        public string Manifest { get; private set; }
        public int NumberOfSamples { get { return table.SuperColumnNames(Host.TableName).Length; } }
        public IBeadStudioTable GetTableInformation() { return table; }
        public void UpdateProgressMessage(string message) { Console.WriteLine("Progress: " + message); }
        public void UpdateProgressPercent(int percent) { Console.WriteLine("Progress: " + percent + "%"); }
    }

    /// <summary>
    /// A table read from a tab-delimited file. The first line names the columns: plain columns by
    /// name, a sample's columns as "sample.sub column". Each further line is one row. The samples are
    /// the super columns, in file order.
    /// </summary>
    public class TableFile : IBeadStudioTable
    {
        private readonly string name;
        private readonly string[] header;
        private readonly List<string> columns = new List<string>();
        private readonly List<string> superColumns = new List<string>();
        private readonly List<string> subColumns = new List<string>();
        private readonly List<string[]> rows = new List<string[]>();

        public TableFile(string tableName, string path)
        {
            name = tableName;
            string[] lines = File.ReadAllLines(path);
            header = lines[0].Split('\t');
            foreach (string column in header)
            {
                int dot = column.LastIndexOf('.');
                if (dot < 0)
                {
                    columns.Add(column);
                    continue;
                }
                if (!superColumns.Contains(column.Substring(0, dot))) superColumns.Add(column.Substring(0, dot));
                if (!subColumns.Contains(column.Substring(dot + 1))) subColumns.Add(column.Substring(dot + 1));
            }
            for (int ia = 1; ia < lines.Length; ia++)
            {
                if (lines[ia].Length > 0) rows.Add(lines[ia].Split('\t'));
            }
        }

        public int ColumnIndex(string tableName, string columnName) { Check(tableName); return columns.IndexOf(columnName); }
        public object ColumnValue(string tableName, int columnIndex) { return Values(tableName, columns[columnIndex]); }
        public int SubColIndex(string tableName, string subColumnName) { Check(tableName); return subColumns.IndexOf(subColumnName); }
        public string[] SuperColumnNames(string tableName) { Check(tableName); return superColumns.ToArray(); }
        public int SuperColumnIndex(string tableName, string superColumnName) { Check(tableName); return superColumns.IndexOf(superColumnName); }
        public int NumberOfRows(string tableName) { Check(tableName); return rows.Count; }

        public object SubColumnValue(string tableName, int superColumnIndex, int subColumnIndex)
        {
            string[] values = Values(tableName, superColumns[superColumnIndex] + "." + subColumns[subColumnIndex]);
            return Array.ConvertAll(values, value => float.Parse(value, CultureInfo.InvariantCulture));
        }

        private string[] Values(string tableName, string column)
        {
            Check(tableName);
            int index = Array.IndexOf(header, column);
            return rows.ConvertAll(row => row[index]).ToArray();
        }

        private void Check(string tableName)
        {
            if (tableName != name) throw new ArgumentException("No table named " + tableName);
        }
    }
}
