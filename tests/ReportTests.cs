using Illumina.BeadStudio.Reports;
using ReportHost;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace NexusExpInputReport.Tests
{
    // The plug-in's settings are static and shared by every instance in the process: the tests of this
    // one class run one at a time, and each sets back what it changed.
    public class ReportTests : IDisposable
    {
        private const string Manifest = "HumanHT-12_V3_0_R2_11283641_A.bgx";
        /// <summary>
        /// The shipped dll, its settings file and the plug-in log all sit in this folder under the
        /// test runner's startup folder.
        /// </summary>
        private static readonly string PluginFolder = Host.PluginFolder(Application.StartupPath);

        /// <summary>
        /// A GUID makes each instance's folder unique, so report files from different tests never
        /// collide; Dispose deletes it recursively.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "nexus-tests-" + Guid.NewGuid().ToString("N"));
        private readonly Dictionary<string, object> changed = new Dictionary<string, object>();
        /// <summary>
        /// Not readonly: a test may replace it with a freshly loaded instance, and Dispose then
        /// restores settings through whichever instance is current.
        /// </summary>
        private ReportPluginGX plugin = Host.LoadPlugin();

        public ReportTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Settings are restored before the folder is deleted, so a failed delete still leaves
            // them put back.
            foreach (KeyValuePair<string, object> setting in changed)
            {
                Setting(setting.Key).SetValue(plugin.ReportProperties, setting.Value);
            }
            Directory.Delete(folder, true);
        }

        private PropertyDescriptor Setting(string name)
        {
            // Without an attribute filter, non-browsable settings such as NexusExePath are found
            // too, unlike Host.ApplySetting; an unknown name gives null and the caller's SetValue
            // or GetValue then throws.
            return TypeDescriptor.GetProperties(plugin.ReportProperties)[name];
        }

        private void Remember(string name)
        {
            // Only the first value is kept, so a setting changed twice still goes back to its
            // value from before the test.
            if (!changed.ContainsKey(name)) changed[name] = Setting(name).GetValue(plugin.ReportProperties);
        }

        private void Set(string name, object value)
        {
            Remember(name);
            Setting(name).SetValue(plugin.ReportProperties, value);
        }

        private string WriteTable()
        {
            string table = Path.Combine(folder, "probes.txt");
            // The header's "sample.sub" columns give the samples A1 and B2, each with AVG_Signal
            // and Detection Pval; TargetID and PROBE_ID are plain columns.
            File.WriteAllLines(table, new[] {
                "TargetID\tPROBE_ID\tA1.AVG_Signal\tA1.Detection Pval\tB2.AVG_Signal\tB2.Detection Pval",
                "GAPDH\tILMN_1\t10452.5\t0\t9876.25\t0.01",
                "XIST\tILMN_2\t95.5\t0.5\t4021.75\t0" });
            return table;
        }

        /// <summary>Runs a report on the given table, or a two-sample one; returns the report file's path without its extension.</summary>
        private string Report(string manifest = Manifest, string table = null)
        {
            // A test that already recorded LaunchNexus, by setting it or by remembering it, keeps
            // its own value; all others never start the external program.
            if (!changed.ContainsKey("LaunchNexus")) Set("LaunchNexus", false);
            // The report file is Run1.csv, and the plug-in's other outputs share the Run1 stem
            // that this method returns.
            plugin.GenerateReport(new ReportInformation(Path.Combine(folder, "Run1.csv"), manifest, new TableFile(Host.TableName, table ?? WriteTable())));
            return Path.Combine(folder, "Run1");
        }

        [Fact]
        public void HostCreatesPluginFromItsFolderWithShippedSettings()
        {
            Assert.Equal(new[] { "Nexus Expression Input Report", "", "EvmeNia, Inc.", "1.0.0", "11 Aug 2009" },
                new[] { plugin.Name, plugin.Author, plugin.Company, plugin.Version, plugin.CreateDate });
            // The shipped file's empty values keep the built-in defaults.
            Assert.Equal("_nexus_descriptor", Setting("NexusDescriptorFileSuffix").GetValue(plugin.ReportProperties));
            Assert.Equal(true, Setting("LaunchNexus").GetValue(plugin.ReportProperties));
        }

        /// <summary>Runs the host stand-in in a folder of its own, with the given settings file beside the plug-in.</summary>
        private int RunHost(string config, out string output)
        {
            // The copied exe computes this same plug-in folder from its own startup path, so the
            // new process finds only the copied dll and this test's settings file.
            string plugins = Host.PluginFolder(folder);
            Directory.CreateDirectory(plugins);
            File.Copy(Path.Combine(Application.StartupPath, "ReportHost.exe"), Path.Combine(folder, "ReportHost.exe"));
            File.Copy(Path.Combine(PluginFolder, "NexusExpInputReport.dll"), Path.Combine(plugins, "NexusExpInputReport.dll"));
            // With config null no settings file exists, the case the theory expects to end in
            // NullReferenceException.
            if (config != null) File.WriteAllText(Path.Combine(plugins, "NexusExpInputReport.dll.config"), config);

            // No Name=Value arguments are passed, so only the settings file decides the plug-in's
            // settings.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(folder, "ReportHost.exe") + "\" \"" + WriteTable() + "\" " + Manifest + " \"" + Path.Combine(folder, "Run1.csv") + "\"");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            using (Process host = Process.Start(start))
            {
                // Both streams are joined so the type initializer's exception text can be searched
                // and shown on failure.
                output = host.StandardOutput.ReadToEnd() + host.StandardError.ReadToEnd();
                host.WaitForExit();
                return host.ExitCode;
            }
        }

        /// <summary>The shipped settings file with the given keys and values set.</summary>
        private static string ShippedConfig(params string[] keysAndValues)
        {
            string config = File.ReadAllText(Path.Combine(PluginFolder, "NexusExpInputReport.dll.config"));
            for (int ia = 0; ia < keysAndValues.Length; ia += 2)
            {
                // Keys and values come in pairs, key at even index; only a key whose value is
                // empty in the shipped file changes, e.g. ("LaunchNexus", "yes") turns value=""
                // into value="yes".
                config = config.Replace("key=\"" + keysAndValues[ia] + "\" value=\"\"", "key=\"" + keysAndValues[ia] + "\" value=\"" + keysAndValues[ia + 1] + "\"");
            }
            return config;
        }

        [Theory]
        [InlineData(false, "NullReferenceException")]
        [InlineData(true, "FormatException")]
        public void PluginCannotBeCreatedWithoutValidSettingsFile(bool withFile, string cause)
        {
            string output;
            // The file's "yes" cannot become a boolean, so the plug-in type fails to initialize
            // with a FormatException inside.
            Assert.NotEqual(0, RunHost(withFile ? ShippedConfig("LaunchNexus", "yes") : null, out output));
            Assert.Contains("TypeInitializationException: The type initializer for 'NexusExpInputReport.NexusExpInputReport' threw an exception. ---> System." + cause, output);
        }

        [Fact]
        public void SettingsFileValueReplacesDefault()
        {
            string output;
            // With the suffix "_arrays", the descriptor becomes Run1_arrays.txt beside the report
            // file.
            Assert.Equal(0, RunHost(ShippedConfig("LaunchNexus", "false", "NexusDescriptorFileSuffix", "_arrays"), out output));
            Assert.True(File.Exists(Path.Combine(folder, "Run1_arrays.txt")), output);
        }

        [Fact]
        public void HostChangesBrowsableSettingsAndTheyHoldForNextReport()
        {
            object settings = plugin.ReportProperties;
            Assert.Equal(new[] { "ArrayTypes", "FactorColumns", "LaunchNexus" },
                TypeDescriptor.GetProperties(settings, new Attribute[] { BrowsableAttribute.Yes }).Cast<PropertyDescriptor>().Select(p => p.Name).OrderBy(n => n));
            Remember("FactorColumns");
            Remember("LaunchNexus");
            // " Tissue,, Age " goes through the property's converter as the host's grid would.
            Host.ApplySetting(settings, "FactorColumns= Tissue,, Age ");
            Host.ApplySetting(settings, "LaunchNexus=False");
            Assert.Equal(false, Setting("LaunchNexus").GetValue(settings));

            // A new instance still sees the changed values, which shows they outlast the instance
            // that was changed.
            plugin = Host.LoadPlugin();
            // Factor names are trimmed and empty ones dropped.
            Assert.Equal("Array\tChannel 1 Sample\tFile\tFactor:Tissue\tFactor:Age", File.ReadAllLines(Report() + "_nexus_descriptor.txt")[1]);
        }

        [Fact]
        public void DataFileHoldsHeaderAndEachSamplesSignalAndPval()
        {
            // Each data row ends with a tab, the table's dots become colons, and PROBE_ID is
            // written as ProbeID.
            Assert.Equal(new[] {
                "[Header]",
                "BSGX Version\tUnknown",
                "Report Date\t" + DateTime.Today.ToString("MM-dd-yyyy") + " 0:0 AM",
                "Content\t" + Manifest,
                "Num Samples\t2",
                "",
                "[Sample Probe Profile]",
                "TargetID\tProbeID\tA1:AVG_Signal\tA1:Detection Pval\tB2:AVG_Signal\tB2:Detection Pval",
                "GAPDH\tILMN_1\t10452.5\t0\t9876.25\t0.01\t",
                "XIST\tILMN_2\t95.5\t0.5\t4021.75\t0\t" }, File.ReadAllLines(Report() + "_nexus_input_0.txt"));
            // A sub column absent from the table is left out of each row.
            string table = Path.Combine(folder, "signal.txt");
            // This one-sample table has no Detection Pval, and index 8 below is its first data row
            // after the header block.
            File.WriteAllLines(table, new[] { "TargetID\tPROBE_ID\tA1.AVG_Signal", "GAPDH\tILMN_1\t10452.5" });
            Assert.Equal("GAPDH\tILMN_1\t10452.5\t", File.ReadAllLines(Report(Manifest, table) + "_nexus_input_0.txt")[8]);
        }

        [Theory]
        [InlineData("Ref-8,HumanRef-8_V3", "HumanRef-8_V3_0_R1_11282963_A.bgx", "Ref-8")]
        [InlineData("HumanHT-12_V3_0_R2", "MouseWG-6_V2_0_R1_11278593_A.bgx", "MouseWG-6_V2")]
        public void DescriptorNamesArrayTypeAndPointsEachSampleAtDataFile(string arrayTypes, string manifest, string arrayType)
        {
            // The first listed name contained in the manifest wins; with none, the manifest's first 12 characters.
            Set("ArrayTypes", arrayTypes);
            // Both samples point at the same single data file, named from the returned stem.
            string report = Report(manifest);
            Assert.Equal(new[] {
                "File Type:\tIllumina\tArray Type:\tIllumina/" + arrayType,
                "Array\tChannel 1 Sample\tFile\tFactor:Gender\tFactor:Genotype",
                "A1\tA1\t" + report + "_nexus_input_0.txt\t",
                "B2\tB2\t" + report + "_nexus_input_0.txt\t" }, File.ReadAllLines(report + "_nexus_descriptor.txt"));
        }

        [Fact]
        public void ReportFileHoldsSettingsSummary()
        {
            Set("FactorColumns", "Tissue");
            string report = Report();
            string cover = File.ReadAllText(report + ".csv");
            // The cover page puts each label and its value on separate lines joined by "\n".
            Assert.Contains("Source Data Directory:\n" + report + "\n", cover);
            Assert.Contains("Descriptor File Suffix:\n_nexus_descriptor\n", cover);
            Assert.Contains("Factor Columns:\nTissue\n", cover);
        }

        [Fact]
        public void LaunchStartsNexusInItsHomeWithProjectAndDescriptor()
        {
            string record = Path.Combine(folder, "launched.txt");
            string script = Path.Combine(folder, "nexus.sh");
            // The script records its working folder and arguments to a .part file, then renames
            // it, so the poll below never reads a half-written record.
            File.WriteAllText(script, "#!/bin/sh\n{ pwd; printf '%s\\n' \"$@\"; } > \"" + record + ".part\"\nmv \"" + record + ".part\" \"" + record + "\"\n");
            Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
            Set("LaunchNexus", true);
            Set("NexusExePath", script);
            Set("NexusHomeDirectory", folder);

            string report = Report();
            // Polls up to 100 times at 100 ms, about ten seconds, as the report may return before
            // the started script has written its record.
            for (int wait = 0; wait < 100 && !File.Exists(record); wait++) Thread.Sleep(100);
            Assert.Equal(new[] { folder, "--newproject=C:\\NexusExpUserData\\Run1_nexus_illumina_projects", "--arrays=" + report + "_nexus_descriptor.txt" },
                File.ReadAllLines(record));
        }

        [Fact]
        public void LogGetsEachStepOnlyWhenEnabled()
        {
            // The log lives beside the plug-in and is deleted first, so its lines come only from
            // this test; each line's text after the first ": " is compared.
            string log = Path.Combine(PluginFolder, "plugin_log.txt");
            File.Delete(log);
            Report();
            Assert.Equal(new[] { "===============================", "Starting Nexus Plugin Report...", "Generating Nexus data files...",
                "Generating sample descriptor file...", "Number of samples: 2", "Generating cover page...", "End Nexus Plugin Report" },
                File.ReadAllLines(log).Select(line => line.Substring(line.IndexOf(": ") + 2)));

            Set("LoggingEnabled", false);
            Report();
            // Still seven lines: with logging off the second report appended nothing.
            Assert.Equal(7, File.ReadAllLines(log).Length);
        }
    }
}
