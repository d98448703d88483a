/*
 * Writes input files for an external expression-analysis program from the host's "Sample Probe
 * Profile" table, then may launch that program on them. GenerateReport runs the steps in a fixed
 * order: a tab-separated data file of per-sample signal and detection p-values, then a sample
 * descriptor file that points at that data file, then a plain-text cover page written to the
 * host's own report path. Every output path is built from the host report filename minus its
 * extension plus a configured suffix. Settings come from a single static properties object loaded
 * from the plugin DLL's .config file and shared by all instances.
 */
using Illumina.BeadStudio.Reports;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;

namespace NexusExpInputReport
{
    /// <summary>
    /// Report plugin that writes Nexus Expression input and sample descriptor files
    /// </summary>
    public class NexusExpInputReport : ReportPluginGX
    {
        /// <summary>
        /// Built once when the type is first used, so a missing config file fails the first use of
        /// this class rather than a single report; every instance reads and edits this same object.
        /// </summary>
        private static NexusExpInputReportProperties properties = new NexusExpInputReportProperties();

        /// <summary>
        /// Set at the start of GenerateReport; getArrayType, GetNexusDescripterFilePath and
        /// GetReportName read this field, not a parameter, so they need it set first.
        /// </summary>
        private IReportInformationGX reportData;

        private string inputfile;
        private string annotationFile;
        private string delimiter;
        private string finalReportFilename;
        /// <summary>
        /// Grows by one path per GenerateNexusInputFiles call and is never cleared, so a reused
        /// instance keeps earlier paths.
        /// </summary>
        private ArrayList nexusInputFiles;  // Array of input filenames


        /// <summary>
        /// Constructor
        /// </summary>
        public NexusExpInputReport()
        {
            nexusInputFiles = new ArrayList();
        }

        /// <summary>
        /// Generates an sample report - detailed
        /// </summary>
        /// <param name="reportData"></param>
        public override void GenerateReport(IReportInformationGX reportData)
        {
            log("===============================");
            log("Starting Nexus Plugin Report...");

            // Save reportData for later access by other routines
            this.reportData = reportData;

            // Generate Nexus input files
            log("Generating Nexus data files...");
            // The data file is written before the descriptor because the descriptor's File column
            // names this same path.
            GenerateNexusInputFiles( reportData );

            // Generate Nexus descriptor file
            log("Generating sample descriptor file...");
            // Needs this.reportData already assigned above, since the descriptor path and array
            // type are read from the field.
            GenerateSampleDesciptorFile( reportData );

            // Write the host's report file
            log("Generating cover page...");
            GenerateCoverPage( reportData );

            // Launching needs both the setting turned on and the configured executable path to
            // exist; with the setting off, neither branch runs and no message appears.
            if ( properties.LaunchNexus && File.Exists(properties.NexusExePath) )
            {
                log("Begin Nexus launch...");

                // Run Nexus Expression

                ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
                startInfo.RedirectStandardOutput = false;
                startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                // With shell execution the working directory set below is where the program
                // starts; output redirection must stay off in this mode.
                startInfo.UseShellExecute = true;

                log("--Nexus Home Dir: " + properties.NexusHomeDirectory);
                startInfo.WorkingDirectory = properties.NexusHomeDirectory;

                log("--Nexus Filename: " + properties.NexusExePath);
                startInfo.FileName = properties.NexusExePath;

                // Example: report "D:\runs\Run1.csv", project directory "D:\proj" and project
                // suffix "_p" give --newproject="D:\proj\Run1_p" and --arrays pointing at the
                // descriptor path, both quoted so spaces survive.
                string arguments = "--newproject=\"" + properties.NexusProjectDirectory + "\\" + GetReportName() + properties.NexusProjectNameSuffix + "\" --arrays=\"" + GetNexusDescripterFilePath() + "\"";
                log("--Nexus Args: " + arguments);
                startInfo.Arguments = arguments;

                // Perform launch
                log("--Perform Nexus launch...");
                // Start does not wait for the launched program, so the report returns as soon as
                // it is started.
                System.Diagnostics.Process.Start(startInfo);
            }
            else if ( properties.LaunchNexus && !File.Exists(properties.NexusExePath) )
            {
                // Only a warning is shown; the files written above stay in place and the method
                // carries on to its end log line.
                MessageBox.Show("Please verify the path to Nexus Copy Number is correct. You can\nupdate the location in NexusExpInputReport.dll.config.\nPleae refer the to Nexus Copy Number Plugin Report documentation\nfor details.","Unable to launch Nexus Copy Number",MessageBoxButtons.OK,MessageBoxIcon.Warning);
            }

            log("End Nexus Plugin Report");
        }

        public void GenerateCoverPage( IReportInformationGX reportData )
        {
            // Opened with append false, so the host's report file is replaced by this cover page.
            using (TextWriter writer = new StreamWriter(reportData.Filename, false))
            {
                // Like every path builder here, this needs a dot in the filename; with none,
                // LastIndexOf gives -1 and Substring throws.
                int pos = reportData.Filename.LastIndexOf(".");
                System.Text.StringBuilder coverpageInfo = new System.Text.StringBuilder();

                coverpageInfo.Append("===============================================================\n");
                coverpageInfo.Append(" OVERVIEW\n");
                coverpageInfo.Append("===============================================================\n");
                coverpageInfo.Append("The Nexus Copy Number Input Report (descriptor, input and probe files) has\nbeen created in the BeadStudio project directory.  Additional \nreport settings are included below.  If you chose to create a \nprobe file, you need to update the Nexus Copy Number probemappings.txt file. \nPlease consult the Nexus Copy Number documentation for additional information.\n" );
                coverpageInfo.Append("\n" );

                coverpageInfo.Append("===============================================================\n");
                coverpageInfo.Append(" REPORT SETTINGS\n");
                coverpageInfo.Append("===============================================================\n");
                // Prints the report path with its extension cut off, which is the common stem of
                // every file this plugin writes.
                coverpageInfo.Append("Nexus Copy Number Source Data Directory:\n" + reportData.Filename.Substring(0,pos) );
                coverpageInfo.Append("\nNexus Copy Number Project Directory:\n" + properties.NexusProjectDirectory );
                coverpageInfo.Append("\nNexus Copy Number Descriptor File Suffix:\n" + properties.NexusDescriptorFileSuffix );
                coverpageInfo.Append("\nNexus Copy Number Project File Suffix:\n" + properties.NexusProjectNameSuffix );
                coverpageInfo.Append("\nFactor Columns:\n" + properties.FactorColumns );
                coverpageInfo.Append("\n\n");

                coverpageInfo.Append("===============================================================\n");
                coverpageInfo.Append(" OTHER INFORMATION\n");
                coverpageInfo.Append("===============================================================\n");
                // Uses the current culture's default date-time format.
                coverpageInfo.Append("Date Created: " + Convert.ToString( System.DateTime.Now ) );
                coverpageInfo.Append("\n\n");

                writer.WriteLine( coverpageInfo.ToString() );
            }
        }

        /// <summary>
        /// Reads the TargetID and PROBE_ID columns plus each sample's AVG_Signal and Detection Pval
        /// sub-columns, then writes them row by row under an [Header] block and a [Sample Probe
        /// Profile] section.
        /// </summary>
        public void GenerateNexusInputFiles( IReportInformationGX reportData )
        {
            // One slot per sample; a slot stays null when its sub-column is absent, and the
            // writing loop then leaves that value out.
            float[][] sigData=new float[reportData.NumberOfSamples][];
            float[][] detPvalData=new float[reportData.NumberOfSamples][];
            string [] targetIDs=null;
            string [] probeIDs=null;

            reportData.UpdateProgressMessage("Writing input file");
            reportData.UpdateProgressPercent(50);

            int pos = reportData.Filename.LastIndexOf(".");
            // Example: "C:\data\Run1.csv" with suffix "_nexus_input" gives
            // "C:\data\Run1_nexus_input_0.txt"; GenerateSampleDesciptorFile rebuilds this same
            // string.
            string RepFileName = reportData.Filename.Substring(0, pos) + properties.FinalReportFileSuffix + "_0.txt";
            nexusInputFiles.Add(RepFileName);

            IBeadStudioTable beadStudioTable = reportData.GetTableInformation();
            // Must match the host's table name exactly; ColumnIndex and SubColIndex report -1 when
            // a column is not found.
            string tableName="Sample Probe Profile";

            //TargetID
            int colIndex = beadStudioTable.ColumnIndex(tableName, "TargetID");
            // A missing TargetID column leaves targetIDs null and drops that value from every row.
            if( colIndex != -1)
            {
                targetIDs = (string[])beadStudioTable.ColumnValue(tableName, colIndex);
            }
            colIndex = beadStudioTable.ColumnIndex(tableName, "PROBE_ID");
            if( colIndex != -1)
            {
                probeIDs = (string[])beadStudioTable.ColumnValue(tableName, colIndex);
            }

            for(int iaSamples=0;iaSamples < reportData.NumberOfSamples;iaSamples++)
            {
                colIndex = beadStudioTable.SubColIndex(tableName, "AVG_Signal");
                if( colIndex != -1)
                {
                    string[] superColNames = beadStudioTable.SuperColumnNames(tableName);
                    // Samples map to super-columns starting at the index of the first super-column
                    // name; if that index is 2, sample 0 reads super-column 2 and sample 1 reads
                    // super-column 3.
                    int superColOffset=beadStudioTable.SuperColumnIndex(tableName, superColNames[0]);
                    sigData[iaSamples] = (float[])beadStudioTable.SubColumnValue(tableName, iaSamples+superColOffset, colIndex);
                }
                colIndex = beadStudioTable.SubColIndex(tableName, "Detection Pval");
                if( colIndex != -1)
                {
                    string[] superColNames = beadStudioTable.SuperColumnNames(tableName);
                    int superColOffset=beadStudioTable.SuperColumnIndex(tableName, superColNames[0]);
                    detPvalData[iaSamples] = (float[])beadStudioTable.SubColumnValue(tableName, iaSamples+superColOffset, colIndex);
                }
            }

            using (TextWriter writer = new StreamWriter(RepFileName, false))
            {

                string contentstr="[Header]\n";
                contentstr+="BSGX Version\tUnknown\n";
                // DateTime.Today has no time part; the text in single quotes is written as a
                // literal.
                contentstr+="Report Date\t"+System.DateTime.Today.ToString("MM-dd-yyyy m:s 'AM'") + "\n";
                contentstr+="Content\t" + getManifestName(reportData) + "\n";
                contentstr+="Num Samples\t" + reportData.NumberOfSamples + "\n";
                writer.WriteLine(contentstr);

                writer.WriteLine("[Sample Probe Profile]");

                // Write header
                string head = "TargetID";

                head += "\tProbeID";

                for (int iaSamples = 0; iaSamples < reportData.NumberOfSamples;iaSamples++)
                {
                    // Each sample adds two header columns named "<super-column name>:AVG_Signal"
                    // and "<super-column name>:Detection Pval", in the same order the row loop
                    // writes values.
                    head += "\t" + beadStudioTable.SuperColumnNames(tableName)[iaSamples] + ":" + "AVG_Signal";
                    head += "\t" + beadStudioTable.SuperColumnNames(tableName)[iaSamples] + ":" + "Detection Pval";
                }
                writer.WriteLine(head);

                // Populate contents
                int NumberOfRows = beadStudioTable.NumberOfRows(tableName);

                // Every column array is indexed by row, so each must hold at least NumberOfRows
                // entries.
                for (int iaRows = 0; iaRows < NumberOfRows; iaRows++)
                {
                    string line = "";
                    if(targetIDs != null)
                    {
                        // Each value is followed by a tab, so every data row ends with a trailing
                        // tab.
                        line += targetIDs[iaRows] + "\t";
                    }
                    if(probeIDs != null)
                    {
                        line += probeIDs[iaRows] + "\t";
                    }

                    for (int iaSamples = 0; iaSamples < reportData.NumberOfSamples; iaSamples++)
                    {
                        if(sigData[iaSamples] != null)
                        {
                            // Floats are written with the current culture's default number format.
                            line += sigData[iaSamples][iaRows]+"\t";
                        }
                        if(detPvalData[iaSamples] != null)
                        {
                            line += detPvalData[iaSamples][iaRows]+"\t";
                        }
                    }

                    writer.WriteLine(line);
                }

            }   // End of TextWriter RepFileName

        }   // End of GenerateNexusInputFiles

        /// <summary>
        /// Writes a header line naming the array type, a column line with one Factor column per
        /// configured factor, then one line per sample giving its name, array name and data file
        /// path.
        /// </summary>
        public void GenerateSampleDesciptorFile( IReportInformationGX reportData )
        {
            IBeadStudioTable beadStudioTable = reportData.GetTableInformation();
            string tableName="Sample Probe Profile";

            string nexusDescripterFilePath = GetNexusDescripterFilePath();
            reportData.UpdateProgressMessage("Writing output to " + nexusDescripterFilePath );

            using (TextWriter writer = new StreamWriter(nexusDescripterFilePath, false))
            {

                string contentstr="File Type:\tIllumina\tArray Type:\tIllumina/" + getArrayType() +"\n";
                contentstr+="Array\tChannel 1 Sample\tFile";

                // Default " Gender,Genotype" trims to "Gender" and "Genotype", giving
                // "\tFactor:Gender\tFactor:Genotype"; empty tokens such as those from ",," are
                // skipped.
                string[] factTokens = GetValidFactors(properties.FactorColumns);
                for (int iaFactors = 0; iaFactors < factTokens.Length; iaFactors++)
                {
                    if(!factTokens[iaFactors].Equals(""))
                    {
                        contentstr+= ("\tFactor:" + factTokens[iaFactors]);
                    }
                }

                writer.WriteLine(contentstr);

                log("Number of samples: " + reportData.NumberOfSamples);

                //Sample names
                for (int iaSamples = 0; iaSamples < reportData.NumberOfSamples; iaSamples++)
                {
                    string sampName = beadStudioTable.SuperColumnNames(tableName)[iaSamples];
                    // Sample and array columns both take the sample's super-column name; the
                    // factor columns get no values.
                    string arrayName = beadStudioTable.SuperColumnNames(tableName)[iaSamples];

                    string line = sampName + "\t" + arrayName + "\t";

                    int pos = reportData.Filename.LastIndexOf(".");

                    // Must stay the same string as RepFileName in GenerateNexusInputFiles, or the
                    // descriptor points at a file that was not written.
                    line += reportData.Filename.Substring(0, pos) + properties.FinalReportFileSuffix + "_0.txt\t";

                    writer.WriteLine(line);
                }   // End of for loop over samples

            }   // End of TextWriter nexusDescripterFilePath
        }   // End of GenerateSampleDesciptorFile()

        /// <summary>
        /// Returns the first configured array type, in list order, that appears anywhere in the
        /// manifest name; for a manifest containing "HumanRef-8_V3" that token is returned. When no
        /// token matches, the first 12 characters of the manifest are used instead.
        /// </summary>
        private string getArrayType()
        {
            string[] tokens = properties.ArrayTypes.Split(new string[] { "," }, StringSplitOptions.None);

            for(int ia=0;ia<tokens.Length;ia++)
            {
                if(reportData.Manifest.IndexOf(tokens[ia]) != -1)
                {
                    return tokens[ia];
                }
            }

            return reportData.Manifest.Substring(0,12);
        }

        /// <summary>
        /// Returns the manifest name for the header's Content line; if reading it throws
        /// NullReferenceException, logs the error and returns the descriptor-style path built from
        /// the report filename.
        /// </summary>
        private string getManifestName( IReportInformationGX reportData )
        {
            string filename="";

            try
            {
                return reportData.Manifest;
            }
            catch(NullReferenceException ex)
            {
                log("Unable to use SNP Manifest for naming: " + ex.Message);
                log("Stack Trace:" + ex.ToString());

                int pos = reportData.Filename.LastIndexOf(".");
                filename = reportData.Filename.Substring(0, pos) + properties.NexusDescriptorFileSuffix + ".txt";
            }

            return filename;
        }

        private string getArrayId( int id )
        {
            return "0";
        }

        /// <summary>
        /// Splits on commas and trims each token; empty tokens are kept in the array and left for
        /// the caller to skip.
        /// </summary>
        private string[] GetValidFactors(string factorString)
        {
            string[] tokens = factorString.Split(new string[] { "," }, StringSplitOptions.None);
            for (int ia = 0; ia < tokens.Length; ia++)
            {
                tokens[ia] = tokens[ia].Trim();
            }

            return tokens;
        }

        private string GetNexusDescripterFilePath()
        {
            int pos = reportData.Filename.LastIndexOf(".");
            // Example: "C:\data\Run1.csv" with suffix "_nexus_descriptor" gives
            // "C:\data\Run1_nexus_descriptor.txt", beside the input file "C:\data\Run1_nexus_input_0.txt".
            return reportData.Filename.Substring(0,pos) + properties.NexusDescriptorFileSuffix + ".txt";
        }

        private string GetReportName()
        {
            // Filename without directory or extension, so "C:\data\Run1.csv" gives "Run1".
            return System.IO.Path.GetFileNameWithoutExtension(reportData.Filename);
        }

        #region ... Public properties

        public override object ReportProperties
        {
            // The setter discards its value; edits reach the plugin only through the object the
            // getter returns, which is the shared static instance.
            set {  }
            get {  return properties;  }
        }

        #endregion


        #region ... Support Classes

        [Browsable(false)]
        public override string ToString()
        {
            return "I am an object of Type: " + this.GetType().FullName;
        }


        /// <summary>
        /// Gets the report name
        /// </summary>
        /// <returns>The report name</returns>
        public override string Name
        {
            get
            {
                return "Nexus Expression Input Report";
            }
        }

        /// <summary>
        /// Gets the sample info filename suffix
        /// </summary>
        /// <returns>The sample info filename suffix</returns>
        [Browsable(false)]
        public string FilenameSuffixSampleInfo
        {
            get
            {
                return "Nexus_Expression_Input_Report.txt";
            }
        }

        /// <summary>
        /// Gets Author
        /// </summary>
        /// <returns>The value of the Author property</returns>
        [Browsable(false)]
        public override string Author
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Gets CompanyName
        /// </summary>
        /// <returns>The value of the Company property</returns>
        [Browsable(false)]
        public override string Company
        {
            get
            {
                return "EvmeNia, Inc.";
            }
        }

        /// <summary>
        /// Gets Version
        /// </summary>
        /// <returns>The value of the Version property</returns>
        [Browsable(false)]
        public override string Version
        {
            get
            {
                return "1.0.0";
            }
        }

        /// <summary>
        /// Gets CreateDate
        /// </summary>
        /// <returns>The value of the CreateDate property</returns>
        [Browsable(false)]
        public override string CreateDate
        {
            get
            {
                return "11 Aug 2009";
            }
        }

        #endregion

        /// <summary>
        /// Opens, appends one timestamped line and closes the log file for each message, so nothing
        /// is written while LoggingEnabled is false.
        /// </summary>
        private void log( string msg )
        {
            if(properties.LoggingEnabled)
            {
                string appPath = System.Windows.Forms.Application.StartupPath;
                // Makes sure the relative plugin-folder path is joined with a separator.
                if (!appPath.EndsWith("\\")) appPath=appPath + "\\";
                // AppendText creates the file if it is missing, but the plugin folder must already
                // exist.
                StreamWriter logfile = System.IO.File.AppendText(appPath + @"Modules\BSGX\ReportPlugins\EvmeNiaReportLibrary\plugin_log.txt");
                try
                {
                    string logLine = String.Format("{0:G}: {1}", System.DateTime.Now, msg);
                    logfile.WriteLine(logLine);
                }
                finally
                {
                    // Closing in finally releases the file handle even when the write throws.
                    logfile.Close();
                }
            }
        }

    }   // End of class NexusExpInputReport


    /// <summary>
    /// Holds the report settings, starting from the field defaults and overwritten by any non-empty
    /// value in the plugin DLL's config file.
    /// </summary>
    class NexusExpInputReportProperties
    {
        protected string nexusProjectDirectory="C:\\NexusExpUserData";
        protected string nexusDescriptorFileSuffix="_nexus_descriptor";
        protected string nexusProbeFileSuffix="_nexus_probe";
        protected string finalReportFileSuffix="_nexus_input";
        protected string factorColumns=" Gender,Genotype";
        protected bool createProbeFile=false;
        protected string dllFileName="NexusExpInputReport.dll";
        /// <summary>
        /// Key-value pairs from the config file's appSettings section; only SetProperties reads
        /// them.
        /// </summary>
        private KeyValueConfigurationCollection appSettings;
        private System.Configuration.Configuration config;
        protected string arrayTypes="DNAMethylation_OMA002,DNAMethylation_OMA003,Human6_V1,HumanHT-12_V3_0_R2,HumanRef-8_V2,HumanRef-8_V3,HumanWG-6_V2,HumanWG-6-v3,MouseRef-8_V2,MouseWG-6_V1_1_R3,MouseWG-6_V2_0_R1,RatRef-12_V1_0_R3";
        protected bool launchNexus=true;
        protected string nexusHomeDirectory="C:\\Program Files\\EvmeNia\\Nexus Expression";
        protected string nexusExePath="C:\\Program Files\\EvmeNia\\Nexus Expression\\run.bat";
        protected string nexusProjectNameSuffix="_nexus_illumina_projects";
        protected bool loggingEnabled=true;

        /// <summary>
        /// The config location is fixed relative to the host executable's startup folder; the
        /// constructor throws when the DLL itself is not at that path.
        /// </summary>
        public NexusExpInputReportProperties()
        {
            string appPath = Application.StartupPath;
            appPath = System.IO.Path.Combine(appPath, @"Modules\BSGX\ReportPlugins\EvmeNiaReportLibrary");

            appPath = System.IO.Path.Combine(appPath, dllFileName);
            if (System.IO.File.Exists(appPath))
            {
                // OpenExeConfiguration takes the DLL path and reads the ".config" file next to it.
                config = ConfigurationManager.OpenExeConfiguration(appPath);
                appSettings = config.AppSettings.Settings;
                SetProperties();
            }
            else
            {
                throw new Exception("Missing config file: " + appPath);
            }
        }

        /// <summary>
        /// Each key is read through the collection indexer, which gives null for a missing key, so
        /// every key listed here must appear in the config file; an empty value keeps the default.
        /// </summary>
        private void SetProperties()
        {
            if( ! String.IsNullOrEmpty(appSettings["NexusProjectDirectory"].Value) )
            {
                nexusProjectDirectory = appSettings["NexusProjectDirectory"].Value;
            }

            if( ! String.IsNullOrEmpty(appSettings["NexusDescriptorFileSuffix"].Value) )
            {
                nexusDescriptorFileSuffix = appSettings["NexusDescriptorFileSuffix"].Value;
            }

            if( ! String.IsNullOrEmpty(appSettings["FinalReportFileSuffix"].Value) )
            {
                finalReportFileSuffix = appSettings["FinalReportFileSuffix"].Value;
            }

            if( ! String.IsNullOrEmpty(appSettings["FactorColumns"].Value) )
            {
                factorColumns = appSettings["FactorColumns"].Value;
            }

            if( ! String.IsNullOrEmpty(appSettings["ArrayTypes"].Value) )
            {
                arrayTypes = appSettings["ArrayTypes"].Value;
            }

            if( ! String.IsNullOrEmpty(appSettings["LaunchNexus"].Value) )
            {
                // Boolean.Parse accepts only "true" or "false" in any letter case and throws
                // FormatException on anything else.
                launchNexus = Boolean.Parse(appSettings["LaunchNexus"].Value);
            }

            if( ! String.IsNullOrEmpty(appSettings["NexusHomeDirectory"].Value) )
            {
                nexusHomeDirectory = appSettings["NexusHomeDirectory"].Value;
            }

            if( ! String.IsNullOrEmpty(appSettings["NexusExePath"].Value) )
            {
                nexusExePath = appSettings["NexusExePath"].Value;
            }

            if( ! String.IsNullOrEmpty(appSettings["NexusProjectNameSuffix"].Value) )
            {
                nexusProjectNameSuffix = appSettings["NexusProjectNameSuffix"].Value;
            }

            if (!string.IsNullOrEmpty(appSettings["LoggingEnabled"].Value))
            {
                loggingEnabled = Boolean.Parse(appSettings["LoggingEnabled"].Value);
            }
        }


        #region ... Public properties

        [Browsable(false),
        CategoryAttribute("Report Settings"),
        DescriptionAttribute("The directory where Nexus CGH projects are created.")]
        public string NexusProjectDirectory
        {
            get { return nexusProjectDirectory; }
            set { nexusProjectDirectory = value; }
        }

        [Browsable(false),
        CategoryAttribute("Report Settings"),
        DescriptionAttribute("The name for the descriptor file suffix.")]
        public string NexusDescriptorFileSuffix
        {
            get { return nexusDescriptorFileSuffix; }
            set { nexusDescriptorFileSuffix = value; }
        }

        [Browsable(false),
        CategoryAttribute("Report Settings"),
        DescriptionAttribute("The name for the summary report suffix.")]
        public string FinalReportFileSuffix
        {
            get { return finalReportFileSuffix; }
            set { finalReportFileSuffix = value; }
        }

        /// <summary>
        /// Browsable(true) marks this as one of the three settings a property grid shows, with
        /// FactorColumns and LaunchNexus; the rest are hidden and set only from the config file.
        /// </summary>
        [Browsable(true),
        CategoryAttribute("Report Settings"),
        DescriptionAttribute("A list of valid array types.")]
        public string ArrayTypes
        {
            get { return arrayTypes; }
            set { arrayTypes = value; }
        }

        [Browsable(true),
        CategoryAttribute("Report Settings"),
        DescriptionAttribute("A list of biological factor columns.")]
        public string FactorColumns
        {
            // Comma-separated; GetValidFactors trims each name and blank entries are left out of
            // the descriptor.
            get { return factorColumns; }
            set { factorColumns = value; }
        }

        [Browsable(false),
        CategoryAttribute("Report Settings"),
        DescriptionAttribute("Toggles logging for plugin. Saves messages to file in plugin folder.")]
        public bool LoggingEnabled
        {
            get { return loggingEnabled; }
            set { loggingEnabled = value; }
        }

        // Nexus launcher options...

        [Browsable(true),
        CategoryAttribute("Report Settings"),
        DescriptionAttribute("Toggles whether Nexus CGH is launched upon report completion.")]
        public bool LaunchNexus
        {
            get { return launchNexus; }
            set { launchNexus = value; }
        }

        [Browsable(false),
        CategoryAttribute("Report Settings"),
        DescriptionAttribute("The filesystem path to the Nexus CGH executable.")]
        public string NexusExePath
        {
            // Checked with File.Exists before launching; when it is missing and launching is on, a
            // warning box is shown instead.
            get { return nexusExePath; }
            set { nexusExePath = value; }
        }

        [Browsable(false),
        CategoryAttribute("Report Settings"),
        DescriptionAttribute("The filesystem path to the Nexus CGH application directory.")]
        public string NexusHomeDirectory
        {
            get { return nexusHomeDirectory; }
            set { nexusHomeDirectory = value; }
        }

        [Browsable(false),
        CategoryAttribute("Report Settings"),
        DescriptionAttribute("The name for the Nexus CGH project file suffix.")]
        public string NexusProjectNameSuffix
        {
            get { return nexusProjectNameSuffix; }
            set { nexusProjectNameSuffix = value; }
        }

        #endregion

    }   // End of class NexusExpInputReportProperties

}   // End of namespace NexusExpInputReport
