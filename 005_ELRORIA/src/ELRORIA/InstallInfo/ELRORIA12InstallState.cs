/*
 * Builds the ELRORIA 12 section of a diagnostics report from the registry and the file system.
 * LoadInfo is the entry point: it calls LoadELRORIA12Info, which reads the shared HKCU language
 * setting and the roaming migration marker, then checks each of the four editions through its HKLM
 * Uninstall key. For each installed edition it adds rows for the executable, previewers, serial
 * number, PER files and user customisation files. LoadELRORIA12Info also passes back an install
 * folder through its out parameter, and LoadInfo uses that folder for the optional ElroriaToJava
 * categories.
 */
using System;
using Microsoft.Win32;
using System.Diagnostics;
using System.IO;
using System.Collections.ObjectModel;

namespace ELRORIA.InstallInfo
{
	/// <summary>
	/// Gathers the ELRORIA 12 section of the report. It follows the ELRORIA 11 flow, but user data is read
	/// from the roaming AppData folder and the local-to-roaming migration marker is also reported.
	/// </summary>
	class ELRORIA12InstallState
	{
		/// <summary>
		/// Name is the product segment in the HKCU GARRETRA keys and AppData paths, UninstallGUID
		/// is appended to the Uninstall root, and DoPERCheck decides whether CheckForPerFile runs
		/// for that edition.
		/// </summary>
		internal struct ProductInfo
		{
			public string Name;
			public string DisplayName;
			public string UninstallGUID;
			public bool DoPERCheck;
		}

		/// <summary>
		/// The private constructor stops instances from being created, so the class is used only
		/// through its static methods.
		/// </summary>
		private ELRORIA12InstallState() { }


		/// <summary>
		/// Always adds the three 32-bit previewer rows, and adds three more from Previewer64 only
		/// on a 64-bit OS.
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
		/// Reports the PER file sources in order: the HKCU ELRORIAPerPath value, then roaming AppData
		/// when checkUserLocation is set, then the install folder. The blank rows act only as
		/// visual separators between the locations.
		/// </summary>
		private static void CheckForPerFile(Category category, string productName, string version, string intVersion, string elroriaDir, bool checkUserLocation)
		{
			// Any exception ends the method without a message, but rows added before the throw
			// stay in the category, so a failure can leave a partial list of locations.
			try {
				// count numbers the location rows, giving 1, 2 and 3 when checkUserLocation is set
				// and 1 and 2 when it is not.
				int count = 1;
				string path = "";

				// For example, productName "JMPPRO" with version "12.0" gives SOFTWARE\GARRETRA
				// Institute Inc.\JMPPRO\12.0\Options.
				string ElroriaOptionsKey = @"SOFTWARE\GARRETRA Institute Inc." + @"\" + productName + @"\" + version + @"\Options";
				category.Items.Add(new Item("", "", HasPii.No));
				category.Items.Add(new Item(string.Format("PER File Location ({0})", count++), @"HKCU\" + ElroriaOptionsKey, HasPii.Yes));
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ElroriaOptionsKey, false)) {
					if (key != null) {
						// The as cast gives null both when the value is absent and when it is not
						// a string, so both cases take the "value not found" branch.
						path = key.GetValue("ELRORIAPerPath") as string;
						if (path == null) {
							category.Items.Add(new Item("Result", "ELRORIAPerPath value not found", HasPii.No));

						} else if (path.Length == 0) {
							category.Items.Add(new Item("Result", "ELRORIAPerPath value exists but is empty", ItemState.Warning, HasPii.Yes));

						} else if (File.Exists(path)) {
							category.Items.Add(new Item("Result", path + " exists", HasPii.Yes));
							ELRORIAAnyVersion.AddPerFileDetails(category, path, false);

						} else {
							category.Items.Add(new Item("Result", path + " not found", HasPii.Yes));
						}  // end else File exists
					} else {
						category.Items.Add(new Item("Result", "Options registry key not found", HasPii.No));
					}
				}  // end using
				category.Items.Add(new Item("", "", HasPii.No));

				// ELRORIA 12 keeps the per-user PER file under roaming ApplicationData instead of
				// LocalApplicationData, which ELRORIA 11 uses.
				if (checkUserLocation) {
					// 1) try to load from \Users\%username%\AppData\Roaming\GARRETRA\<ProductName>
					string localAppDataLocation = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), @"GARRETRA\" + productName);
					// With intVersion "12" this gives the roaming path
					// ...\GARRETRA\<productName>\12, and ELRORIA.PER is looked for directly inside
					// that folder.
					localAppDataLocation = Path.Combine(localAppDataLocation, intVersion);
					path = Path.Combine(localAppDataLocation, "ELRORIA.PER");
					category.Items.Add(new Item(string.Format("PER File Location ({0})", count++), localAppDataLocation, HasPii.Yes));
					if (File.Exists(path)) {
						category.Items.Add(new Item("Result", path + " exists", HasPii.Yes));
						ELRORIAAnyVersion.AddPerFileDetails(category, path, false);
					} else {
						category.Items.Add(new Item("Result", path + " not found", HasPii.Yes));
					}
				}

				category.Items.Add(new Item("", "", HasPii.No));

				// 2) try to load from ELRORIA 12 installation folder
				category.Items.Add(new Item(string.Format("PER File Location ({0})", count++), elroriaDir, HasPii.Yes));
				if (Directory.Exists(elroriaDir)) {
					path = Path.Combine(elroriaDir, @"ELRORIA.PER");
					if (File.Exists(path)) {
						category.Items.Add(new Item("Result", path + " exists", HasPii.Yes));
						ELRORIAAnyVersion.AddPerFileDetails(category, path, false);
					} else {
						category.Items.Add(new Item("Result", path + " not found", HasPii.Yes));
					}
				} else {
					category.Items.Add(new Item("Result", elroriaDir + " not found", HasPii.Yes));
				}

				category.Items.Add(new Item("", "", HasPii.Yes));
			} catch (Exception) { /* might throw an exception if file is unreachable */ }
		}


		/// <summary>
		/// Adds the ELRORIA 12 category only when an edition is installed. Advanced output adds four
		/// ElroriaToJava categories, one of them for 9.4, based on the last install folder found.
		/// </summary>
		public static void LoadInfo(Collection<Category> categories, bool AdvancedOutput)
		{
			string outDir;
			Category category = LoadELRORIA12Info(out outDir);
			if (category != null) {
				categories.Add(category);
				if (AdvancedOutput && outDir != null && outDir.Length > 0) {

					// Advanced ElroriaToJava checks
					categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 12 ElroriaToJava Files (9.1.3)", outDir, "9.1.3", true));
					categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 12 ElroriaToJava Files (9.2)", outDir, "9.2", true));
					categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 12 ElroriaToJava Files (9.3)", outDir, "9.3", true));
					categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 12 ElroriaToJava Files (9.4)", outDir, "9.4", true));

				}
			}
		}


		private static Category LoadELRORIA12Info(out string outExeDir)
		{
			Category category = new Category("ELRORIA 12");

			// On a 64-bit OS the Wow6432Node branch is read, which holds the Uninstall entries of
			// 32-bit installers; on a 32-bit OS the native branch is read.
			string regKeyRoot = OSInfo.Is64BitOS ? @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall\" : @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\";

			// The order of this array sets the order of the edition blocks in the report, and it
			// also decides which install folder ends up in outExeDir.
			ProductInfo[] productRegistryKeyList = {
                    new ProductInfo() { Name = "ELRORIA", DisplayName = InstallShieldGuids.ELRORIA12AL.Description, UninstallGUID = InstallShieldGuids.ELRORIA12AL.GUID, DoPERCheck = true},
                    new ProductInfo() { Name = "JMPPRO", DisplayName = InstallShieldGuids.ELRORIA12ALPRO.Description, UninstallGUID = InstallShieldGuids.ELRORIA12ALPRO.GUID, DoPERCheck = true},
                    new ProductInfo() { Name = "JMPSW", DisplayName = InstallShieldGuids.ELRORIA12SW.Description, UninstallGUID = InstallShieldGuids.ELRORIA12SW.GUID, DoPERCheck = false},
                    new ProductInfo() { Name = "JMPPROSW", DisplayName = InstallShieldGuids.ELRORIA12EA.Description, UninstallGUID = InstallShieldGuids.ELRORIA12EA.GUID, DoPERCheck = false}
                };

			// A single try covers both the language read and the migration check, so an exception
			// from the registry also skips the migration row.
			try {
				string ElroriaSharedOptionsKey = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\12.0\Options";
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ElroriaSharedOptionsKey, false)) {
					if (key != null) {
						string langPref = "(unset) Detect language from OS";
						// A LanguagePref value that is not a string becomes null through the as
						// cast and replaces the placeholder.
						if (key.GetValue("LanguagePref") != null)
							langPref = key.GetValue("LanguagePref") as string;
						category.Items.Add(new Item("Shared", "", ItemState.Information, HasPii.No));
						category.Items.Add(new Item("Language Preference", langPref, HasPii.No));
					}
				}

				// Check for local to roaming migrate
				string migrateFuse = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"GARRETRA\ELRORIA\LR.migrate.complete");
				// The marker is always looked for under the ELRORIA product folder, whichever
				// editions are installed.
				if (File.Exists(migrateFuse))
					category.Items.Add(new Item("Local to Roaming Migrate", "LR.migrate.complete found", HasPii.No));
				else
					category.Items.Add(new Item("Local to Roaming Migrate", "LR.migrate.complete not found", HasPii.No));



			} catch (Exception) { }

			// Counts the installed editions; its only use is to decide whether the category is
			// returned or null.
			int ElroriaCount = 0;
			outExeDir = "";
			for (int j = 0; j < productRegistryKeyList.Length; j++) {
				// Starting empty means that a missing Uninstall key, or an exception while reading
				// it, makes the edition count as not installed.
				string elroriaInstallDir = "";
				string elroriaName = productRegistryKeyList[j].Name;
				string elroriaDisplayName = productRegistryKeyList[j].DisplayName;
				string regPath = regKeyRoot + productRegistryKeyList[j].UninstallGUID;
				try {
					using (RegistryKey key = Registry.LocalMachine.OpenSubKey(regPath, false)) {
						if (key != null) {
							// A key that exists without InstallLocation gets a warning row, and
							// the edition is then treated as not installed.
							if (key.GetValue("InstallLocation") != null)
								elroriaInstallDir = key.GetValue("InstallLocation") as string;
							else
								category.Items.Add(new Item("Registry Problem Detected", "HKLM\\" + regPath + " exists but the InstallDir value does not.", ItemState.Warning, HasPii.Yes));
						}
					}
				} catch (Exception) { }
				// An empty InstallLocation, or one that is not a string (made null by the as
				// cast), is also treated as not installed.
				bool elroriaInstalled = elroriaInstallDir != null && elroriaInstallDir.Length > 0;
				if (elroriaInstalled) {
					category.Items.Add(new Item(elroriaDisplayName, "", ItemState.Information, HasPii.Yes));
					// Adds a blank spacer row under the edition heading.
					category.Items.Add(new Item(" ", " ", HasPii.No));
					ElroriaCount++;
					string elroriaExeFilename = Path.Combine(elroriaInstallDir, "elroria.exe");
					// This is overwritten for each installed edition, so the last installed
					// edition in array order supplies the folder for the ElroriaToJava checks.
					outExeDir = elroriaInstallDir;
					category.Items.Add(new Item("Installed location", elroriaExeFilename, HasPii.Yes));

					string FileVersion = "Cannot determine";
					string FileDate = "Cannot determine";
					// The state stays Warning unless GetVersionInfo returns info.
					ItemState fileState = ItemState.Warning;
					try {
						// A missing elroria.exe throws, and the catch records "Missing elroria.exe". The
						// version row is still added in finally.
						FileVersionInfo info = FileVersionInfo.GetVersionInfo(elroriaExeFilename);
						if (info != null) {
							FileVersion = info.FileVersion;
							fileState = ItemState.Normal;
							FileDate = File.GetLastWriteTime(elroriaExeFilename).ToString();
						}
						// The architecture row and the File Date row are inside the try, so when
						// GetVersionInfo throws, both are skipped and only the version row is
						// written.
						InstallState.AddExeArchitecture(elroriaExeFilename, category);
						category.Items.Add(new Item("File Date", FileDate, fileState, HasPii.No));
					} catch {
						FileVersion = string.Format("Missing {0}", "elroria.exe");
					} finally {
						// The row shows either the file version with Normal state or the "Missing
						// elroria.exe" text with Warning state.
						category.Items.Add(new Item("Service pack level", FileVersion, fileState, HasPii.Yes));
					}
					// The start JSL and previewer checks run for every installed edition, even
					// when elroria.exe could not be read.
					ELRORIAAnyVersion.CheckForElroriaStartJSL(category, elroriaInstallDir);
					CheckForElroriaPreviewer(category, elroriaInstallDir);

					try {
						// Each edition has its own License key; for example, "JMPSW" reads
						// SOFTWARE\GARRETRA Institute Inc.\JMPSW\12.0\License.
						string ElroriaOptionsKey = @"SOFTWARE\GARRETRA Institute Inc." + @"\" + elroriaName + @"\12.0\License";
						using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ElroriaOptionsKey, false)) {
							if (key != null) {
								string serialNumber = "";
								if (key.GetValue("SerialNumber") != null)
									serialNumber = key.GetValue("SerialNumber") as string;
								// No Serial Number row is added when the License key is missing or
								// when the value is absent or empty.
								if (serialNumber.Length != 0)
									category.Items.Add(new Item("Serial Number", serialNumber, HasPii.Yes));
							}
						}
						// 12.0 implementation of PER file checking
						if (elroriaInstalled && productRegistryKeyList[j].DoPERCheck)
							CheckForPerFile(category, elroriaName, "12.0", "12", elroriaInstallDir, true);

					} catch (Exception) {
						// An exception during the license read adds "Unable to load." and skips
						// the PER check for that edition, because the PER check comes after the
						// read in the same try.
						if (elroriaInstalled)
							category.Items.Add(new Item("Serial Number", "Unable to load.", ItemState.Warning, HasPii.No));
					}
					// Search the per-user data directory
					string elroriaUserDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"GARRETRA\" + elroriaName + @"\12");
					// The three named file searches run only when the folder holds at least one
					// file; otherwise no user-file rows are added at all.
					if (InstallState.AnyFilesUnderDirectory(elroriaUserDir)) {
						category.Items.Add(new Item("User Files Detected", elroriaUserDir, HasPii.Yes));
						InstallState.DeepSearchForSpecificFile(category, elroriaUserDir, "Menu Customization", "ELRORIA User-Customized Menu (*).jmpcust");
						InstallState.DeepSearchForSpecificFile(category, elroriaUserDir, "Preferences", "elroria.pfs");
						InstallState.DeepSearchForSpecificFile(category, elroriaUserDir, "Home Window Layout", "homelayout.xml");
					}
				}
			}

			// null keeps the ELRORIA 12 category out of the report.
			if (ElroriaCount <= 0)
				return null;
			return category;
		}
	}
}
