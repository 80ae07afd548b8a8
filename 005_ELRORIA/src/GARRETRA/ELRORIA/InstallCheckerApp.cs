/*
 * Entry point of the install checker. With no user arguments it opens InstallCheckerForm.
 * Otherwise GetSwitches matches each "/name:value" argument against the options table by the text
 * before the first colon. ProcessCommandLineArgs then acts on the resulting settings in argument
 * order: it shows help, writes this machine's state to an XML file, or records benchmark and
 * comparison files and finally opens the form with them. A missing file shows a message box and
 * exits with code 1.
 */
using System;
using System.Collections;
using System.Web;
using System.Windows.Forms;
using System.IO;
using System.Management;
using GARRETRA.ELRORIA.InstallInfo;

namespace GARRETRA.ELRORIA
{
	internal class InstallCheckerApp
	{
        /// <summary>
        /// This is a case-insensitive prefix test over the shorter length.
        /// CompareString("/createfile:x", "/") is 0 because only one character is compared, while
        /// "" against "/" returns -1 from the length difference.
        /// </summary>
        public static int CompareString(String s1, String s2)
        {
            int s1len = s1.Length;
            int s2len = s2.Length;
            int shortest = (s1len <= s2len) ? s1len : s2len;

            if (s1len == 0 || s2len == 0)
                return (s1len - s2len);

            return String.Compare(s1, 0, s2, 0, shortest, StringComparison.OrdinalIgnoreCase);
        }

        protected class Option
        {
            public String value;
            public String alias;
            public String description;
            public Option(String v, String a, String d) { this.value = v; this.alias = a; this.description = d; }

            /// <summary>
            /// Formats a help line as the value, an optional alias, a tab and the description; an
            /// empty value gives "".
            /// </summary>
            public override String ToString()
            {
                if (string.IsNullOrEmpty(value))
                    return "";

                String s = "    " + value;
                if (!string.IsNullOrEmpty(alias))
                    s += " or " + alias;
                s += "\t" + description;
                return s;
            }
        }

        protected static Option[] options =
        {
            new Option("/createfile:filename", "", "Create XML file based on the state of the current machine."),
            new Option("/loadbenchmark:filename", "", "Load XML file with a stored benchmark"),
            new Option("/comparewith:filename", "", "Compare a benchmark with another file with another stored benchmark (use with /loadbenchmark option)"),
			new Option("/?", "", "Show help message")
        };

        protected class Setting
        {
            public Option option;
            public String value;

            public Setting(Option opt, String val)
            {
                option = opt;
                value = val;
            }
        }

        protected static Setting[] GetSwitches(String[] args)
        {
            ArrayList settings = new ArrayList();
            // Matching iterates over a copy of the options table.
            Option[] availableOptions = new Option[options.Length];
            options.CopyTo(availableOptions, 0);
            foreach (String s in args)
                if (s.Length > 0)
                    if (CompareString(s, "/") == 0)
                    {
                        foreach (Option opt in availableOptions)
                        {
                            String s1;
                            String s2;
                            String s3;
                            String s4;
                            // Splitting at the first colon keeps later colons in the value. For
                            // example, "/createfile:C:\a.xml" gives the name "/createfile" and the
                            // value "C:\a.xml".
                            Split(s, ':', out s3, out s1);
                            Split(opt.value, ':', out s4, out s2);
                            if (string.Compare(s3, s4, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                Setting settings1 = new Setting(opt, s1);
                                settings.Add(settings1);
                                // Matching stops at the first option whose name fits. A switch
                                // matching no option adds no setting.
                                break;
                            }

                            // An empty alias splits to "", which never equals a name that starts
                            // with "/".
                            Split(opt.alias, ':', out s4, out s2);
                            if (string.Compare(s3, s4, StringComparison.OrdinalIgnoreCase) == 0)
                            {
                                Setting settings1 = new Setting(opt, s1);
                                settings.Add(settings1);
                                break;
                            }
                        }
                    }
                    else
                    {
                        Setting settings1 = new Setting(null, s);
                        settings.Add(settings1);
                    }

            settings.TrimToSize();
            Setting[] array = new Setting[settings.Count];
            int i = 0;
            foreach (Setting s in settings)
                array[i++] = s;
            return array;
        }

        [STAThread]
        static int Main()
        {
            // The first element is the program path, so two or more elements mean at least one
            // user argument. That path normally lacks a leading slash, so it becomes a null-option
            // setting that is skipped.
            String[] args = Environment.GetCommandLineArgs();

            if (args.Length >= 2)
                ProcessCommandLineArgs(args);
            else
                Application.Run(new InstallCheckerForm());

            // Always returns 0; the nonzero exit codes come from Environment.Exit in
            // ProcessCommandLineArgs.
            return 0;
        }

        protected static bool SaveInstallStateToFile(String fileName, bool advanced)
        {
            // Gathers the current machine state, then writes it to fileName, returning
            // SaveToFile's result.
            return InstallState.SaveToFile(InstallState.LoadFromThisMachine(advanced), fileName);
        }
            
        private static bool ProcessCommandLineArgs(String[] args)
        {
            MessageBoxOptions messageBoxOptions;
            // Right-to-left UI cultures get right-aligned, right-to-left message boxes.
            if (System.Globalization.CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft)
                messageBoxOptions = MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading;
            else
                messageBoxOptions = (MessageBoxOptions)0;
            bool advanced = false;
            string benchmark = "";
            string comparison = "";
            Setting[] settings = GetSwitches(args);
            // Settings are handled in argument order, so a benchmark must precede anything that
            // ends the loop to take effect.
            foreach (Setting setting in settings)
                if (setting.option == null)
                {
                }
                else if (CompareString(setting.option.value, "/?") == 0)
                {
                    String s = "";
                    foreach (Option option in options)
                        s += option.value + " - " + option.description + Environment.NewLine;

                    MessageBox.Show(s, "ELRORIA Install Checker", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, messageBoxOptions);
                    Environment.Exit(0);
                }
                else if (CompareString(setting.option.value, "/advanced") == 0)
                {
                    advanced = true;
                    break;
                }
                else if (CompareString(setting.option.value, "/createfile") == 0 && setting.value != null)
                {
                    SaveInstallStateToFile(setting.value, advanced);
                    // Ending the loop here means arguments after /createfile are not processed,
                    // though a benchmark set earlier still opens the form.
                    break;
                }
                else if (CompareString(setting.option.value, "/loadbenchmark") == 0 && setting.value != null)
                {
                    if (File.Exists(setting.value))
                    {
                        benchmark = setting.value;
                        // A valid benchmark moves on to the next setting instead of falling into
                        // the error message below.
                        continue;
                    }
                    string s = string.Format("Benchmark file \"{0}\" does not exist.", setting.value);
                    MessageBox.Show(s, "ELRORIA Install Checker", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, messageBoxOptions);
                    Environment.Exit(1);
                }
                else if (CompareString(setting.option.value, "/comparewith") == 0 && setting.value != null)
                {
                    if (File.Exists(setting.value))
                        comparison = setting.value;
                    else
                    {
                        string s = "Comparison file \"" + setting.value + "\" does not exist.";
                        MessageBox.Show(s, "ELRORIA Install Checker", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, messageBoxOptions);
                        Environment.Exit(1);
                    }
                }
            // The form opens only when a benchmark was given; the comparison file may be empty.
            if (benchmark.Length > 0)
                Application.Run(new InstallCheckerForm(benchmark, comparison));
            return true;
        }
        /// <summary>
        /// Splits at the first separator; with no separator, the whole string goes before and the
        /// after part is "".
        /// </summary>
        static void Split(string s, char separator, out string pBefore, out string pAfter)
        {
            int index = s.IndexOf(separator);
            if (index >= 0)
            {
                pBefore = s.Substring(0, index);
                pAfter = s.Substring(index + 1);
            }
            else
            {
                pBefore = s;
                pAfter = "";
            }
        }

    }
}
