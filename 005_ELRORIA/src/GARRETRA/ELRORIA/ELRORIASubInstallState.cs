/*
 * Builds the "ELRORIA Subscription" category for the install report. LoadInfo calls
 * LoadELRORIASubInfo, which looks up the install directory in the uninstall registry entry keyed
 * by InstallShieldGuids.JMPSUB.GUID. When a directory is found, it adds rows for the executable's
 * version and date, the StartJSL and previewer files, the per-user language and serial settings,
 * the roaming migration marker and any user files. The directory comes back through an out
 * parameter, so LoadInfo can add the four ElroriaToJava categories when advanced output is
 * requested. The registry reads and the version read each run in their own try block, so a failure
 * there drops only those rows.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Management;
using System.Diagnostics;
using Microsoft.Win32;
using System.IO;
using GARRETRA.ELRORIA.InstallInfo;
using System.Security.Principal;

namespace GARRETRA.ELRORIA
{
    class ELRORIASubInstallState
    {
        private ELRORIASubInstallState()
        {
        }

        /// <summary>
        /// Adds version rows for the three 32-bit previewer files under Resources\Previewer32, each
        /// path joined to the install directory; InstallState.AddFileVersionItem receives the
        /// label, the full path and the category.
        /// </summary>
        private static void CheckForElroriaPreviewer(Category category, string elroriaDir)
        {
            InstallState.AddFileVersionItem("ELRORIA Journal Previewer", Path.Combine(elroriaDir, @"Resources\Previewer32\jmppreviewer.exe"), category);
            InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails", Path.Combine(elroriaDir, @"Resources\Previewer32\ELRORIAThumbnails.dll"), category);
            InstallState.AddFileVersionItem("ELRORIA Data Table Previewer", Path.Combine(elroriaDir, @"Resources\Previewer32\JMPDTPreview.exe"), category);


            // The 64-bit rows are added only on a 64-bit OS, so a 64-bit machine lists six
            // previewer entries and a 32-bit machine lists three.
            if ( OSInfo.Is64BitOS )
            {
                InstallState.AddFileVersionItem("ELRORIA Journal Previewer (64-bit)", Path.Combine(elroriaDir, @"Resources\Previewer64\jmppreviewer.exe"), category);
                InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails (64-bit)", Path.Combine(elroriaDir, @"Resources\Previewer64\ELRORIAThumbnails.dll"), category);
                InstallState.AddFileVersionItem("ELRORIA Data Table Previewer (64-bit)", Path.Combine(elroriaDir, @"Resources\Previewer64\JMPDTPreview.exe"), category);
            }
        }

        /// <summary>
        /// Detect software in the collection.
        /// </summary>
        public static void LoadInfo( Collection<Category> categories, bool AdvancedOutput )
        {
            string elroriaDir;
            // elroriaDir comes back empty, never null, when no install location was read; the
            // ElroriaToJava checks below are skipped in that case.
            Category elroriaInfo = LoadELRORIASubInfo( out elroriaDir );
            // LoadELRORIASubInfo returns null when its category holds one row or fewer; nothing is
            // added then, including the ElroriaToJava categories.
            if ( elroriaInfo != null )
            {
                categories.Add( elroriaInfo );

                // The four ElroriaToJava categories follow the main category in the fixed order
                // 9.1.3, 9.2, 9.3, 9.4, and are added only when advanced output was asked for and
                // a directory was found.
                if (AdvancedOutput && elroriaDir != null && elroriaDir.Length > 0)
                {
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA Subscription ElroriaToJava Files (9.1.3)", elroriaDir, "9.1.3"));
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA Subscription ElroriaToJava Files (9.2)", elroriaDir, "9.2"));
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA Subscription ElroriaToJava Files (9.3)", elroriaDir, "9.3"));
                    categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA Subscription ElroriaToJava Files (9.4)", elroriaDir, "9.4"));
                }
            }
        }

        /// <summary>
        /// Load all relevant ELRORIA data and present as pairs to simplify display.
        /// </summary>
        private static Category LoadELRORIASubInfo( out string outExeDir )
        {
            // On a 64-bit OS the keyBase below points at the Wow6432Node branch, where Windows
            // keeps the uninstall entries of 32-bit programs; on a 32-bit OS it is the plain
            // Uninstall key.
            Category catInfo = new Category( "ELRORIA Subscription" );

            // the key that our registry value will be in
            string keyBase = OSInfo.Is64BitOS ?
                 "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" :
                 "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\";

            outExeDir = "";
            string exeDir = "";
            string exeName = "elroria.exe";
            // Used later as the last folder name of the user-files directory, giving
            // AppData\GARRETRA\ELRORIA.
            string regProductVersion = "ELRORIA";
            // The product description becomes the first row of the category, an Information item
            // with an empty value.
            string version = InstallShieldGuids.JMPSUB.Description;

            // The registry subkey
            string subKey = keyBase + InstallShieldGuids.JMPSUB.GUID;

            // Any exception while opening or reading the key is swallowed, so exeDir stays empty
            // and the product is reported as not installed; a non-string InstallLocation value
            // makes the as cast give null, with the same result.
            try
            {
                catInfo.Items.Add( new Item( version, "", ItemState.Information ) );
                catInfo.Items.Add( new Item( " ", " " ) ); // spacing

                // open the key
                using ( RegistryKey rKey = Registry.LocalMachine.OpenSubKey( subKey, false ) )
                {
                    // if the key exists, find the value
                    if ( rKey != null )
                        if ( rKey.GetValue("InstallLocation") != null )
                            exeDir = rKey.GetValue("InstallLocation") as string;
                        else
                            catInfo.Items.Add( new Item( "Registry Problem Detected",
                                "HKLM\\" + subKey + " exists but the InstallDir value does not.", InstallInfo.ItemState.Warning ) );
                }
            }
            catch ( Exception )
            {
            }

            // If there is no record of the installation in the registry, we will assume that ELRORIA Subscription is not installed
            bool installed = ( exeDir != null ) && ( exeDir.Length > 0 );
            if ( ! installed )
            {
                // On this path no file, language, serial or user-file rows are added, leaving only
                // the header, the spacing row and this row.
                catInfo.Items.Add( new Item( "Location", "Not installed" ) );
            }
            else
            {
                // Concatenate the install location to the location of elroria.exe
                string outPath = Path.Combine( exeDir, exeName );
                // The out parameter receives the directory only here, so LoadInfo gets a non-empty
                // value exactly when the product counts as installed.
                outExeDir = exeDir;

                catInfo.Items.Add( new Item( "Installed location", outPath ) );
                    
                string elroriaVersion = "Cannot determine";

                // Display the File Date from elroria.exe as "File Date" in the installchecker output
                string fileDateTime = "Cannot determine";
                // state starts as Warning and turns Normal only after the version info is read;
                // the finally block uses it, so a throw from GetVersionInfo leaves the Service
                // pack row at Warning.
                ItemState state = ItemState.Warning;
                
                try
                {
                    // FileVersionInfo.GetVersionInfo throws FileNotFoundException when the file
                    // does not exist, which sends control to the catch.
                    FileVersionInfo vInfo = FileVersionInfo.GetVersionInfo( outPath );

                    if ( vInfo != null )
                    {
                        elroriaVersion = vInfo.FileVersion;
                        state = ItemState.Normal;

                        // Record the file date of elroria.exe that is used to determine the install state of ELRORIA
                        fileDateTime = File.GetLastWriteTime(outPath).ToString();
                    }
                    // Skipped when GetVersionInfo throws, so a missing elroria.exe gives no "File
                    // Date" row, only the "Missing" service pack text.
                    catInfo.Items.Add( new Item( "File Date", fileDateTime, state ) );
                }
                catch
                {
                    // With exeName set to elroria.exe, this gives "Missing elroria.exe".
                    elroriaVersion = string.Format( "Missing {0}", exeName );
                }
                finally
                {
                    // Runs whether or not the version read threw, so the Service pack row is added
                    // on every installed path, with either the version or the missing-file text.
                    catInfo.Items.Add( new Item( "Service pack level", elroriaVersion, state ) );
                }

                // Detect the existence of ELRORIA StartJSL
                ELRORIAAnyVersion.CheckForElroriaStartJSL( catInfo, exeDir );

                // Detect the existence of ELRORIA Previewers
                CheckForElroriaPreviewer( catInfo, exeDir );
                    
                // Language Preference
                try
                {
                    const string langKey = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\Options";
                    // HKCU is per user, so the language and serial rows describe only the account
                    // running the checker; if the Options key is missing, neither the Shared row
                    // nor the Language row is added.
                    using ( RegistryKey rKey = Registry.CurrentUser.OpenSubKey( langKey, false ) )
                    {
                        if ( rKey != null )
                        {
                            // Default text shown when the Options key exists but has no
                            // LanguagePref value.
                            string lang = "(unset) Detect language from OS";
                            if ( rKey.GetValue( "LanguagePref" ) != null )
                                lang = rKey.GetValue( "LanguagePref" ) as string;

                            catInfo.Items.Add( new Item( "Shared", "", ItemState.Information ) );
                            catInfo.Items.Add( new Item( "Language Preference", lang ) );
                        }
                    }

                    // Check file system LR migration
                    string migrate = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ), @"GARRETRA\ELRORIA\LR.migrate.complete" );
                    // The marker check shares its try block with the language read, so an
                    // exception in that read also skips the migration row.
                    if ( File.Exists( migrate ) )
                        catInfo.Items.Add(new Item("Local to Roaming Migrate", "LR.migrate.complete found"));
                    else
                        catInfo.Items.Add(new Item("Local to Roaming Migrate", "LR.migrate.complete not found"));
                }
                catch (Exception) { }

                // Serial Number
                try
                {
                    const string serialKey = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\License";

                    using (RegistryKey rKey = Registry.CurrentUser.OpenSubKey(serialKey, false))
                    {
                        if (rKey != null)
                        {
                            string num = "";
                            if (rKey.GetValue("SerialNumber") != null)
                                num = rKey.GetValue("SerialNumber") as string;

                            // A SerialNumber value that is not a string makes num null, so Length
                            // throws and the catch adds the "Unable to load." warning; an empty
                            // string adds no row at all.
                            if (num.Length != 0)
                                catInfo.Items.Add(new Item("Serial Number", num));
                        }
                    }
                }
                catch (Exception)
                {
                    if (installed)
                        catInfo.Items.Add(new Item("Serial Number", "Unable to load.", ItemState.Warning));
                }

                // User files
                string ELRORIAFolder = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ), @"GARRETRA\" + regProductVersion );
                // The User Files row and the three file searches run only when
                // InstallState.AnyFilesUnderDirectory reports files under this folder.
                if ( InstallState.AnyFilesUnderDirectory( ELRORIAFolder ) )
                {
                    catInfo.Items.Add( new Item( "User Files Detected", ELRORIAFolder ) );

                    // Menu customizations
                    InstallState.SearchForSpecificFile( catInfo, ELRORIAFolder, "Menu Customization", "ELRORIA User-Customized Menu (*).jmpcust" );
                    InstallState.SearchForSpecificFile(catInfo, ELRORIAFolder, "Preferences", "elroria.pfs");
                    InstallState.SearchForSpecificFile(catInfo, ELRORIAFolder, "Home Window Layout", "homelayout.xml");
                }
            }
            
            // Returning null doesn't present a blank record. Just ignore
            if ( catInfo.Items.Count <= 1 )
                return null;

            return catInfo;
        }
    }
}
