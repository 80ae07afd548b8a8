/*
 * Collects every installed ELRORIA 13 edition into a single Category, finding each edition by an
 * InstallShield GUID under the HKLM Uninstall key rather than by version subkeys.
 * LoadELRORIA13Info first adds shared rows for the language preference and the roaming-migration
 * marker. For each edition with an InstallLocation it then appends the executable version,
 * architecture, start file, previewer files, serial number, PER locations and user files. It
 * returns the install folder through outExeDir, and LoadInfo uses that folder to add the
 * ElroriaToJava categories.
 */
using System;
using Microsoft.Win32;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;

namespace ELRORIA.InstallInfo
{
	/// <summary>
	/// Reports the ELRORIA 13 editions found through their uninstall entries, all merged into one "ELRORIA
	/// 13" category. Only static members are used; the private constructor stops instances.
	/// </summary>
	class ELRORIA13InstallState
	{
		private ELRORIA13InstallState()
		{
		}

		/// <summary>
		/// Describes one edition to probe. Name builds the HKCU Options and License keys and the
		/// AppData folder, DisplayName titles the edition's header row, UninstallGUID names its
		/// Uninstall subkey, and DoPERCheck decides whether CheckForPerFile runs.
		/// </summary>
		internal struct ProductInfo
		{
			public string Name;
			public string DisplayName;
			public string UninstallGUID;
			public bool DoPERCheck;
		}
		
		/// <summary>
		/// Each path is relative to the install folder, for example
		/// Resources\Previewer32\jmppreviewer.exe. The 64-bit copies under Previewer64 are listed
		/// only when OSInfo.Is64BitOS is true.
		/// </summary>
		private static void CheckForElroriaPreviewer(Category category, string elroriaDir)
		{ 
			InstallState.AddFileVersionItem("ELRORIA Journal Previewer", Path.Combine(elroriaDir, @"Resources\Previewer32\jmppreviewer.exe"), category);

			InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails", Path.Combine(elroriaDir, @"Resources\Previewer32\ELRORIAThumbnails.dll"), category);

			InstallState.AddFileVersionItem("ELRORIA Data Table Previewer", Path.Combine(elroriaDir, @"Resources\Previewer32\JMPDTPreview.exe"), category);

			if (OSInfo.Is64BitOS) 
			{ 
				InstallState.AddFileVersionItem("ELRORIA Journal Previewer (64-bit)", Path.Combine(elroriaDir, @"Resources\Previewer64\jmppreviewer.exe"), category);
				
				InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails (64-bit)", Path.Combine(elroriaDir, @"Resources\Previewer64\ELRORIAThumbnails.dll"), category);

				InstallState.AddFileVersionItem("ELRORIA Data Table Previewer (64-bit)", Path.Combine(elroriaDir, @"Resources\Previewer64\JMPDTPreview.exe"), category);
			}
		}

		/// <summary>
		/// Lists up to three PER locations in order: the HKCU ELRORIAPerPath value, the roaming AppData
		/// folder (only when checkUserLocation is set), then the install folder. count numbers them
		/// 1, 2, 3, or 1, 2 when the user location is skipped.
		/// </summary>
		static void CheckForPerFile(Category category, string productName, string version, string intVersion, string elroriaDir, bool checkUserLocation)
		{
			// An exception ends the PER report early, keeping the rows already added but skipping
			// the closing blank row.
			try
			{ 
				int count = 1;
				string perFilename = "";

				// For example, product "ELRORIA" and version "13.0" give SOFTWARE\GARRETRA Institute
				// Inc.\ELRORIA\13.0\Options.
				string keyName = @"SOFTWARE\GARRETRA Institute Inc.\" + productName + @"\" + version + @"\Options";
				// The blank Item rows separate the HKCU, user-folder and install-folder groups in
				// the output.
				category.Items.Add(new Item("", "", HasPii.No));
				category.Items.Add(new Item(string.Format("PER File Location ({0})", count++), @"HKCU\" + keyName, HasPii.Yes));

				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyName, false))
				{
					if (key == null)
					{
						category.Items.Add(new Item("Result", @"Options registry key not found", HasPii.No));
					}
					else
					{
						// The as cast gives null for a missing or non-string value, which is
						// reported as not found.
						perFilename = key.GetValue("ELRORIAPerPath") as string;
						if (perFilename == null)
						{
							category.Items.Add(new Item("Result", @"ELRORIAPerPath value not found", HasPii.No));
						}
						else if (perFilename.Length == 0)
						{
							// An empty value is flagged as a warning rather than treated as
							// missing.
							category.Items.Add(new Item("Result", @"ELRORIAPerPath value exists but is empty", ItemState.Warning, HasPii.Yes));
						}
						else
						{
							if (File.Exists(perFilename))
							{
								category.Items.Add(new Item("Result", perFilename + " exists", HasPii.Yes));
								ELRORIAAnyVersion.AddPerFileDetails(category, perFilename, false);
							}
							else
							{
								category.Items.Add(new Item("Result", perFilename + " not found", HasPii.Yes));
							}
						}
					}
				}

				category.Items.Add(new Item("", "", HasPii.No));

				// The folder uses intVersion ("13"), not version ("13.0"), giving a path such as
				// AppData\Roaming\GARRETRA\ELRORIA\13\ELRORIA.PER.
				if (checkUserLocation)
				{ 
					string userLocation = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
					// Name is part of the folder, so JMPPRO uses ...\GARRETRA\JMPPRO\13 while
					// ELRORIA uses ...\GARRETRA\ELRORIA\13.
					userLocation = Path.Combine(userLocation, @"GARRETRA\" + productName);
					userLocation = Path.Combine(userLocation, intVersion);

					perFilename = Path.Combine(userLocation, @"ELRORIA.PER");

					category.Items.Add(new Item(string.Format("PER File Location ({0})", count++), userLocation, HasPii.Yes));

					if (File.Exists(perFilename))
					{
						category.Items.Add(new Item("Result", perFilename + " exists", HasPii.Yes));
						ELRORIAAnyVersion.AddPerFileDetails(category, perFilename, false);
					}
					else
					{
						category.Items.Add(new Item("Result", perFilename + " not found", HasPii.Yes));
					}
				}

				category.Items.Add(new Item("", "", HasPii.No));

				category.Items.Add(new Item(string.Format("PER File Location ({0})", count++), elroriaDir, HasPii.Yes));
			
                // A missing install folder produces one "Result" row naming the folder instead of
                // the ELRORIA.PER path.
                if (Directory.Exists(elroriaDir))
                {
                    perFilename = Path.Combine(elroriaDir, @"ELRORIA.PER");

					if (File.Exists(perFilename))
					{
						category.Items.Add(new Item("Result", perFilename + " exists", HasPii.Yes));
						ELRORIAAnyVersion.AddPerFileDetails(category, perFilename, false);
					}
					else
					{
						category.Items.Add(new Item("Result", perFilename + " not found", HasPii.Yes));
					}
                }
                else
                {
					category.Items.Add(new Item("Result", elroriaDir + " not found", HasPii.Yes));
                }

				category.Items.Add(new Item("", "", HasPii.No));
			}
			catch (Exception) 
			{ 
				// Something went wrong with checking the PER file
				return;
			}
		}
	
		/// <summary>
		/// The ElroriaToJava categories are added only when ELRORIA 13 was found and advanced output is on.
		/// They use the install folder of the last edition found.
		/// </summary>
		public static void LoadInfo(Collection<Category> categories, bool AdvancedOutput)
		{
			string elroria13Dir;
			Category category = LoadELRORIA13Info(out elroria13Dir);
			if (category != null)
			{ 
				categories.Add(category);

				if (AdvancedOutput && elroria13Dir != null && elroria13Dir.Length > 0)
				{ 
					// The four categories differ only in the version string passed, 9.1.3, 9.2,
					// 9.3 and 9.4, and are added in that order.
					categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 13 ElroriaToJava Files (9.1.3)", elroria13Dir, "9.1.3", true));
					categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 13 ElroriaToJava Files (9.2)", elroria13Dir, "9.2", true));
					categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 13 ElroriaToJava Files (9.3)", elroria13Dir, "9.3", true));
					categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 13 ElroriaToJava Files (9.4)", elroria13Dir, "9.4", true));
				}
			}
		}

		static Category LoadELRORIA13Info(out string outExeDir)
		{
			Category category = new Category("ELRORIA 13");
			// On a 64-bit OS the Uninstall entries are read through Wow6432Node, the registry view
			// where 32-bit installers record them.
			string maybeWow = OSInfo.Is64BitOS? @"SOFTWARE\Wow6432Node\": @"SOFTWARE\";
			string removePath = maybeWow + @"Microsoft\Windows\CurrentVersion\Uninstall\";
		
			// Only ELRORIA and JMPPRO have DoPERCheck set, so the two SW editions get no PER rows
			// but still get the user-file search.
			ProductInfo[] checkProducts = new ProductInfo[] 
			{ 
				new ProductInfo() { Name = "ELRORIA", DisplayName = InstallShieldGuids.ELRORIA13AL.Description, UninstallGUID = InstallShieldGuids.ELRORIA13AL.GUID, DoPERCheck = true },
				new ProductInfo() { Name = "JMPPRO", DisplayName = InstallShieldGuids.ELRORIA13ALPRO.Description, UninstallGUID = InstallShieldGuids.ELRORIA13ALPRO.GUID, DoPERCheck = true },
				new ProductInfo() { Name = "JMPSW", DisplayName = InstallShieldGuids.ELRORIA13SW.Description, UninstallGUID = InstallShieldGuids.ELRORIA13SW.GUID, DoPERCheck = false },
				new ProductInfo() { Name = "JMPPROSW", DisplayName = InstallShieldGuids.ELRORIA13EA.Description, UninstallGUID = InstallShieldGuids.ELRORIA13EA.GUID, DoPERCheck = false }
			};

			int totalFound = 0;
			outExeDir = "";

			try
			{
				// The language preference always comes from the ELRORIA 13.0 Options key,
				// whichever editions are installed. The "Shared" header is added only when that
				// key exists.
				string keyName = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\13.0\Options";
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyName, false))
				{
					if (key != null)
					{
						string value = "(unset) Detect language from OS";
						if (key.GetValue("LanguagePref") != null)
							value = key.GetValue("LanguagePref") as string;

						category.Items.Add(new Item("Shared", "", ItemState.Information, HasPii.No));
						category.Items.Add(new Item("Language Preference", value, HasPii.No));
					}
				}

				// The marker file is looked up in roaming AppData, for example
				// ...\Roaming\GARRETRA\ELRORIA\LR.migrate.complete. A row is added whether or not
				// the file exists.
				string filename = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData),
					@"GARRETRA\ELRORIA\LR.migrate.complete");
				if (File.Exists(filename))
					category.Items.Add(new Item("Local to Roaming Migrate", @"LR.migrate.complete found", HasPii.No));
				else
					category.Items.Add(new Item("Local to Roaming Migrate", @"LR.migrate.complete not found", HasPii.No));
			}
			catch (Exception) { }

			for(int i=0;i<checkProducts.Length;i++)
			{ 
				string installDir = "";
				// Every edition is checked for elroria.exe, unlike the 4.x and 5.x reporters,
				// which build the name from the product.
				string exeName = "elroria.exe";
				string name = checkProducts[i].Name;
				string displayName = checkProducts[i].DisplayName;
		
				string productKey = removePath + checkProducts[i].UninstallGUID;
				try
				{
					using(RegistryKey key = Registry.LocalMachine.OpenSubKey(productKey, false))
					{
						if (key != null)
						{
							// A missing InstallLocation adds a warning but leaves installDir
							// empty, so the edition is not counted and the loop moves on.
							if (key.GetValue("InstallLocation") != null)
								installDir = key.GetValue("InstallLocation") as string;
							else
								category.Items.Add(new Item("Registry Problem Detected", @"HKLM\" + productKey + " exists but the InstallDir value does not.", ItemState.Warning, HasPii.Yes));
						}
					}
				}
				catch (Exception) { }

				// found is also false when InstallLocation is not a string, since the as cast then
				// yields null.
				bool found = installDir != null && installDir.Length > 0;
				if (found)
				{ 
					// The Information row carries the edition's DisplayName as a header, followed
					// by a spacer row, before that edition's details.
					category.Items.Add(new Item(displayName, "", ItemState.Information, HasPii.Yes));
					category.Items.Add(new Item(" ", " ", HasPii.No));
					// totalFound decides at the end whether the category is returned at all.
					++totalFound;
					string installedlocation = Path.Combine(installDir, exeName);;
					// checkProducts order decides which folder is kept: JMPPROSW replaces JMPSW,
					// JMPPRO and ELRORIA when all four are present.
					outExeDir = installDir;
			
					category.Items.Add(new Item("Installed location", installedlocation, HasPii.Yes));

					string version = "Cannot determine";
					string fileDate = "Cannot determine";
					ItemState state = ItemState.Warning;
					// A missing exe makes GetVersionInfo throw. The catch then sets "Missing
					// elroria.exe", and the finally still records the service pack row. Architecture
					// and file date are skipped in that case.
					try
					{
						FileVersionInfo info = FileVersionInfo.GetVersionInfo(installedlocation);
							if (info != null)
							{
								version = info.FileVersion;
								state = ItemState.Normal;
								fileDate = File.GetLastWriteTime(installedlocation).ToString();
							}

							// The architecture and File Date rows are written inside the try, so
							// in the output they come before the "Service pack level" row that the
							// finally adds.
							InstallState.AddExeArchitecture(installedlocation, category);

							category.Items.Add(new Item("File Date", fileDate, state, HasPii.No));
					}
					catch
					{
						version = string.Format("Missing {0}", exeName);
					}
					finally
					{
						category.Items.Add(new Item("Service pack level", version, state, HasPii.No));
					}

					ELRORIAAnyVersion.CheckForElroriaStartJSL(category, installDir);

					CheckForElroriaPreviewer(category, installDir);
			
					// CheckForPerFile catches its own exceptions, so this catch reports failures
					// in reading the License key. Such a failure also skips the PER check.
					try
					{
						// The serial number is in a subfolder
						string keyName = @"SOFTWARE\GARRETRA Institute Inc.\" + name + @"\13.0\License";
						// For example, edition JMPPRO reads HKCU SOFTWARE\GARRETRA Institute
						// Inc.\JMPPRO\13.0\License.
						using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyName, false))
						{
							if (key != null)
							{
								string serial = "";
								if (key.GetValue("SerialNumber") != null)
									serial = key.GetValue("SerialNumber") as string;
								// An empty or absent SerialNumber adds no row.
								if (serial.Length != 0)
									category.Items.Add(new Item("Serial Number", serial, HasPii.Yes));
							}
						}
					
						if (found && checkProducts[i].DoPERCheck)
							CheckForPerFile(category, name, "13.0", "13", installDir, true);
					}
					catch (Exception) 
					{ 
						if (found)
							category.Items.Add(new Item("Serial Number", "Unable to load.", ItemState.Warning, HasPii.No));
					}

					// check for user files
					string userLocation = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
					// This runs for every found edition, including those without a PER check; for
					// example, JMPSW gives AppData\Roaming\GARRETRA\JMPSW\13.
					userLocation = Path.Combine(userLocation, @"GARRETRA\" + name + @"\13");
					if (InstallState.AnyFilesUnderDirectory(userLocation))
					{
						category.Items.Add(new Item("User Files Detected", userLocation, HasPii.Yes));

						// Three searches run under that folder, one each for the menu
						// customization pattern, elroria.pfs and homelayout.xml, and each has its
						// own label.
						InstallState.DeepSearchForSpecificFile(category, userLocation, "Menu Customization", @"ELRORIA User-Customized Menu (*).jmpcust");
						InstallState.DeepSearchForSpecificFile(category, userLocation, "Preferences", @"elroria.pfs");
						InstallState.DeepSearchForSpecificFile(category, userLocation, "Home Window Layout", @"homelayout.xml");
					}
				}
			}

			// Returning null when no edition was found also discards the shared language and
			// migration rows.
			if (totalFound <= 0)
				return null;
			else
				return category;
		}
	}
}
