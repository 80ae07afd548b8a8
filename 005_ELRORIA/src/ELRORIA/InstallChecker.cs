/*
 * Entry point and two product scanners. Main shows the window when no arguments are given.
 * Otherwise ProcessCommandLineArgs turns the arguments into Setting objects through GetSwitches,
 * then either writes the machine state to XML or opens the window on a benchmark file and an
 * optional second file to compare with. ELRORIA19InstallState and ELRORIASubInstallState fill
 * InstallInfo.Category objects with Item rows read from the registry, from file versions and from
 * the roaming application data folder. They add a category to the caller's collection only when a
 * product install was found, and keep no state between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Globalization;
using Microsoft.Win32;
using ELRORIA.InstallInfo;

namespace ELRORIA
{
    /// <summary>
    /// Command-line front end: parses switches against the options table and dispatches to saving,
    /// comparing or the interactive window.
    /// </summary>
    class InstallCheckerApp
    {
        /// <summary>
        /// One recognised switch. Only the part of value before the colon is matched; the part
        /// after it appears only in help text.
        /// </summary>
        protected class Option
        {
            public string value;
            public string alias;
            public string description;

            public Option(string v, string a, string d)
            {
                value = v;
                alias = a;
                description = d;
            }
            /// <summary>
            /// Builds a help line of four spaces, the value, an optional " or " alias, a tab and
            /// the description. An option with an empty value gives an empty string.
            /// </summary>
            public override string ToString()
            {
                if (string.IsNullOrEmpty(value))
                    return "";
                string s = "    " + value;
                if (string.IsNullOrEmpty(alias) == false)
                    s += " or " + alias;
                s += "\t" + description;
                return s;
            }
        }
        /// <summary>
        /// A parsed argument. option is the matched Option, or null for an argument not starting
        /// with a slash. value is the text after the first colon, or the whole argument when option
        /// is null.
        /// </summary>
        protected class Setting
        {
            public Option option;
            public string value;

            public Setting(Option opt, string val)
            {
                option = opt;
                value = val;
            }
        }

        /// <summary>
        /// The table GetSwitches matches against and the /? message lists in this order.
        /// </summary>
        protected static Option[] options = new Option[] {
                                                  new Option("/createfile:filename", "",       "Create XML file based on the state of the current machine."),
                                                  new Option("/advanced", "",                 "Include advanced information in the created file (put before /createfile option)"),
                                                  new Option("/loadbenchmark:filename", "",   "Load XML file with a stored benchmark"),
                                                  new Option("/comparewith:filename", "",     "Compare a benchmark with another file with another stored benchmark (use with /loadbenchmark option)"),
                                                  new Option("/?", "",                             "Show help message")
                                              };
        /// <summary>
        /// Compares only the first min(len1, len2) characters, ignoring case, so a string equals
        /// any string it is a prefix of. For example, "/createfile:filename" against "/createfile"
        /// compares 11 characters and gives 0, and "/x" against "/" gives 0. When either string is
        /// empty the result is the length difference, so two empty strings match and an empty
        /// string never matches a non-empty one.
        /// </summary>
        public static int CompareString(string s1, string s2) 
        {
            int len1 = s1.Length;
            int len2 = s2.Length;
            int size = len1 <= len2 ? len1 : len2;
            if ((len1 == 0) || (len2 == 0))
                return len2-len1;
            return String.Compare(s1, 0, s2, 0, size, StringComparison.OrdinalIgnoreCase);
        }

        protected static Setting[] GetSwitches(string[] args)
        {
            ArrayList tempSettings = new ArrayList();
            Option[] tempOptions = new Option[options.Length];
            options.CopyTo(tempOptions, 0);
            // Each argument becomes at most one Setting, in argument order, including the program
            // path that GetCommandLineArgs puts first. Empty arguments are skipped.
            foreach (string s in args)
            {
                if (s.Length > 0)
                {
                    // This is a prefix test, true for any argument whose first character is a
                    // slash. A slash argument that matches no option adds no Setting and is
                    // dropped without a message.
                    if (CompareString(s, "/") == 0)
                    {
                        // At this point we've got an option to match.
                        foreach (Option o in tempOptions)
                        {
                            string pre;
                            string suff;
                            // "/CreateFile:out.xml" splits into pre "/CreateFile" and suff
                            // "out.xml". The option value splits to "/createfile", the ignore-case
                            // ordinal compare matches the two, and suff becomes the Setting value.
                            Split(s, ':', out pre, out suff);
                            string oPre;
                            string oSuff;
                            Split(o.value, ':', out oPre, out oSuff);
                            // Check the main option string.
                            if (String.Compare(pre, oPre, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                Setting set = new Setting(o, suff);
                                tempSettings.Add(set);
                                break;
                            }
                            // Check the option alias.
                            Split(o.alias, ':', out oPre, out oSuff);
                            if (String.Compare(pre, oPre, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                Setting set = new Setting(o, suff);
                                tempSettings.Add(set);
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Non-slash arguments such as the program path are kept with a null
                        // option; ProcessCommandLineArgs skips them.
                        Setting set = new Setting(null, s);
                        tempSettings.Add(set);
                    }
                }
            }

            tempSettings.TrimToSize();
            // Copies into a typed array, keeping argument order, which is the order
            // ProcessCommandLineArgs acts on them.
            Setting[] settings = new Setting[tempSettings.Count];
            int i = 0;
            foreach (Setting s in tempSettings)
                settings[i++] = s;

            return settings;
        }
        
        /// <summary>
        /// Windows Forms needs a single-threaded apartment for the form and for the message boxes
        /// shown on the command-line path.
        /// </summary>
        [STAThread]
        static int Main()
        {
            // GetCommandLineArgs returns the program path as element 0, so fewer than two elements
            // means no user arguments and the interactive window opens.
            string[] args = Environment.GetCommandLineArgs();
            if (args.Length < 2)
                Application.Run(new InstallInfo.InstallCheckerForm());
            else
                ProcessCommandLineArgs(args);
            // Always returns 0; the command-line path reports a missing file or a failed save with
            // Environment.Exit(1) instead.
            return 0;
        }
        /// <summary>
        /// Scans this machine with the given advanced flag and writes the result to fileName,
        /// returning SaveToFile's success flag.
        /// </summary>
        protected static bool SaveInstallStateToFile(string fileName, bool advanced)
        {
            return InstallState.SaveToFile(InstallState.LoadFromThisMachine(advanced), fileName);
        }
        private static bool ProcessCommandLineArgs(string[] args)
        {
            MessageBoxOptions mbOptions;

            // Handle right to left display environments
            if (System.Globalization.CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft)
            {
                mbOptions = MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading;
            }
            else
            {
                mbOptions = 0;
            }

            Setting[] settings = GetSwitches(args);
            // An empty string means "not given". Only a non-empty benchmarkLoad opens the compare
            // window, and benchmarkToCompare may stay empty.
            bool advancedLoad = false;
            string benchmarkLoad = "";
            string benchmarkToCompare = "";
            foreach (Setting s in settings)
            {
                if (s.option != null)
                {
                    // The help text lists options in table order, and the process exits with code
                    // 0 once the box closes, so no later argument is handled.
                    if (CompareString(s.option.value, "/?") == 0)
                    {
                        string msg = "";
                        foreach (Option o in options)
                            msg += o.value + " - " + o.description + Environment.NewLine;
                        MessageBox.Show(msg, "ELRORIA Install Checker", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, mbOptions);
                        Environment.Exit(0);
                    }
                    else if (CompareString(s.option.value, "/advanced") == 0)
                    {
                        advancedLoad = true;
                    }
                    else if ((CompareString(s.option.value, "/createfile") == 0) && (s.value != null))
                    {
                        if (!SaveInstallStateToFile(s.value, advancedLoad))
                        {
                            string msg = "Could not save file \"" + s.value + "\".";
                            MessageBox.Show(msg, "ELRORIA Install Checker", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, mbOptions);
                            Environment.Exit(1);
                        }
                        break;
                    }
                    else if ((CompareString(s.option.value, "/loadbenchmark") ==0) && (s.value != null))
                    {
                        // A missing benchmark file ends the process with exit code 1 after a
                        // message. An existing one is only remembered until all settings are read.
                        if (File.Exists(s.value))
                            benchmarkLoad = s.value;
                        else
                        {
                            string msg = "Benchmark file \"" + s.value + "\" does not exist.";
                            MessageBox.Show(msg, "ELRORIA Install Checker", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, mbOptions);
                            Environment.Exit(1);
                        }
                    }
                    else if ((CompareString(s.option.value, "/comparewith") == 0) && (s.value != null))
                    {
                        // Both files are only stored here, so /comparewith may come before or
                        // after /loadbenchmark with the same effect.
                        if (File.Exists(s.value))
                            benchmarkToCompare = s.value;
                        else
                        {
                            string msg = "Comparison file \"" + s.value + "\" does not exist.";
                            MessageBox.Show(msg, "ELRORIA Install Checker", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, mbOptions);
                            Environment.Exit(1);
                        }
                    }
                }
            }
            // The compare window opens only when a benchmark was loaded. /comparewith alone, or no
            // recognised switch, ends without showing anything.
            if (benchmarkLoad.Length > 0)
                Application.Run(new InstallInfo.InstallCheckerForm(benchmarkLoad, benchmarkToCompare));
            return true;
        }

        /// <summary>
        /// Splits at the first separator only: "/a:b:c" gives "/a" and "b:c". Without a separator
        /// the whole string goes to pBefore, and pAfter is empty, never null.
        /// </summary>
        static void Split(string s, char separator, out string pBefore, out string pAfter)
        {
            int i = s.IndexOf(separator);
            if (i >= 0)
            {
                pBefore = s.Substring(0, i);
                pAfter = s.Substring(i + 1);
            }
            else
            {
                pBefore = s;
                pAfter = "";
            }
        }
    }

    /// <summary>
    /// Reports the version 19 products listed in prodInfos inside a single "ELRORIA 19" category.
    /// </summary>
    class ELRORIA19InstallState
    {
        /// <summary>
        /// ProductCode picks the HKCU licence key and the roaming user-file folder. DisplayName
        /// heads the product's rows. UninstallGUID names the HKLM uninstall key holding
        /// InstallLocation.
        /// </summary>
        internal class ProductInfo
        {
            public string ProductCode;
            public string DisplayName;
            public string UninstallGUID;
        }

        /// <summary>
        /// Reads the "pv" string from a fixed EdgeUpdate client key in the WOW6432Node branch and
        /// adds one WebView2 row. The row is the version as Normal, a Warning when pv is missing or
        /// not a string, or an Error when the key is absent. Exceptions are not caught here; the
        /// caller's try block absorbs them.
        /// </summary>
        private static void CheckForWebView2(InstallInfo.Category category)
        {
            using (RegistryKey wv = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}", false))
            {
                if (wv != null)
                {
                    string val = wv.GetValue("pv") as String;
                    if ( val != null )
                        category.Items.Add(new InstallInfo.Item("WebView2", val, InstallInfo.ItemState.Normal, InstallInfo.HasPii.No));
                    else
                        category.Items.Add(new InstallInfo.Item("WebView2", "Unable to read version", InstallInfo.ItemState.Warning, InstallInfo.HasPii.No));
                }
                else
                { 
                    category.Items.Add(new InstallInfo.Item("WebView2", "Not Installed", InstallInfo.ItemState.Error, InstallInfo.HasPii.No));
                }
            }
        }


        /// <summary>
        /// Adds the version 19 category only when LoadELRORIA19Info found at least one installed
        /// product and so returned non-null.
        /// </summary>
        public static void LoadInfo(System.Collections.ObjectModel.Collection<Category> categories, bool AdvancedOutput)
        {
            InstallInfo.Category elroria19 = LoadELRORIA19Info(out string elroria19ExeDir);
            if ( elroria19 != null ) categories.Add(elroria19);
        }

        /// <summary>
        /// Checks the three files under Resources\Previewer64 of the install directory, adding one
        /// row each through AddFileVersionItem.
        /// </summary>
        private static void CheckForElroriaPreviewer(InstallInfo.Category category, string elroriaDir)
        {
            InstallState.AddFileVersionItem("ELRORIA Journal Previewer", System.IO.Path.Combine(elroriaDir, @"Resources\Previewer64\jmppreviewer.exe"), category);
            InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails", System.IO.Path.Combine(elroriaDir, @"Resources\Previewer64\ELRORIAThumbnails.dll"), category);
            InstallState.AddFileVersionItem("ELRORIA Data Table Previewer", System.IO.Path.Combine(elroriaDir, @"Resources\Previewer64\JMPDTPreview.exe"), category);
        }

        /// <summary>
        /// Reads HKCU\SOFTWARE\ELRORIA\&lt;productName&gt;\&lt;version&gt;\License, for example
        /// ELRORIA\JMPPRO\19.0\License for the Pro entries. Each of the five string values found
        /// adds one row. Any exception, such as denied access, is swallowed and adds nothing more.
        /// </summary>
        private static void CheckLicense(InstallInfo.Category category, string productName, string version)
        {
            try
            {
                string subkey = @"SOFTWARE\ELRORIA\" + productName + "\\" + version + "\\License";
                using (RegistryKey reg = Registry.CurrentUser.OpenSubKey(subkey, false))
                {
                    if (reg != null)
                    {
                        InstallInfo.ItemState state = InstallInfo.ItemState.Normal;
                        int linesInserted = 0;
                        // Only the first row carries the "License" label; after one row is added
                        // the name is blanked so later rows show as continuation lines. With
                        // ExpirationDate and LType set, the rows are License/"Expires: …" and an
                        // empty name with "LType: …".
                        string myName = "License";
                        {
                            string val = reg.GetValue("ExpirationDate") as String;
                            if (val != null)
                            {
                                category.Items.Add(new InstallInfo.Item(myName, "Expires: " + val, state, InstallInfo.HasPii.No));
                                if (++linesInserted == 1)
                                    myName = "";
                            }
                        }
                        {
                            string val = reg.GetValue("SoftCheckInDate") as String;
                            if (val != null)
                            {
                                category.Items.Add(new InstallInfo.Item(myName, "Soft Check-In: " + val, state, InstallInfo.HasPii.No));
                                if (++linesInserted == 1)
                                    myName = "";
                            }
                        }
                        {
                            string val = reg.GetValue("HardCheckInDate") as String;
                            if (val != null)
                            {
                                category.Items.Add(new InstallInfo.Item(myName, "Hard Check-In: " + val, state, InstallInfo.HasPii.No));
                                if (++linesInserted == 1)
                                    myName = "";
                            }
                        }
                        {
                            string val = reg.GetValue("LType") as String;
                            if (val != null)
                            {
                                category.Items.Add(new InstallInfo.Item(myName, "LType: " + val, state, InstallInfo.HasPii.No));
                                if (++linesInserted == 1)
                                    myName = "";
                            }
                        }
                        {
                            string val = reg.GetValue("EMode") as String;
                            if (val != null)
                            {
                                category.Items.Add(new InstallInfo.Item(myName, "EMode: " + val, state, InstallInfo.HasPii.No));
                                if (++linesInserted == 1)
                                    myName = "";
                            }
                        }
                        // When the key exists but none of the five values is a string, a single
                        // Warning row is added instead.
                        if (linesInserted == 0)
                            category.Items.Add(new InstallInfo.Item("License", "License key exists but no values found.", InstallInfo.ItemState.Warning, InstallInfo.HasPii.No));
                    }
                    else
                        category.Items.Add(new InstallInfo.Item("License", "No license information found.", InstallInfo.HasPii.Yes));
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Fills one category for all four entries. Shared rows from the HKCU Options key come
        /// first, then detail rows for each entry whose uninstall key gives an install directory.
        /// outExeDir ends as the directory of the last installed entry, or empty. Returns null when
        /// no entry is installed, discarding any shared rows already added.
        /// </summary>
        private static InstallInfo.Category LoadELRORIA19Info(out string outExeDir)
        {
            InstallInfo.Category cat = new InstallInfo.Category("ELRORIA 19");
            // Uninstall keys are read from the Wow6432Node branch, where 32-bit installers
            // register on 64-bit Windows.
            string k = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\";
            // The two Pro entries share ProductCode JMPPRO, so both read the same licence key and
            // the same user-file folder.
            ProductInfo[] prodInfos = new ProductInfo[] {
                new ProductInfo(){ ProductCode="ELRORIA", DisplayName=InstallShieldGuids.All["ELRORIA19"].Description, UninstallGUID=InstallShieldGuids.All["ELRORIA19"].GUID},
                new ProductInfo(){ ProductCode="JMPPRO", DisplayName=InstallShieldGuids.All["ELRORIA19PRO"].Description, UninstallGUID=InstallShieldGuids.All["ELRORIA19PRO"].GUID},
                new ProductInfo(){ ProductCode="JMPPRO", DisplayName=InstallShieldGuids.All["ELRORIA19PROLIVE"].Description, UninstallGUID=InstallShieldGuids.All["ELRORIA19PROLIVE"].GUID},
                new ProductInfo(){ ProductCode="JMPCLINICAL", DisplayName=InstallShieldGuids.All["ELRORIA19CLINICAL"].Description, UninstallGUID=InstallShieldGuids.All["ELRORIA19CLINICAL"].GUID}
            };

            try
            {
                // Shared rows, WebView2 and group policies are added only when this HKCU key
                // exists. Any exception here drops the remaining shared rows without a message.
                string subkey = @"SOFTWARE\ELRORIA\ELRORIA\19.0\Options";
                using (RegistryKey reg = Registry.CurrentUser.OpenSubKey(subkey, false))
                {
                    if (reg != null)
                    {
                        // Shown when the key exists but has no LanguagePref value.
                        string value = "(unset) Detect language from OS";

                        if (reg.GetValue("LanguagePref") != null)
                            value = reg.GetValue("LanguagePref") as String;

                        cat.Items.Add(new InstallInfo.Item("Shared", "", InstallInfo.ItemState.Information, InstallInfo.HasPii.No));
                        cat.Items.Add(new InstallInfo.Item("Language Preference", value, InstallInfo.HasPii.No));
                        CheckForWebView2(cat);

                        Policies.CheckGroupPolicies(cat, 19);
                    }
                }
            }
            catch (System.Exception) { }

            // Counts installed entries; a count of zero makes the method return null.
            int appDirExists = 0;
            outExeDir = "";
            for (int i=0; i < prodInfos.Length; i++)
            {
                string installDir = "";
                string prodCode = prodInfos[i].ProductCode;
                string productName = prodInfos[i].DisplayName;
 
                string productKeyForGUID = k + prodInfos[i].UninstallGUID;

                try
                {
                    using (RegistryKey reg = Registry.LocalMachine.OpenSubKey(productKeyForGUID, false))
                    {
                        // A present key without InstallLocation is reported as a Warning, and the
                        // entry counts as not installed. A missing key adds nothing. A non-string
                        // InstallLocation leaves installDir null, which the test below also treats
                        // as not installed.
                        if (reg != null)
                            if (reg.GetValue("InstallLocation") != null)
                                installDir = reg.GetValue("InstallLocation") as String;
                            else
                                cat.Items.Add(new InstallInfo.Item("Registry Problem Detected", "HKLM\\" + productKeyForGUID + " exists but the InstallDir value does not.", InstallInfo.ItemState.Warning, InstallInfo.HasPii.Yes));
                    }
                }
                catch (System.Exception) { }

                bool thisProductOk = (installDir != null) && (installDir.Length > 0);
                if (thisProductOk)
                {
                    string elroriaExeFilename = "elroria.exe";
                    ++appDirExists;
                    string dotExeFilename = Path.Combine(installDir, elroriaExeFilename);
                    // Overwritten for each installed entry, so the last one in prodInfos wins.
                    outExeDir = installDir;
                    cat.Items.Add(new InstallInfo.Item(productName, "", InstallInfo.ItemState.Information, InstallInfo.HasPii.Yes));
                    // A blank row separates the product heading from its details.
                    cat.Items.Add(new InstallInfo.Item(" ", " ", InstallInfo.HasPii.No));
                    cat.Items.Add(new InstallInfo.Item("Installed location", dotExeFilename, InstallInfo.HasPii.Yes));

                    string elroriaServicePack = "Cannot determine";
                    string elroriaAppDate = "Cannot determine";
                    InstallInfo.ItemState state = InstallInfo.ItemState.Warning;
                    // GetVersionInfo throws when the exe is missing. Then state stays Warning, no
                    // File Date row is added, and the finally block still adds "Service pack
                    // level: Missing elroria.exe". On success both rows are Normal, with File
                    // Date first.
                    try
                    {
                        FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(dotExeFilename);
                        if (versionInfo != null)
                        {
                            elroriaServicePack = versionInfo.FileVersion;
                            state = InstallInfo.ItemState.Normal;
                            elroriaAppDate = System.IO.File.GetLastWriteTime(dotExeFilename).ToString();
                            // An extra unlabelled row marks builds whose version resource sets the
                            // pre-release flag.
                            if (versionInfo.IsPreRelease)
                                cat.Items.Add(new InstallInfo.Item("", "Early Adopter Build", InstallInfo.HasPii.No));
                        }
                        cat.Items.Add(new InstallInfo.Item("File Date", elroriaAppDate, state, InstallInfo.HasPii.No));
                    }
                    catch
                    {
                        elroriaServicePack = string.Format("Missing {0}", elroriaExeFilename);
                    }
                    finally
                    {
                        cat.Items.Add(new InstallInfo.Item("Service pack level", elroriaServicePack, state, InstallInfo.HasPii.No));
                    }

                    try
                    {
                        if (thisProductOk)
                            CheckLicense(cat, prodCode, "19.0");
                    }
                    catch (System.Exception) { }

                    // Detail rows follow in this fixed order: start script, previewers, Python,
                    // then the Excel add-in.
                    InstallInfo.ELRORIAAnyVersion.CheckForElroriaStartJSL(cat, installDir);
                    CheckForElroriaPreviewer(cat, installDir);
                    CheckPythonDetails(cat, installDir);
                    InstallInfo.ExcelChecker.CheckForAddIn(cat, installDir);
                    // The roaming user folder per product code, for example
                    // %AppData%\ELRORIA\JMPPRO\19 for the Pro entries.
                    string garretraRootDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"ELRORIA\" + prodCode + @"\19");

                    // The three searches run only when the folder holds at least one file; each
                    // looks beneath it for one file name or pattern.
                    if (InstallState.AnyFilesUnderDirectory(garretraRootDir))
                    {
                        cat.Items.Add(new InstallInfo.Item("User Files Detected", garretraRootDir, InstallInfo.HasPii.Yes));
                        InstallState.DeepSearchForSpecificFile(cat, garretraRootDir, "Menu Customization", "ELRORIA User-Customized Menu (*).jmpcust");
                        InstallState.DeepSearchForSpecificFile(cat, garretraRootDir, "Preferences", "elroria.pfs");
                        InstallState.DeepSearchForSpecificFile(cat, garretraRootDir, "Home Window Layout", "homelayout.xml");
                    }
                }
            }
            if (appDirExists > 0)
                return cat;
            return null;
        }

        /// <summary>
        /// Adds the version row for elroria_python.exe in the install directory, then a row naming
        /// the shared Python folder in roaming AppData with "Exists" or "Not found". The folder
        /// path does not depend on the product, so each installed entry repeats the same row.
        /// </summary>
        private static void CheckPythonDetails(InstallInfo.Category category, string installedLocation)
        {
            InstallInfo.InstallState.AddFileVersionItem("ELRORIA Python", Path.Combine(installedLocation, @"elroria_python.exe"), category);
            string sharedPyDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"ELRORIA\ELRORIA\Python");

            string pyDirStatus = "Not found";
            if (Directory.Exists(sharedPyDir))
                pyDirStatus = "Exists";

            category.Items.Add(new InstallInfo.Item("PY_USER_APPDIR", sharedPyDir + " - " + pyDirStatus, InstallInfo.HasPii.Yes));
        }
    }

#if false // Second copy of ELRORIASubInstallState, out of the build: ELRORIASubInstallState.cs is built.
    /// <summary>
    /// Reports the subscription products, each in its own category, from their uninstall keys, HKCU
    /// keys and roaming AppData.
    /// </summary>
    class ELRORIASubInstallState
    {
        /// <summary>
        /// The private constructor leaves only the static members in use.
        /// </summary>
        private ELRORIASubInstallState() { }

        /// <summary>
        /// Builds separate categories for the subscription and the student subscription, each from
        /// its own uninstall GUID and AppData folder name. A category is added only when its
        /// product is installed. With AdvancedOutput and a known install directory, four more
        /// categories follow it, one per version string passed to GetElroriaToJavaInfo.
        /// </summary>
        public static void LoadInfo(System.Collections.ObjectModel.Collection<Category> categories, bool AdvancedOutput)
        {
            InstallInfo.Category elroriaSubcategory = new InstallInfo.Category("ELRORIA Subscription");
            // The category is filled even when nothing is installed, but it is discarded when the
            // call returns false.
            if ( LoadELRORIASubInfo(elroriaSubcategory, InstallInfo.InstallShieldGuids.All["JMPSUB"], "ELRORIA", out string elroriaToJavaDir ) )
            {
                categories.Add(elroriaSubcategory);
                if ( AdvancedOutput && elroriaToJavaDir != null && elroriaToJavaDir.Length > 0 )
                {
                    categories.Add(InstallInfo.ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA Subscription ElroriaToJava Files (9.1.3)", elroriaToJavaDir, "9.1.3", false));
                    categories.Add(InstallInfo.ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA Subscription ElroriaToJava Files (9.2)", elroriaToJavaDir, "9.2", false));
                    categories.Add(InstallInfo.ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA Subscription ElroriaToJava Files (9.3)", elroriaToJavaDir, "9.3", false));
                    categories.Add(InstallInfo.ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA Subscription ElroriaToJava Files (9.4)", elroriaToJavaDir, "9.4", false));
                }
            }

            InstallInfo.Category elroriaStudentSubcategory = new InstallInfo.Category("ELRORIA Student Subscription");
            if ( LoadELRORIASubInfo(elroriaStudentSubcategory, InstallInfo.InstallShieldGuids.All["JMPSTUDENTSUB"], "JMPSTUD", out string elroriaStudentToJavaDir) )
            {
                categories.Add(elroriaStudentSubcategory);
                if (AdvancedOutput && elroriaStudentToJavaDir != null && elroriaStudentToJavaDir.Length > 0)
                {
                    categories.Add(InstallInfo.ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA Student Subscription ElroriaToJava Files (9.1.3)", elroriaStudentToJavaDir, "9.1.3", false));
                    categories.Add(InstallInfo.ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA Student Subscription ElroriaToJava Files (9.2)", elroriaStudentToJavaDir, "9.2", false));
                    categories.Add(InstallInfo.ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA Student Subscription ElroriaToJava Files (9.3)", elroriaStudentToJavaDir, "9.3", false));
                    categories.Add(InstallInfo.ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA Student Subscription ElroriaToJava Files (9.4)", elroriaStudentToJavaDir, "9.4", false));
                }
            }
        }

        /// <summary>
        /// Checks both Previewer32 and Previewer64, giving six rows, where the version 19 scanner
        /// checks only the 64-bit folder.
        /// </summary>
        private static void CheckForElroriaPreviewer(InstallInfo.Category category, string elroriaDir)
        {
            InstallState.AddFileVersionItem("ELRORIA Journal Previewer", System.IO.Path.Combine(elroriaDir, @"Resources\Previewer32\jmppreviewer.exe"), category);
            InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails", System.IO.Path.Combine(elroriaDir, @"Resources\Previewer32\ELRORIAThumbnails.dll"), category);
            InstallState.AddFileVersionItem("ELRORIA Data Table Previewer", System.IO.Path.Combine(elroriaDir, @"Resources\Previewer32\JMPDTPreview.exe"), category);
            InstallState.AddFileVersionItem("ELRORIA Journal Previewer (64-bit)", System.IO.Path.Combine(elroriaDir, @"Resources\Previewer64\jmppreviewer.exe"), category);
            InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails (64-bit)", System.IO.Path.Combine(elroriaDir, @"Resources\Previewer64\ELRORIAThumbnails.dll"), category);
            InstallState.AddFileVersionItem("ELRORIA Data Table Previewer (64-bit)", System.IO.Path.Combine(elroriaDir, @"Resources\Previewer64\JMPDTPreview.exe"), category);
        }

        /// <summary>
        /// Adds rows for one subscription product and returns true when its uninstall key yields a
        /// non-empty InstallLocation. productName is used only for the user-file folder under
        /// %AppData%\GARRETRA. outExeDir is the install directory or empty.
        /// </summary>
        private static bool LoadELRORIASubInfo(InstallInfo.Category category, InstallInfo.ISGuidAndDescr guidAndDescr, string productName, out string outExeDir)
        {
            string k = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\";
            outExeDir = "";
            string installDir = "";
            string elroriaExeFilename = @"elroria.exe";
            string productKeyForGUID = k + guidAndDescr.GUID;
            try
            {
                // The heading and blank row are added before the lookup, so they are present even
                // when the product is missing.
                category.Items.Add(new InstallInfo.Item(guidAndDescr.Description, "", InstallInfo.ItemState.Information, InstallInfo.HasPii.No));
                category.Items.Add(new InstallInfo.Item(" ", " ", InstallInfo.HasPii.No));
                // The body of the using statement is the nested if, so the key is closed once
                // InstallLocation has been read.
                using (RegistryKey reg = Registry.LocalMachine.OpenSubKey(productKeyForGUID, false))
                if (reg != null)
                   if (reg.GetValue("InstallLocation") != null)
                      installDir = reg.GetValue("InstallLocation") as String;
                   else
                     category.Items.Add(new InstallInfo.Item("Registry Problem Detected", "HKLM\\" + productKeyForGUID + " exists but the InstallDir value does not.", InstallInfo.ItemState.Warning, InstallInfo.HasPii.Yes));
            }
            catch (System.Exception) { }
            
            bool thisProductOk = (installDir != null) && (installDir.Length > 0);

            // When the product is not installed, this single row is added and the method returns
            // false without further checks.
            if (!thisProductOk)
                category.Items.Add(new InstallInfo.Item("Location", "Not installed", InstallInfo.HasPii.No));
            else
            {
                string dotExeFilename = System.IO.Path.Combine(installDir, elroriaExeFilename );
                outExeDir = installDir;
                category.Items.Add(new InstallInfo.Item("Installed location", dotExeFilename, InstallInfo.HasPii.Yes));

                string sThisAppServicePack = "Cannot determine";
                string sThisAppDate = "Cannot determine";
                InstallInfo.ItemState showState = InstallInfo.ItemState.Warning;
                // Same sequence as the version 19 scanner: a missing exe leaves the state at
                // Warning, skips File Date and still adds the Service pack row in finally.
                try
                {
                    FileVersionInfo thisAppVersionInfo = FileVersionInfo.GetVersionInfo(dotExeFilename);
                    if (thisAppVersionInfo != null)
                    {
                        sThisAppServicePack = thisAppVersionInfo.FileVersion;
                        showState = InstallInfo.ItemState.Normal;
                        sThisAppDate = System.IO.File.GetLastWriteTime(dotExeFilename).ToString();
                    }
                    category.Items.Add(new InstallInfo.Item("File Date", sThisAppDate, showState, InstallInfo.HasPii.No));
                }
                catch
                {
                    sThisAppServicePack = string.Format("Missing {0}", elroriaExeFilename );
                }
                finally
                {
                    category.Items.Add(new InstallInfo.Item("Service pack level", sThisAppServicePack, showState, InstallInfo.HasPii.No));
                }
                InstallInfo.ELRORIAAnyVersion.CheckForElroriaStartJSL(category, installDir);
                CheckForElroriaPreviewer(category, installDir);
                try
                {
                    // This HKCU key does not depend on the product, so both subscription
                    // categories show the same language preference.
                    string subkey = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\Options";
                    using (RegistryKey reg = Registry.CurrentUser.OpenSubKey(subkey, false))
                    {
                        if (reg != null)
                        {
                            string value = "(unset) Detect language from OS";

                            if (reg.GetValue("LanguagePref") != null)
                                value = reg.GetValue("LanguagePref") as String;

                            category.Items.Add(new InstallInfo.Item("Shared", "", InstallInfo.ItemState.Information, InstallInfo.HasPii.No));
                            category.Items.Add(new InstallInfo.Item("Language Preference", value, InstallInfo.HasPii.No));
                        }
                    }

                    // Only the presence of this marker file in roaming AppData is reported. It
                    // shares a try block with the language lookup, so an exception there also
                    // skips this row.
                    string migrateFile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"GARRETRA\ELRORIA\LR.migrate.complete");
                    if ( File.Exists(migrateFile))
                        category.Items.Add(new InstallInfo.Item("Local to Roaming Migrate", "LR.migrate.complete found", InstallInfo.HasPii.No));
                    else
                        category.Items.Add(new InstallInfo.Item("Local to Roaming Migrate", "LR.migrate.complete not found", InstallInfo.HasPii.No));
                }
                catch (System.Exception) { }
                try
                {
                    string subkey = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\License";
                    using (RegistryKey reg = Registry.CurrentUser.OpenSubKey(subkey, false))
                    {
                        if (reg != null)
                        {
                            // A Serial Number row appears only for a non-empty value; a missing
                            // key or value adds nothing.
                            string value = "";

                            if (reg.GetValue("SerialNumber") != null)
                                value = reg.GetValue("SerialNumber") as String;

                            if (value.Length != 0)
                                category.Items.Add(new InstallInfo.Item("Serial Number", value, InstallInfo.HasPii.Yes));
                        }
                    }
                }
                catch (System.Exception) 
                {
                    if  ( thisProductOk )
                        category.Items.Add(new InstallInfo.Item("Serial Number", "Unable to load.", InstallInfo.ItemState.Warning, InstallInfo.HasPii.No));
                }

                // For example, %AppData%\GARRETRA\JMPSTUD for the student product.
                string garretraRootDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"GARRETRA\" + productName);

                if ( InstallState.AnyFilesUnderDirectory(garretraRootDir) )
                {
                    category.Items.Add(new InstallInfo.Item("User Files Detected", garretraRootDir, InstallInfo.HasPii.Yes));
                    // These use SearchForSpecificFile, where the version 19 scanner uses
                    // DeepSearchForSpecificFile.
                    InstallState.SearchForSpecificFile(category, garretraRootDir, "Menu Customization", "ELRORIA User-Customized Menu (*).jmpcust");
                    InstallState.SearchForSpecificFile(category, garretraRootDir, "Preferences", "elroria.pfs");
                    InstallState.SearchForSpecificFile(category, garretraRootDir, "Home Window Layout", "homelayout.xml");
                }
            }
            return thisProductOk;
        }
    }
#endif
}
