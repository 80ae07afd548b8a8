/*
 * Entry point for the install checker. With no argument beyond the program path, Main opens
 * InstallCheckerForm. Otherwise GetSwitches matches each argument against the options table, and
 * ProcessCommandLineArgs acts on the settings in argument order. /? shows help and exits,
 * /advanced sets a flag that affects only a later /createfile, and /createfile writes the
 * machine's state to XML and stops processing. /loadbenchmark, with optional /comparewith, opens
 * the form on those files, and failures end the process with exit code 1.
 */
using System;
using System.Collections;
using System.IO;
using ELRORIA.InstallInfo;

namespace ELRORIA {
    internal class InstallCheckerApp {
        /// <summary>
        /// Compares only the first min(len1, len2) characters, ignoring case, so a prefix matches.
        /// For example, ("/createfile:filename", "/createfile") gives 0 and ("/x", "/") gives 0. If
        /// either string is empty the result is len2 - len1, which is 0 only when both are empty.
        /// </summary>
        public static int CompareString(string s1, string s2) {
            int len1 = s1.Length;
            int len2 = s2.Length;

            int len = len1 <= len2 ? len1 : len2;

            if (len1 == 0 || len2 == 0) return len2 - len1;

            return string.Compare(s1, 0, s2, 0, len, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Each value uses "switch:placeholder" form; only the part before the colon is matched
        /// against arguments.
        /// </summary>
        protected static Option[] options = {
            new Option("/createfile:filename", "", "Create XML file based on the state of the current machine."),
            new Option("/loadbenchmark:filename", "", "Load XML file with a stored benchmark"),
            new Option("/comparewith:filename", "", "Compare a benchmark with another file with another stored benchmark (use with /loadbenchmark option)"),
            new Option("/advanced", "", "Include advanced details in the created XML file (put before /createfile option)"),
            new Option("/?", "", "Show help message"),
            };

        protected class Option {
            public Option(string v, string a, string d) {
                value = v;
                alias = a;
                description = d;
            }
            /// <summary>
            /// Formats as four spaces, the value, " or alias" when an alias is set, a tab, then the
            /// description. An empty value yields an empty string.
            /// </summary>
            public override string ToString() {
                if (string.IsNullOrEmpty(value))
                    return "";
                string s = "    " + value;
                if (!string.IsNullOrEmpty(alias))
                    s += " or " + alias;
                return s + "\t" + description;
            }
            public string alias, description, value;
        }

        /// <summary>
        /// Pairs a matched Option with the text after its colon. Arguments not starting with "/"
        /// are kept with a null option.
        /// </summary>
        protected class Setting {
            public Setting(Option opt, string val) {
                option = opt;
                value = val;
            }
            public Option option;
            public string value;
        }

        /// <summary>
        /// Matches arguments case-insensitively against each option's value and then its alias,
        /// keeping the first match. A "/" argument matching neither adds nothing, and empty
        /// arguments are skipped. Element 0 from GetCommandLineArgs is the program path, which
        /// normally becomes a null-option setting.
        /// </summary>
        protected static Setting[] GetSwitches(string[] args) {
            ArrayList arrayList = new ArrayList();
            Option[] optionsCopy = new Option[options.Length];
            options.CopyTo(optionsCopy, 0);

            foreach (string arg in args) {
                if (arg.Length > 0) {
                    // Because CompareString compares only the shorter length, this is true for any
                    // argument starting with "/".
                    if (CompareString(arg, "/") == 0) {
                        string value;
                        foreach (Option opt in optionsCopy) {
                            // "/createfile:C:\out.xml" splits at the first colon into
                            // "/createfile" and "C:\out.xml", keeping the drive-letter colon in
                            // the value.
                            Split(arg, ':', out string switchVal, out value);
                            Split(opt.value, ':', out string optVal, out _);
                            if (string.Compare(switchVal, optVal, StringComparison.OrdinalIgnoreCase) == 0) {
                                Setting setting = new Setting(opt, value);
                                arrayList.Add(setting);
                                break;
                            }
                            // An empty alias splits to "", which never equals a switch that starts
                            // with "/".
                            Split(opt.alias, ':', out optVal, out _);
                            if (string.Compare(switchVal, optVal, StringComparison.OrdinalIgnoreCase) == 0) {
                                Setting setting = new Setting(opt, value);
                                arrayList.Add(setting);
                                break;
                            }
                        }
                    } else {
                        Setting setting = new Setting(null, arg);
                        arrayList.Add(setting);
                    }
                }
            }

            arrayList.TrimToSize();
            Setting[] settings = new Setting[arrayList.Count];
            int i = 0;
            foreach (Setting ss in arrayList)
                settings[i++] = ss;
            return settings;
        }

        [STAThread]
        static int Main() {
            string[] args = Environment.GetCommandLineArgs();
            // Element 0 is the program path, so two or more elements means at least one real
            // argument.
            if (args.Length >= 2)
                ProcessCommandLineArgs(args);
            else {
                System.Windows.Forms.Application.Run(new InstallCheckerForm());
            }
            return 0;
        }

        static bool ProcessCommandLineArgs(string[] args) {
            System.Windows.Forms.MessageBoxOptions messageBoxOptions;
            // In right-to-left UI cultures, message boxes are right-aligned with RTL reading.
            if (System.Globalization.CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft)
                messageBoxOptions = System.Windows.Forms.MessageBoxOptions.RightAlign | System.Windows.Forms.MessageBoxOptions.RtlReading;
            else
                messageBoxOptions = 0;

            bool bAdvanced = false;

            string benchmarkFile = "";
            string secondFile = "";

            Setting[] settings = GetSwitches(args);

            // Settings run in argument order, so /advanced must come before /createfile to take
            // effect.
            foreach (Setting setting in settings) {
                if (setting.option != null) {
                    if (CompareString(setting.option.value, "/?") == 0) {
                        string msg = "";
                        foreach (Option option in options)
                            msg += option.value + " - " + option.description + Environment.NewLine;
                        System.Windows.Forms.MessageBox.Show(msg,
                            "ELRORIA Install Checker",
                            System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Information,
                            System.Windows.Forms.MessageBoxDefaultButton.Button1, messageBoxOptions);
                        Environment.Exit(0);
                    }

                    if (CompareString(setting.option.value, "/advanced") == 0) {
                        bAdvanced = true;
                        continue;
                    }
                    if (CompareString(setting.option.value, "/createfile") == 0) {
                        // A /createfile without a file name falls through and processing
                        // continues.
                        if (!string.IsNullOrEmpty(setting.value)) {
                            if (!SaveInstallStateToFile(setting.value, bAdvanced)) {
                                string msg = "Could not save file \"" + setting.value + "\".";

                                System.Windows.Forms.MessageBox.Show(msg,
                                    "ELRORIA Install Checker",
                                    System.Windows.Forms.MessageBoxButtons.OK,
                                    System.Windows.Forms.MessageBoxIcon.Error,
                                    System.Windows.Forms.MessageBoxDefaultButton.Button1, messageBoxOptions);
                                Environment.Exit(1);
                            }
                            // A successful save ends processing, so later switches such as
                            // /loadbenchmark are ignored.
                            break;
                        }
                    }
                    if (CompareString(setting.option.value, "/loadbenchmark") == 0) {
                        // Split never yields null, so a switch given without a colon has value "",
                        // which File.Exists rejects and leads to the error message and exit code
                        // 1.
                        if (setting.value != null) {
                            if (File.Exists(setting.value))
                                benchmarkFile = setting.value;
                            else {
                                string msg = "Benchmark file \"" + setting.value + "\" does not exist.";

                                System.Windows.Forms.MessageBox.Show(msg,
                                    "ELRORIA Install Checker",
                                    System.Windows.Forms.MessageBoxButtons.OK,
                                    System.Windows.Forms.MessageBoxIcon.Information,
                                    System.Windows.Forms.MessageBoxDefaultButton.Button1, messageBoxOptions);
                                Environment.Exit(1);
                            }
                        }
                    }
                    if (CompareString(setting.option.value, "/comparewith") == 0) {
                        if (setting.value != null) {
                            if (File.Exists(setting.value))
                                secondFile = setting.value;
                            else {
                                string msg = "Comparison file \"" + setting.value + "\" does not exist.";

                                System.Windows.Forms.MessageBox.Show(msg,
                                    "ELRORIA Install Checker",
                                    System.Windows.Forms.MessageBoxButtons.OK,
                                    System.Windows.Forms.MessageBoxIcon.Information,
                                    System.Windows.Forms.MessageBoxDefaultButton.Button1, messageBoxOptions);
                                Environment.Exit(1);
                            }
                        }
                    }
                }
            }

            // The form opens only when a benchmark was given; secondFile may still be empty.
            if (benchmarkFile.Length > 0)
                System.Windows.Forms.Application.Run(new InstallCheckerForm(benchmarkFile, secondFile));

            return true;
        }

        /// <summary>
        /// Gathers the current machine's install state, with advanced details if requested, and
        /// returns whether SaveToFile succeeded.
        /// </summary>
        static protected bool SaveInstallStateToFile(string fileName, bool advanced) {
            InstallState installState = InstallState.LoadFromThisMachine(advanced);
            return InstallState.SaveToFile(installState, fileName);
        }

        /// <summary>
        /// Splits at the first separator only. Without a separator the whole string is pBefore and
        /// pAfter is "".
        /// </summary>
        static private void Split(string s, char separator, out string pBefore, out string pAfter) {
            int idx = s.IndexOf(separator);
            if (idx >= 0) {
                pBefore = s.Substring(0, idx);
                pAfter = s.Substring(idx + 1);
            } else {
                pBefore = s;
                pAfter = "";
            }
        }
    }
}
