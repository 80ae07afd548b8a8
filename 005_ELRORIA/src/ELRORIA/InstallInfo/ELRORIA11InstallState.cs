using System;
using Microsoft.Win32;
using System.Diagnostics;
using System.IO;
using System.Collections.ObjectModel;

namespace ELRORIA.InstallInfo
{
	/// <summary>
	/// Gathers the ELRORIA 11 section of the report: the shared language setting, then, for each of
	/// four product editions found under the Uninstall key, its exe version, previewers, serial
	/// number, PER files and user customisation files.
	/// </summary>
	class ELRORIA11InstallState
	{
		/// <summary>
		/// One product edition to probe. Name is used both as the HKCU product key and as the
		/// folder name under AppData; DoPERCheck turns the PER file search on for that edition.
		/// </summary>
		internal struct ProductInfo
		{
			public string Name;
			public string DisplayName;
			public string UninstallGUID;
			public bool DoPERCheck;
		}

		/// <summary>
		/// Only static members are used, so no instances are created.
		/// </summary>
		private ELRORIA11InstallState() { }


		/// <summary>
		/// Adds version rows for the 32-bit previewer files, and on a 64-bit OS also for the
		/// Previewer64 copies. The 64-bit rows are skipped on a 32-bit OS.
		/// </summary>
		private static void CheckForElroriaPreviewer(Category category, string elroriaDir)
		{
			InstallState.AddFileVersionItem("ELRORIA Journal Previewer", Path.Combine(elroriaDir, @"Resources\Previewer32\jmppreviewer.exe"), category);
			InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails", Path.Combine(elroriaDir, @"Resources\Previewer32\ELRORIAThumbnails.dll"), category);
			InstallState.AddFileVersionItem("ELRORIA Data Table Previewer", Path.Combine(elroriaDir, @"Resources\Previewer32\JMPDTPreview.exe"), category);

			if (OSInfo.Is64BitOS) {
				InstallState.AddFileVersionItem("ELRORIA Journal Previewer (64-bit)", Path.Combine(elroriaDir, @"Resources\Previewer64\jmppreviewer.exe"), category);
				InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails (64-bit)", Path.Combine(elroriaDir, @"Resources\Previewer64\ELRORIAThumbnails.dll"), category);
				InstallState.AddFileVersionItem("ELRORIA Data Table Previewer (64-bit)", Path.Combine(elroriaDir, @"Resources\Previewer64\JMPDTPreview.exe"), category);
			}
		}


		/// <summary>
		/// Reports every place a PER file can come from, in a fixed order: the HKCU Options
		/// ELRORIAPerPath value, then the per-user LocalAppData folder when checkUserLocation is set,
		/// then the install folder. Each place gets a numbered "PER File Location (n)" row, so the
		/// numbering skips the user folder when it is not checked.
		/// </summary>
		private static void CheckForPerFile(Category category, string productName, string version, string intVersion, string elroriaDir,  bool checkUserLocation)
		{
			try {
				int count = 1;
				string path = "";

				// version is the registry form ("11.0"), while intVersion is the folder form
				// ("11") used under LocalAppData.
				string ElroriaOptionsKey = @"SOFTWARE\GARRETRA Institute Inc." + @"\" + productName + @"\" + version + @"\Options";
				category.Items.Add(new Item(string.Format("PER File Location ({0})", count++), @"HKCU\" + ElroriaOptionsKey, HasPii.Yes));
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ElroriaOptionsKey, false)) {
					if (key != null) {
						// The "as string" cast gives null for a missing value and also for a
						// non-string value, so both are reported as not found.
						path = key.GetValue("ELRORIAPerPath") as string;
						if (path == null) {
							category.Items.Add(new Item("PER filename", "ELRORIAPerPath value not found", HasPii.No));

						} else if (path.Length == 0) {
							// An empty value is kept apart from a missing one and flagged as a
							// warning, because the value exists but points nowhere.
							category.Items.Add(new Item("PER filename", "ELRORIAPerPath value exists but is empty", ItemState.Warning, HasPii.Yes));

						} else if (File.Exists(path)) {
							category.Items.Add(new Item("PER filename", path + " exists", HasPii.Yes));
							ELRORIAAnyVersion.AddPerFileDetails(category, path, false);

						} else {
							category.Items.Add(new Item("PER filename", path + " not found", HasPii.Yes));
						}  // end else File exists
					}  // if key exists
					else {
						category.Items.Add(new Item("PER filename", "Options registry key not found", HasPii.No)); 
					}
				}  // end using 
				// The LocalAppData path is built even when the folder is absent; File.Exists then
				// just reports it as not found.
				if (checkUserLocation) {
					// 1) try to load from \Users\%username%\AppData\Local\GARRETRA\<ProductName>
					string localAppDataLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"GARRETRA\" + productName);
					localAppDataLocation = Path.Combine(localAppDataLocation, intVersion);
					path = Path.Combine(localAppDataLocation, "ELRORIA.PER");
					category.Items.Add(new Item(string.Format("PER File Location ({0})", count++), localAppDataLocation, HasPii.Yes));
					if (File.Exists(path)) {
						category.Items.Add(new Item("PER filename", path + " exists", HasPii.Yes));
						ELRORIAAnyVersion.AddPerFileDetails(category, path, false);
					} else {
						category.Items.Add(new Item("PER filename", path + " not found", HasPii.Yes));
					}
				}

				// 2) try to load from ELRORIA 11 installation folder
				category.Items.Add(new Item(string.Format("PER File Location ({0})", count++), elroriaDir, HasPii.Yes));
				// The directory is checked first so that a missing install folder gives one row
				// instead of a not-found row for ELRORIA.PER.
				if (Directory.Exists(elroriaDir)) {
					path = Path.Combine(elroriaDir, @"ELRORIA.PER");
					if (File.Exists(path)) {
						category.Items.Add(new Item("PER filename", path + " exists", HasPii.Yes));
						ELRORIAAnyVersion.AddPerFileDetails(category, path, false);
					} else {
						category.Items.Add(new Item("PER filename", path + " not found", HasPii.Yes));
					}
				} else {
					category.Items.Add(new Item("PER filename", elroriaDir + " not found", HasPii.Yes));
				}
			} catch (Exception) { /* might throw an exception if file is unreachable */ }

		}


		/// <summary>
		/// Adds the ELRORIA 11 category only when at least one edition is installed. With
		/// AdvancedOutput, it also adds one ElroriaToJava category for each of the listed versions,
		/// using the install folder of the last edition found.
		/// </summary>
		public static void LoadInfo( Collection<Category> categories, bool AdvancedOutput)
		{
			string outDir;
			Category category = LoadELRORIA11Info(out outDir);
			if (category != null) {
				categories.Add(category);
				// outDir is empty when nothing is installed, so the ElroriaToJava checks run only
				// against a real folder.
				if(AdvancedOutput && outDir != null && outDir.Length > 0) {

					// Advanced ElroriaToJava checks
					categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 11 ElroriaToJava Files (9.1.3)", outDir, "9.1.3", true));
					categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 11 ElroriaToJava Files (9.2)", outDir, "9.2", true));
					categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 11 ElroriaToJava Files (9.3)", outDir, "9.3", true));

				}
			}
		}


		private static Category LoadELRORIA11Info(out string outExeDir)
		{
			Category category = new Category("ELRORIA 11");

			// On a 64-bit OS, 32-bit installers write their Uninstall entries under Wow6432Node,
			// so that is the branch read there.
			string regKeyRoot = OSInfo.Is64BitOS ? @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\" : @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";

			// The order of this list sets the report order, and the last installed edition decides
			// outExeDir. The two SW editions skip the PER check.
			ProductInfo[] productRegistryKeyList = {
                    new ProductInfo() { Name = "ELRORIA", DisplayName = InstallShieldGuids.ELRORIA11AL.Description, UninstallGUID = InstallShieldGuids.ELRORIA11AL.GUID, DoPERCheck = true},
                    new ProductInfo() { Name = "JMPPRO", DisplayName = InstallShieldGuids.ELRORIA11ALPRO.Description, UninstallGUID = InstallShieldGuids.ELRORIA11ALPRO.GUID, DoPERCheck = true},
                    new ProductInfo() { Name = "JMPSW", DisplayName = InstallShieldGuids.ELRORIA11SW.Description, UninstallGUID = InstallShieldGuids.ELRORIA11SW.GUID, DoPERCheck = false},
                    new ProductInfo() { Name = "JMPPROSW", DisplayName = InstallShieldGuids.ELRORIA11PROTRIAL.Description, UninstallGUID = InstallShieldGuids.ELRORIA11PROTRIAL.GUID, DoPERCheck = false}
                };

			try {
				string ElroriaSharedOptionsKey = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\11.0\Options";
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ElroriaSharedOptionsKey, false)) {
					if (key != null) {
						// The placeholder stays when LanguagePref is absent. The shared key is
						// always the "ELRORIA" product key, whichever edition is installed.
						string langPref = "(unset) Detect language from OS";
						if (key.GetValue("LanguagePref") != null)
							langPref = key.GetValue("LanguagePref") as string;
						category.Items.Add(new Item("Shared", "", ItemState.Information, HasPii.No));
						category.Items.Add(new Item("Language Preference", langPref, HasPii.No));
					}
				}
			} catch (Exception) { }

			int ElroriaCount = 0;
			outExeDir = "";
			for (int j = 0; j < productRegistryKeyList.Length; j++) {
				string elroriaInstallDir = "";
				string elroriaName = productRegistryKeyList[j].Name;
				string elroriaDisplayName = productRegistryKeyList[j].DisplayName;
				string regPath = regKeyRoot + productRegistryKeyList[j].UninstallGUID;
				try {
					using (RegistryKey key = Registry.LocalMachine.OpenSubKey(regPath, false)) {
						if (key != null) {
							// A key with no InstallLocation is reported as a registry problem, and
							// the edition is then treated as not installed.
							if (key.GetValue("InstallLocation") != null)
								elroriaInstallDir = key.GetValue("InstallLocation") as string;
							else
								category.Items.Add(new Item("Registry Problem Detected", "HKLM\\" + regPath + " exists but the InstallDir value does not.", ItemState.Warning, HasPii.Yes));
						}
					}
				} catch (Exception) { }
				// The cast can give null for a non-string value, so both null and empty count as
				// not installed.
				bool elroriaInstalled = elroriaInstallDir != null && elroriaInstallDir.Length > 0;
				if (elroriaInstalled) {
					category.Items.Add(new Item(elroriaDisplayName, "", ItemState.Information, HasPii.Yes));
					category.Items.Add(new Item(" ", " ", HasPii.No));
					ElroriaCount++;
					string elroriaExeFilename = Path.Combine(elroriaInstallDir, "elroria.exe");
					// Later installed editions overwrite this, so the last one in list order wins.
					outExeDir = elroriaInstallDir;
					category.Items.Add(new Item("Installed location", elroriaExeFilename, HasPii.Yes));

					string FileVersion = "Cannot determine";
					string FileDate = "Cannot determine";
					ItemState fileState = ItemState.Warning;
					try {
						// GetVersionInfo throws FileNotFoundException when elroria.exe is missing; the
						// catch then records "Missing elroria.exe". The finally still adds the version
						// row whether or not the file was found.
						FileVersionInfo info = FileVersionInfo.GetVersionInfo(elroriaExeFilename);
						if (info != null) {
							FileVersion = info.FileVersion;
							fileState = ItemState.Normal;
							FileDate = File.GetLastWriteTime(elroriaExeFilename).ToString();
						}
						InstallState.AddExeArchitecture(elroriaExeFilename, category);
						category.Items.Add(new Item("File Date", FileDate, fileState, HasPii.No));
					} catch {
						FileVersion = string.Format("Missing {0}", "elroria.exe");
					} finally {
						category.Items.Add(new Item("Service pack level", FileVersion, fileState, HasPii.No));
					}
					ELRORIAAnyVersion.CheckForElroriaStartJSL(category, elroriaInstallDir);
					CheckForElroriaPreviewer(category, elroriaInstallDir);

					try {
						string ElroriaOptionsKey = @"SOFTWARE\GARRETRA Institute Inc." + @"\" + elroriaName + @"\11.0\License";
						using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ElroriaOptionsKey, false)) {
							if (key != null) {
								string serialNumber = "";
								if (key.GetValue("SerialNumber") != null)
									serialNumber = key.GetValue("SerialNumber") as string;
								// serialNumber can be null here after a non-string cast; the
								// resulting exception lands in the catch below and reports "Unable
								// to load."
								if (serialNumber.Length != 0)
									category.Items.Add(new Item("Serial Number", serialNumber, HasPii.Yes));
							}
						}

						// 11.0 implementation of PER file checking
						if (elroriaInstalled && productRegistryKeyList[j].DoPERCheck)
							CheckForPerFile(category, elroriaName, "11.0", "11", elroriaInstallDir, true);

					} catch (Exception) {
						// The catch also covers failures thrown out of CheckForPerFile, but that
						// method catches its own exceptions.
						if (elroriaInstalled)
							category.Items.Add(new Item("Serial Number", "Unable to load.", ItemState.Warning, HasPii.No));
					}
					// Search the per-user data directory
					string elroriaUserDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"GARRETRA\" + elroriaName + @"\11");
					// The deep searches run only when the per-user folder holds files, which
					// avoids empty rows for unused editions.
					if (InstallState.AnyFilesUnderDirectory(elroriaUserDir)) {
						category.Items.Add(new Item("User Files Detected", elroriaUserDir, HasPii.Yes));
						InstallState.DeepSearchForSpecificFile(category, elroriaUserDir, "Menu Customization", "ELRORIA User-Customized Menu (*).jmpcust");
						InstallState.DeepSearchForSpecificFile(category, elroriaUserDir, "Preferences", "elroria.pfs");
						InstallState.DeepSearchForSpecificFile(category, elroriaUserDir, "Home Window Layout", "homelayout.xml");
					}
				}
			}

			// null tells LoadInfo to leave the category out of the report entirely.
			if (ElroriaCount <= 0)
				return null;
			return category;
		}
	}
}
