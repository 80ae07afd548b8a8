/*
 * Builds the "ELRORIA 15" report category by probing the registry and file system for each edition
 * in the table inside LoadELRORIA15Info. LoadInfo is the entry point. It calls LoadELRORIA15Info,
 * which first records shared HKCU options. It then looks up each edition's uninstall entry under
 * HKLM, and for every edition with an install folder it adds the executable version, trial expiry,
 * PER license locations, previewer files, add-in and user-file findings. All rows go into one
 * shared Category in call order, so the order of steps here is the order of lines in the report.
 * The last install folder found comes back through an out parameter, and LoadInfo uses it to
 * append ElroriaToJava categories.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Diagnostics;
using ELRORIA.InstallInfo;

namespace ELRORIA
{
	/// <summary>
	/// Gathers install state for version 15 of each known product edition into one "ELRORIA 15"
	/// category. Every check swallows its own exceptions, so a failing registry or file read drops
	/// lines from the report instead of aborting it.
	/// </summary>
	class ELRORIA15InstallState
	{
		/// <summary>
		/// One row of the edition table. Name is the segment used in the HKCU license key and the
		/// AppData paths, DisplayName heads the edition's block, UninstallGUID is appended to the
		/// uninstall key prefix, DoPERCheck gates CheckForPerFile, and IsTrial gates the expiry
		/// lookup.
		/// </summary>
		class ProductInfo
		{
			public string Name;
			public string DisplayName;
			public string UninstallGUID;
			public bool DoPERCheck;
			public bool IsTrial { get; set; }
		}

		/// <summary>
		/// Private and empty, because every member is static and callers go through LoadInfo
		/// without an instance.
		/// </summary>
		ELRORIA15InstallState()
		{
		}

        /// <summary>
        /// Builds each path from the install folder plus a fixed relative path under
        /// Resources\Previewer32, and adds the same three files under Resources\Previewer64 only on
        /// a 64-bit OS, so a 64-bit machine gets six checks and a 32-bit one three.
        /// </summary>
        static void CheckForElroriaPreviewer(Category category, string elroriaDir)
        {
            InstallState.AddFileVersionItem("ELRORIA Journal Previewer", System.IO.Path.Combine(elroriaDir, @"Resources\Previewer32\jmppreviewer.exe"), category);
            InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails", System.IO.Path.Combine(elroriaDir, @"Resources\Previewer32\ELRORIAThumbnails.dll"), category);
            InstallState.AddFileVersionItem("ELRORIA Data Table Previewer", System.IO.Path.Combine(elroriaDir, @"Resources\Previewer32\JMPDTPreview.exe"), category);
            if (OSInfo.Is64BitOS)
            {
                InstallState.AddFileVersionItem("ELRORIA Journal Previewer (64-bit)", System.IO.Path.Combine(elroriaDir, @"Resources\Previewer64\jmppreviewer.exe"), category);
                InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails (64-bit)", System.IO.Path.Combine(elroriaDir, @"Resources\Previewer64\ELRORIAThumbnails.dll"), category);
                InstallState.AddFileVersionItem("ELRORIA Data Table Previewer (64-bit)", System.IO.Path.Combine(elroriaDir, @"Resources\Previewer64\JMPDTPreview.exe"), category);
            }
        }

        /// <summary>
        /// Reports each place a ELRORIA.PER license file may live, numbered in the order checked.
        /// With checkUserLocation it first looks at
        /// AppData\GARRETRA\&lt;productName&gt;\&lt;intVersion&gt; (for example
        /// ...\GARRETRA\JMPPRO\15), then the install folder.
        /// </summary>
        static void CheckForPerFile(Category category, string productName, string intVersion, string elroriaDir, bool checkUserLocation)
        {
			try
			{
                int locationCount = 1; //index starts at (1) for user preferable numbering
                string finalLocation = "";
                // Blank rows before, between and after the location checks set the PER block apart
                // from the edition's other lines.
                category.Items.Add(new Item("", "", HasPii.No));
                if (checkUserLocation)
                {
                    //new behavior allowing a different per location for 14.0 using preferences
                    string appDataGARRETRA = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"GARRETRA\" + productName);
                    string prefDir = System.IO.Path.Combine(appDataGARRETRA, intVersion);
                    finalLocation = System.IO.Path.Combine(prefDir, @"ELRORIA.PER");
                    // locationCount++ uses the counter and then advances it, so with
                    // checkUserLocation the AppData folder is labelled (1) and the install folder
                    // (2); without it the install folder is (1).
                    category.Items.Add(new Item(String.Format("PER File Location ({0})", locationCount++), prefDir, HasPii.Yes));
                    // Only presence is tested here; AddPerFileDetails reports the file's contents
                    // and is reached only when the file exists.
                    if (File.Exists(finalLocation))
                    {
                        category.Items.Add(new Item("Result", finalLocation + " exists", HasPii.Yes));
                        InstallInfo.ELRORIAAnyVersion.AddPerFileDetails(category, finalLocation, true);
                    }
                    else
                        category.Items.Add(new Item("Result", finalLocation + " not found", HasPii.Yes));
                }

                category.Items.Add(new Item("", "", HasPii.No));

                // Reset so the install-folder check cannot report the AppData path when
                // elroriaDir does not exist.
                finalLocation = "";

                category.Items.Add(new Item(String.Format("PER File Location ({0})", locationCount++), elroriaDir, HasPii.Yes));
                // The folder is tested before the file, so a missing install folder is reported as
                // the folder not found rather than as a missing ELRORIA.PER.
                if (Directory.Exists(elroriaDir))
                {
                    finalLocation = System.IO.Path.Combine(elroriaDir, @"ELRORIA.PER");
                    if (File.Exists(finalLocation))
                    {
                        category.Items.Add(new Item("Result", finalLocation + " exists", HasPii.Yes));
                        InstallInfo.ELRORIAAnyVersion.AddPerFileDetails(category, finalLocation, true);
                    }
                    else
                        category.Items.Add(new Item("Result", finalLocation + " not found", HasPii.Yes));
                }
                else
                    category.Items.Add(new Item("Result", elroriaDir + " not found", HasPii.Yes));

                category.Items.Add(new Item("", "", HasPii.No));
            }
			catch ( System.Exception ) {}
		}
        
		/// <summary>
		/// Adds the version 15 category only when at least one edition was found. Advanced output
		/// adds one ElroriaToJava category for each listed version, all built from the last
		/// install folder found.
		/// </summary>
		public static void LoadInfo(Collection< Category > categories, bool AdvancedOutput)
		{
            //load ELRORIA 15
            string elroriaDir;
            // elroriaDir receives the install folder of the last edition found in table order, or
            // an empty string when none was found.
            Category category = LoadELRORIA15Info(out elroriaDir);
            if (category != null)
            {
                categories.Add(category);
                if (AdvancedOutput && elroriaDir != null && elroriaDir.Length > 0)
                {
                    // Each ElroriaToJava version gets its own category, appended after the main
                    // one in this fixed order.
                    categories.Add(InstallInfo.ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 15 ElroriaToJava Files (9.1.3)", elroriaDir, "9.1.3", true));
                    categories.Add(InstallInfo.ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 15 ElroriaToJava Files (9.2)", elroriaDir, "9.2", true));
                    categories.Add(InstallInfo.ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 15 ElroriaToJava Files (9.3)", elroriaDir, "9.3", true));
                    categories.Add(InstallInfo.ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 15 ElroriaToJava Files (9.4)", elroriaDir, "9.4", true));
                }
            }
		}
      
		/// <summary>
		/// Returns the filled category, or null when no edition was found, and passes the last
		/// found install folder back through outExeDir.
		/// </summary>
		static Category LoadELRORIA15Info(out string outExeDir)
		{
			Category category = new Category("ELRORIA 15");

			// On 64-bit Windows, 32-bit installers register their uninstall entries under
			// Wow6432Node, so the prefix is chosen by OS bitness; each edition's GUID is appended
			// to it.
			string uninstallKey = OSInfo.Is64BitOS ?
				@"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\" :
				@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";

			// Table order sets the report order and decides which folder ends in outExeDir. The
			// professional and professional trial rows share the Name JMPPRO, so they read the
			// same license key and AppData folder. Only the first two rows run the PER check, and
			// only the last row is a trial.
			ProductInfo[] guidInfos = {
                    new ProductInfo () {
					Name = "ELRORIA",
					DisplayName = InstallShieldGuids.ELRORIA15AL.Description,
					UninstallGUID = InstallShieldGuids.ELRORIA15AL.GUID,
					DoPERCheck = true
				},
				new ProductInfo () {
					Name = "JMPPRO",
					DisplayName = InstallShieldGuids.ELRORIA15ALPRO.Description,
					UninstallGUID = InstallShieldGuids.ELRORIA15ALPRO.GUID,
					DoPERCheck = true
				},
                    new ProductInfo () {
					Name = "JMPEA",
					DisplayName = InstallShieldGuids.ELRORIA15EA.Description,
					UninstallGUID = InstallShieldGuids.ELRORIA15EA.GUID,
					DoPERCheck = false
				},
                 new ProductInfo () {
					Name = "JMPPRO",
					DisplayName = InstallShieldGuids.ELRORIA15PROTRIAL.Description,
					UninstallGUID = InstallShieldGuids.ELRORIA15PROTRIAL.GUID,
					DoPERCheck = false
				},
                new ProductInfo () {
					Name = "ELRORIA TRIAL",
					DisplayName = InstallShieldGuids.ELRORIA15TRIAL.Description,
					UninstallGUID = InstallShieldGuids.ELRORIA15TRIAL.GUID,
					DoPERCheck = false,
                    IsTrial = true
				},
				    
			};

            {
                // Shared settings come from the current user's 15.0 Options key and are added
                // before any edition. If no edition is found, they are dropped together with the
                // category.
                const string options = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\15.0\Options";
                try
                {
                    using (Microsoft.Win32.RegistryKey regOption = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(options, false))
                    {
                        if (regOption != null)
                        {
                            // A missing LanguagePref value keeps this placeholder text in the
                            // report.
                            string languageValue = "(unset) Detect language from OS";
                            if (regOption.GetValue("LanguagePref") != null)
                                languageValue = regOption.GetValue("LanguagePref") as string;

                            category.Items.Add(new Item("Shared", "", ItemState.Information, HasPii.No));
                            category.Items.Add(new Item("Language Preference", languageValue, HasPii.No));
                        }
                    }

                    // The migration marker path has no version segment, so the version 15 and 16
                    // reports test the same file.
                    string migrateFile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"GARRETRA\ELRORIA\LR.migrate.complete");
                    if (File.Exists(migrateFile))
                        category.Items.Add(new Item("Local to Roaming Migrate", "LR.migrate.complete found", HasPii.No));
                    else
                        category.Items.Add(new Item("Local to Roaming Migrate", "LR.migrate.complete not found", HasPii.No));
                }
                catch (System.Exception) { }
            }

			int productsFound = 0;
            // Set to empty first so the out parameter has a value even when nothing is found. Each
            // found edition overwrites it: with ELRORIA and JMPEA both installed, it ends as the
            // JMPEA folder.
            outExeDir = "";

			for (int i = 0 ; i < guidInfos.Length ; i++)
			{
				string installLocation = "";
				string exeName = "elroria.exe";
				string prodName = guidInfos[i].Name;
				string displayName = guidInfos[i].DisplayName;			
				string key = uninstallKey + guidInfos[i].UninstallGUID;
				bool isTrial = guidInfos[i].IsTrial;

				try
				{
					// OpenSubKey returns null for a missing key, which leaves installLocation
					// empty and skips the edition without adding a line.
					using (Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key, false))
					{
						if (regKey != null)
						{
							// An uninstall key without InstallLocation gets a warning row but no
							// block. A non-string value becomes null through the as cast, and the
							// found check below skips it.
							if (regKey.GetValue("InstallLocation") != null)
								installLocation = regKey.GetValue("InstallLocation") as string;
							else
								category.Items.Add(new Item("Registry Problem Detected", "HKLM\\" + key + " exists but the InstallDir value does not.", ItemState.Warning, HasPii.Yes));
						}
					}
				}
				catch (System.Exception) {}

				// Only a non-empty InstallLocation counts as an installed edition and raises
				// productsFound.
				if (installLocation != null && installLocation.Length > 0) //product was found
				{
					category.Items.Add(new Item(displayName, "", ItemState.Information, HasPii.Yes));
					category.Items.Add(new Item(" ", " ", HasPii.No));

					productsFound++;
					string exeloc = Path.Combine(installLocation, exeName);
                    outExeDir = installLocation;

					category.Items.Add(new Item("Installed location", exeloc, HasPii.Yes));

					// These defaults and the Warning state remain in the rows when the version
					// lookup fails.
					string version		= "Cannot determine".ToString();
					string lastModified	= "Cannot determine".ToString();
					ItemState st		= ItemState.Warning;

					try
					{
						// GetVersionInfo throws FileNotFoundException for a missing file. The
						// catch then sets the version to "Missing elroria.exe" and the File Date
						// row is skipped, while the finally block still writes the service pack
						// row with the Warning state.
						FileVersionInfo exeInfo = FileVersionInfo.GetVersionInfo(exeloc);
						if (exeInfo != null)
						{
							version = exeInfo.FileVersion;
							st = ItemState.Normal;

							lastModified = File.GetLastWriteTime(exeloc).ToString();
						}

                        InstallState.AddExeArchitecture(exeloc, category);

						category.Items.Add(new Item("File Date", lastModified, st, HasPii.No));
					}
                    catch
                    {
                        version = string.Format("Missing {0}", exeName);
                    }
					finally
					{
						category.Items.Add(new Item("Service pack level", version, st, HasPii.No));
					}

					try
					{
                        // {0} takes the row's Name, so the trial row reads SOFTWARE\GARRETRA
                        // Institute Inc.\ELRORIA TRIAL\15.0\License under HKCU.
                        const string elroria15Lic = @"SOFTWARE\GARRETRA Institute Inc.\{0}\15.0\License";
						using (Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(String.Format(elroria15Lic, prodName), false))
						{
							// Only a trial row whose license key exists gets an Activated line.
							// ExpirationDate is shown as stored, or as "Expires: Unknown" when the
							// value is absent.
							if (isTrial && regKey != null)
							{
								string value = "Expires: Unknown";
								if (regKey.GetValue("ExpirationDate") != null)
									value = "Expires: " + regKey.GetValue("ExpirationDate");

								category.Items.Add(new Item("Activated", value, HasPii.No));
							}
						}

						// The PER lookup shares this try with the license read, so an exception
						// while opening the license key also skips the PER block.
						if (installLocation != null && installLocation.Length > 0 && guidInfos[i].DoPERCheck)
							CheckForPerFile(category, prodName, "15", installLocation, true);
					}
					catch (System.Exception) { }

                    InstallInfo.ELRORIAAnyVersion.CheckForElroriaStartJSL(category, installLocation);
					CheckForElroriaPreviewer(category, installLocation);
                    InstallInfo.ExcelChecker.CheckForAddIn(category, installLocation);

                    // The path is per edition, for example AppData\GARRETRA\JMPEA\15 for the JMPEA
                    // row. The three file searches run only when AnyFilesUnderDirectory finds
                    // something under it.
                    string userPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"GARRETRA\" + prodName + @"\15");
                    if (InstallState.AnyFilesUnderDirectory(userPath))
                    {
                        category.Items.Add(new Item("User Files Detected", userPath, HasPii.Yes));
                        InstallState.DeepSearchForSpecificFile(category, userPath, "Menu Customization", "ELRORIA User-Customized Menu (*).jmpcust");
                        InstallState.DeepSearchForSpecificFile(category, userPath, "Preferences", "elroria.pfs");
                        InstallState.DeepSearchForSpecificFile(category, userPath, "Home Window Layout", "homelayout.xml");
                    }
				}
			}

			// Returning null tells LoadInfo to add nothing, even though shared option rows may
			// already be in the category.
			if (productsFound > 0)
				return category;
			
			return null;
		}
    }
}
