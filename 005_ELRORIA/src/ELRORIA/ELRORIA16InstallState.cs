/*
 * Builds the "ELRORIA 16" report category from registry and file checks for each edition in the
 * version 16 table. LoadInfo calls LoadELRORIA16Info, which records shared HKCU options first.
 * Then, for every edition whose uninstall entry names an install folder, it adds to one shared
 * Category the executable version, license lookups, PER locations, previewer files, JVM details,
 * add-in and user-file findings. The out parameter returns the last found install folder, and
 * LoadInfo builds the ElroriaToJava categories from it. Rows are appended in call order, so moving
 * a step moves its lines in the report.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Diagnostics;
using ELRORIA.InstallInfo;

namespace ELRORIA
{
	/// <summary>
	/// Gathers install state for version 16 of each edition into one "ELRORIA 16" category. It
	/// matches the version 15 checker except for the preferences-driven PER lookup, the JVM check
	/// and the trial flags.
	/// </summary>
	class ELRORIA16InstallState
	{
		/// <summary>
		/// One row of the edition table. Name feeds the HKCU license key, the preferences lookup
		/// and the AppData paths, DisplayName heads the block, UninstallGUID completes the
		/// uninstall key, and DoPERCheck gates CheckForPerFile.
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
		/// Private and empty, because every member is static and LoadInfo is the way in.
		/// </summary>
		ELRORIA16InstallState()
		{
		}

        /// <summary>
        /// Paths are the install folder plus fixed relative paths. The Previewer64 set is checked
        /// only on a 64-bit OS, giving six checks there and three on a 32-bit OS.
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
        /// Checks up to three PER locations in order: the path named in elroria.pfs, then
        /// AppData\GARRETRA\&lt;productName&gt;\&lt;intVersion&gt; when checkUserLocation is set,
        /// then the install folder. Each one gets the next number, so the install folder is (3)
        /// when all three are checked.
        /// </summary>
        static void CheckForPerFile(Category category, string productName, string intVersion, string elroriaDir, bool checkUserLocation)
        {
			try
			{
                int locationCount = 1; //index starts at (1) for user preferable numbering
                string finalLocation = "";

                // A blank row opens the PER block, and blank rows later split it from the
                // install-folder check and close it.
                category.Items.Add(new Item("", "", HasPii.No));
                // The preferences location is always checked and always labelled (1), whatever
                // checkUserLocation is, so without the AppData check the install folder becomes
                // (2).
                category.Items.Add(new Item(String.Format("PER File Location ({0})", locationCount++), "Preferences", HasPii.Yes));
                // CheckForPreferencesFile is given the product name and version. An empty or null
                // result is reported as elroria.pfs not found, and the path parse is skipped.
                string appDataPrefs = InstallInfo.ELRORIAAnyVersion.CheckForPreferencesFile(productName, intVersion);
                if (!String.IsNullOrEmpty(appDataPrefs))
                {
                    // The license path read from the preferences is trimmed before use so that
                    // surrounding whitespace does not make File.Exists fail. An empty result means
                    // the preferences name no license file.
                    finalLocation = InstallInfo.ELRORIAAnyVersion.ParsePreferencesForLicenseFile(appDataPrefs).Trim();

                    if (!String.IsNullOrEmpty(finalLocation))
                    {
                        // This path comes from the preferences, so it may point anywhere. Its
                        // details are added only when the file exists.
                        if (System.IO.File.Exists(finalLocation))
                        {
                            category.Items.Add(new Item("Result", finalLocation + " exists", HasPii.Yes));
                            InstallInfo.ELRORIAAnyVersion.AddPerFileDetails(category, finalLocation, true);
                        }
                        else
                            category.Items.Add(new Item("Result", finalLocation + " not found", HasPii.Yes));
                    }
                    else
                        category.Items.Add(new Item("Result", "License File Path not specified", HasPii.No));
                }
                else
                    category.Items.Add(new Item("Result", "elroria.pfs not found", HasPii.No));

                if (checkUserLocation)
                {
                    //new behavior allowing a different per location for 14.0 using preferences
                    string appDataGARRETRA = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"GARRETRA\" + productName);
                    string prefDir = System.IO.Path.Combine(appDataGARRETRA, intVersion);
                    finalLocation = System.IO.Path.Combine(prefDir, @"ELRORIA.PER");
                    // Labelled (2) here, because the preferences check has already used (1).
                    category.Items.Add(new Item(String.Format("PER File Location ({0})", locationCount++), prefDir, HasPii.Yes));
                    // Presence alone decides the Result row; AddPerFileDetails runs only for a
                    // file that exists.
                    if (File.Exists(finalLocation))
                    {
                        category.Items.Add(new Item("Result", finalLocation + " exists", HasPii.Yes));
                        InstallInfo.ELRORIAAnyVersion.AddPerFileDetails(category, finalLocation, true);
                    }
                    else
                        category.Items.Add(new Item("Result", finalLocation + " not found", HasPii.Yes));
                }

                category.Items.Add(new Item("", "", HasPii.No));

                // Reset so the install-folder check cannot reuse an earlier path when elroriaDir
                // does not exist.
                finalLocation = "";

                category.Items.Add(new Item(String.Format("PER File Location ({0})", locationCount++), elroriaDir, HasPii.Yes));
                // The folder is tested first, so a missing install folder is reported as such
                // rather than as a missing ELRORIA.PER.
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
		/// Adds the version 16 category only when an edition was found. Advanced output adds
		/// ElroriaToJava categories built from the last install folder found.
		/// </summary>
		public static void LoadInfo(Collection<Category> categories, bool AdvancedOutput)
		{
            //load ELRORIA 16
            string elroriaDir;
            // elroriaDir receives the last found edition's folder in table order, or an empty
            // string when nothing was found.
            Category category = LoadELRORIA16Info(out elroriaDir);
            if (category != null)
            {
                categories.Add(category);
                if (AdvancedOutput && elroriaDir != null && elroriaDir.Length > 0)
                {
                    // One category per ElroriaToJava version, appended after the main category in
                    // this order.
                    categories.Add(InstallInfo.ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 16 ElroriaToJava Files (9.1.3)", elroriaDir, "9.1.3", true));
                    categories.Add(InstallInfo.ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 16 ElroriaToJava Files (9.2)", elroriaDir, "9.2", true));
                    categories.Add(InstallInfo.ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 16 ElroriaToJava Files (9.3)", elroriaDir, "9.3", true));
                    categories.Add(InstallInfo.ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 16 ElroriaToJava Files (9.4)", elroriaDir, "9.4", true));
                }
            }
		}
      
		/// <summary>
		/// Returns the category only when at least one edition was found, otherwise null, and
		/// reports the last found folder through outExeDir.
		/// </summary>
		static Category LoadELRORIA16Info(out string outExeDir)
		{
			Category category = new Category("ELRORIA 16");

			// On 64-bit Windows, 32-bit installers register uninstall entries under Wow6432Node,
			// so the prefix depends on OS bitness; each GUID is appended to it.
			string uninstallKey = OSInfo.Is64BitOS ?
				@"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\" :
				@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";

			// Row order sets the report order and which folder outExeDir ends with. The
			// professional and professional trial rows share the Name JMPPRO, and so share a
			// license key, preferences lookup and AppData folder. Only the first two rows run the
			// PER check.
			ProductInfo[] guidInfos = {
                    new ProductInfo () {
					Name = "ELRORIA",
					DisplayName = InstallShieldGuids.ELRORIA16AL.Description,
					UninstallGUID = InstallShieldGuids.ELRORIA16AL.GUID,
					DoPERCheck = true
				},
				new ProductInfo () {
					Name = "JMPPRO",
					DisplayName = InstallShieldGuids.ELRORIA16ALPRO.Description,
					UninstallGUID = InstallShieldGuids.ELRORIA16ALPRO.GUID,
					DoPERCheck = true
				},
                    new ProductInfo () {
					Name = "JMPEA",
					DisplayName = InstallShieldGuids.ELRORIA16EA.Description,
					UninstallGUID = InstallShieldGuids.ELRORIA16EA.GUID,
					DoPERCheck = false
				},
                 new ProductInfo () {
					Name = "JMPPRO",
					DisplayName = InstallShieldGuids.ELRORIA16PROTRIAL.Description,
					UninstallGUID = InstallShieldGuids.ELRORIA16PROTRIAL.GUID,
					DoPERCheck = false
				},
                new ProductInfo () {
					Name = "ELRORIA TRIAL",
					DisplayName = InstallShieldGuids.ELRORIA16TRIAL.Description,
					UninstallGUID = InstallShieldGuids.ELRORIA16TRIAL.GUID,
					DoPERCheck = false
				},
				    
			};

            {
                // Options are read from the current user's 16.0 key before any edition. They are
                // lost with the category if no edition is found.
                const string options = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\16.0\Options";
                try
                {
                    using (Microsoft.Win32.RegistryKey regOption = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(options, false))
                    {
                        if (regOption != null)
                        {
                            // This placeholder remains when LanguagePref is not set.
                            string languageValue = "(unset) Detect language from OS";
                            if (regOption.GetValue("LanguagePref") != null)
                                languageValue = regOption.GetValue("LanguagePref") as string;

                            category.Items.Add(new Item("Shared", "", ItemState.Information, HasPii.No));
                            category.Items.Add(new Item("Language Preference", languageValue, HasPii.No));
                        }
                    }

                    // The marker path has no version segment, so the same file is tested as in the
                    // version 15 report.
                    string migrateFile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"GARRETRA\ELRORIA\LR.migrate.complete");
                    if (File.Exists(migrateFile))
                        category.Items.Add(new Item("Local to Roaming Migrate", "LR.migrate.complete found", HasPii.No));
                    else
                        category.Items.Add(new Item("Local to Roaming Migrate", "LR.migrate.complete not found", HasPii.No));
                }
                catch (System.Exception) { }
            }

			int productsFound = 0;
            // Empty until an edition is found; each later find overwrites it, so with ELRORIA and
            // JMPPRO installed it ends as the JMPPRO folder.
            outExeDir = "";

			for (int i = 0 ; i < guidInfos.Length ; i++)
			{
				string installLocation = "";
				string prodName = guidInfos[i].Name;
				string displayName = guidInfos[i].DisplayName;			
				string key = uninstallKey + guidInfos[i].UninstallGUID;
				bool isTrial = guidInfos[i].IsTrial;

				try
				{
					// A missing uninstall key gives null and leaves installLocation empty, so the
					// edition adds no rows.
					using (Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key, false))
					{
						if (regKey != null)
						{
							// A key without InstallLocation produces a warning but no block. A
							// non-string value becomes null through the as cast and is treated as
							// not found.
							if (regKey.GetValue("InstallLocation") != null)
								installLocation = regKey.GetValue("InstallLocation") as string;
							else
								category.Items.Add(new Item("Registry Problem Detected", "HKLM\\" + key + " exists but the InstallDir value does not.", ItemState.Warning, HasPii.Yes));
						}
					}
				}
				catch (System.Exception) {}

				// Only a non-empty install folder counts toward productsFound and gets a block.
				if (installLocation != null && installLocation.Length > 0) //product was found
				{
					category.Items.Add(new Item(displayName, "", ItemState.Information, HasPii.Yes));
					category.Items.Add(new Item(" ", " ", HasPii.No));

					productsFound++;
					string exeloc = Path.Combine(installLocation, "elroria.exe");
                    outExeDir = installLocation;

					category.Items.Add(new Item("Installed location", exeloc, HasPii.Yes));

					// Defaults kept, with the Warning state, when the version cannot be read.
					string version		= "Cannot determine".ToString();
					string lastModified	= "Cannot determine".ToString();
					ItemState st		= ItemState.Warning;

					try
					{
						// A missing executable makes GetVersionInfo throw FileNotFoundException.
						// The catch then records "Missing elroria.exe", the File Date row is
						// skipped, and the finally block still adds the service pack row.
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
                        version = string.Format("Missing {0}", "elroria.exe");
                    }
					finally
					{
						category.Items.Add(new Item("Service pack level", version, st, HasPii.No));
					}

					try
					{
                        // {0} takes the row's Name, for example SOFTWARE\GARRETRA Institute
                        // Inc.\JMPPRO\16.0\License under HKCU for both JMPPRO rows.
                        const string elroria16Lic = @"SOFTWARE\GARRETRA Institute Inc.\{0}\16.0\License";
						using (Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(String.Format(elroria16Lic, prodName), false))
						{
							if (isTrial && regKey != null)
							{
								string value = "Expires: Unknown";
								if (regKey.GetValue("ExpirationDate") != null)
									value = "Expires: " + regKey.GetValue("ExpirationDate");

								category.Items.Add(new Item("Activated", value, HasPii.No));
							}
						}

						// The PER check sits in the same try as the license read, so an exception
						// opening the license key also skips it.
						if (installLocation != null && installLocation.Length > 0 && guidInfos[i].DoPERCheck)
							CheckForPerFile(category, prodName, "16", installLocation, true);
					}
					catch (System.Exception) { }

                    InstallInfo.ELRORIAAnyVersion.CheckForElroriaStartJSL(category, installLocation);
					CheckForElroriaPreviewer(category, installLocation);
                    // Unlike version 15, the JVM details for the install folder are added here,
                    // between the previewer and Excel add-in rows.
                    InstallInfo.JavaInfo.LoadAzulJVMInfo(category, installLocation);     
                    InstallInfo.ExcelChecker.CheckForAddIn(category, installLocation);

                    // One path per edition, for example AppData\GARRETRA\ELRORIA TRIAL\16 for the
                    // trial row. The deep searches run only when AnyFilesUnderDirectory finds
                    // something there.
                    string userPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"GARRETRA\" + prodName + @"\16");
                    if (InstallState.AnyFilesUnderDirectory(userPath))
                    {
                        category.Items.Add(new Item("User Files Detected", userPath, HasPii.Yes));
                        InstallState.DeepSearchForSpecificFile(category, userPath, "Menu Customization", "ELRORIA User-Customized Menu (*).jmpcust");
                        InstallState.DeepSearchForSpecificFile(category, userPath, "Preferences", "elroria.pfs");
                        InstallState.DeepSearchForSpecificFile(category, userPath, "Home Window Layout", "homelayout.xml");
                    }
				}
			}

			// Null makes LoadInfo add nothing, discarding any shared option rows already in the
			// category.
			if (productsFound > 0)
				return category;
			
			return null;
		}
    }
}
