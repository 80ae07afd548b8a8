/*
 * Builds one report category describing an ELRORIA 7.0 install from registry values and files on
 * disk, and adds it to the caller's category list. LoadInfo calls LoadELRORIA7Info, which reads
 * the Genomics version from HKCU and the install directory from HKLM. It then reads the exe
 * version and architecture, the "Support Files" languages, the StartJSL check, PER file locations,
 * the serial number and saved menus, in that order. Each step adds Items to one Category and
 * swallows its own exceptions, so later steps still run. A category that ends with one item or
 * none is treated as nothing installed and dropped.
 */
using System;

namespace GARRETRA.ELRORIA.InstallInfo
{
	/// <summary>
	/// Collects the per-user install details of ELRORIA 7.0 as one report category; only static members
	/// are used.
	/// </summary>
	internal class ELRORIA07InstallState
	{
		/// <summary>
		/// Private constructor, preventing construction by others
		/// </summary>
		private ELRORIA07InstallState()
		{
		}
		
		#region Privates
		/// <summary>
		/// Reports up to three places a PER file may live: the HKCU Options value, the per-user
		/// LocalApplicationData folder when checkUserLocation is set, and the install directory.
		/// Each place gets a "PER File Location (n)" item numbered by cItem, so with
		/// checkUserLocation false the numbers are 1 and 2. Any exception ends the search silently,
		/// and items already added remain.
		/// </summary>
		private static void CheckForPerFile(Category category, string version, string intVersion, string elroriaDir, bool checkUserLocation)
		{
			try
			{
				int cItem = 1;
				
				// perFilename is reused for each location in turn.
				string perFilename = "";
				
				string path = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\" + version + @"\Options";
				category.Items.Add(new Item(String.Format("PER File Location ({0})",cItem++), @"HKCU\" + path));
				using (Microsoft.Win32.RegistryKey elroriaOptionsKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(path, false))
				{
					if (elroriaOptionsKey == null)
						category.Items.Add(new Item("PER filename", @"Options registry key not found"));
					else
					{
						// "as string" yields null both when the value is absent and when it is
						// stored as a non-string type, so both cases report "value not found".
						perFilename = elroriaOptionsKey.GetValue("ELRORIAPerPath") as string;
						
						if (perFilename == null)
							category.Items.Add(new Item("PER filename", @"ELRORIAPerPath value not found"));
						else if ("" == perFilename)
							category.Items.Add(new Item("PER filename", @"ELRORIAPerPath value exists but is empty", ItemState.Warning));
						else if (System.IO.File.Exists(perFilename))
						{
							category.Items.Add(new Item("PER filename", perFilename + @" exists"));
							// For each file found, AddPerFileDetails adds that file's details
							// right after its "exists" item.
							ELRORIAAnyVersion.AddPerFileDetails(category, perFilename, false);
						}
						else
							category.Items.Add(new Item("PER filename", perFilename + @" not found"));
					}
				}
				
				if (checkUserLocation)
				{
					// With version "7" this gives LocalApplicationData\GARRETRA\ELRORIA\7\ELRORIA.PER.
					string cacheDir = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), @"GARRETRA\ELRORIA");
					cacheDir = System.IO.Path.Combine(cacheDir, intVersion);
					perFilename = System.IO.Path.Combine(cacheDir, "ELRORIA.PER");
					category.Items.Add(new Item(String.Format("PER File Location ({0})",cItem++), cacheDir));
					if (System.IO.File.Exists(perFilename))
					{
						category.Items.Add(new Item("PER filename", perFilename + @" exists"));
						ELRORIAAnyVersion.AddPerFileDetails(category, perFilename, false);
					}
					else
						category.Items.Add(new Item("PER filename", perFilename + @" not found"));
				}
				
				category.Items.Add(new Item(String.Format("PER File Location ({0})",cItem++), elroriaDir));
				// The directory itself is tested first, so a missing directory is reported instead
				// of a missing file inside it.
				if (System.IO.Directory.Exists(elroriaDir))
				{
					perFilename = System.IO.Path.Combine(elroriaDir, "ELRORIA.PER");
					if (System.IO.File.Exists(perFilename))
					{
						category.Items.Add(new Item("PER filename", perFilename + @" exists"));
						ELRORIAAnyVersion.AddPerFileDetails(category, perFilename, false);
					}
					else
						category.Items.Add(new Item("PER filename", perFilename + @" not found"));
				}
				else
					category.Items.Add(new Item("PER filename", elroriaDir + @" not found"));
			}
			catch (Exception)
			{
			}
		}
		#endregion Privates

		#region Publics
		/// <summary>
		/// Lazily yields the language suffix of every top-level "Support Files *" folder under
		/// path. Nothing is yielded when path does not exist, and the directory is only read once
		/// the caller starts enumerating. Example: "C:\Apps\ELRORIA\Support Files French" has the
		/// last segment "Support Files French" and yields "French".
		/// </summary>
		private static System.Collections.Generic.IEnumerable<string> GetInstalledELRORIALanguages(string path)
		{
			if (System.IO.Directory.Exists(path))
			{
				string[] dirList = System.IO.Directory.GetDirectories(path, "Support Files *", System.IO.SearchOption.TopDirectoryOnly);
				foreach(string dir in dirList)
				{
					string[] s = dir.Split('\\');
					if (s.Length > 0)
					{
						string ourString = s[s.Length-1];
						// Strips the 14-character prefix, which the search pattern above puts at
						// the start of every matched folder name.
						ourString = ourString.Remove(0, @"Support Files ".Length);
						yield return ourString;
					}
				}
			}
		}
		
		/// <summary>
		/// Adds the ELRORIA 7 category only when something was found, and adds the ElroriaToJava listing
		/// only in advanced output with a known install directory.
		/// </summary>
		public static void LoadInfo(System.Collections.ObjectModel.Collection<Category> categories, bool AdvancedOutput)
		{
			string exeDir;
			// LoadELRORIA7Info sets exeDir to "" before anything else, so the Length test below
			// never sees null.
			Category elroria7cat = LoadELRORIA7Info(out exeDir);
			if (elroria7cat != null)
			{
				categories.Add(elroria7cat);
				
				// if we conditionally load elroria-to-java, here is the obvious place to add it
				if(exeDir.Length > 0)
				{
					if(AdvancedOutput)
					{
						// Passes an empty version string, where the ELRORIA 8 calls pass "9.1.3"
						// and "9.2".
						categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 7 ElroriaToJava Files", exeDir, ""));
					}
				}
			}
		}
		#endregion Publics

		#region LoadELRORIA7Info
		/// <summary>
		/// Builds the ELRORIA 7.0 category and returns null when it holds only the single location
		/// item, meaning nothing was found. outExeDir is empty unless HKLM gives an install
		/// directory.
		/// </summary>
		private static Category LoadELRORIA7Info(out string outExeDir)
		{
			outExeDir = "";
			
			string path = "";
			string elroriaExePath = "";
			string exeName = "elroria.exe";

			// Every item below goes into category7, and its final item count decides whether it is
			// returned.
			Category category7 = new Category(@"ELRORIA 7.0");
			
			// Genomics check
			try
			{
				// Only a non-null Genomics value adds an item: a non-empty one reports the version
				// and an empty one adds a warning. A missing key or value adds nothing.
				using (Microsoft.Win32.RegistryKey elroriaKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\7.0\Options", false))
				if (elroriaKey != null)
				{
					string genoVer = elroriaKey.GetValue("ELRORIAGenomicsVersion") as string;
					if (genoVer != null)
						if (genoVer.Length > 0)
							category7.Items.Add(new Item("ELRORIA Genomics", genoVer));
						else
							category7.Items.Add(new Item("ELRORIA Genomics", @"HKCU\SOFTWARE\GARRETRA Institute Inc.\ELRORIA\7.0 exists but the ELRORIAGenomicsVersion value is blank.", ItemState.Warning));
				}
			}
			catch (Exception)
			{
			}
			
			// Check where it is installed
			try
			{
				// An InstallDir value stored as a non-string type leaves path null, which the null
				// test on isInstalledNonMsi covers.
				using (Microsoft.Win32.RegistryKey elroriaKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\7.0", false))
				if (elroriaKey != null)
				{
					if (elroriaKey.GetValue("InstallDir") != null)
						path = elroriaKey.GetValue("InstallDir") as string;
					else
						category7.Items.Add(new Item("Registry Problem Detected", @"HKLM\SOFTWARE\GARRETRA Institute Inc.\ELRORIA\7.0 exists but the InstallDir value does not.",ItemState.Warning));
				}
			}
			catch (Exception)
			{
			}
			
			// A null or empty path means HKLM gave no install directory, and every check that
			// needs the exe or its folder is skipped.
			bool isInstalledNonMsi = path != null && path.Length > 0;

			if (!isInstalledNonMsi)
				category7.Items.Add(new Item("Installed location", "Not installed"));
			else
			{
				elroriaExePath = System.IO.Path.Combine(path, exeName);
				outExeDir = path;
				category7.Items.Add(new Item("Installed location", elroriaExePath));
				string versionInfo = "Cannot determine";
				string fileDate = "Cannot determine";
				// Starts as Warning and becomes Normal only once version info is read.
				// GetVersionInfo throws when the exe is missing, so the catch reports "Missing
				// elroria.exe" and both items stay at Warning.
				ItemState serviceState = ItemState.Warning;
				
				try
				{
					System.Diagnostics.FileVersionInfo fileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(elroriaExePath);
					if (fileVersionInfo != null)
					{
						versionInfo = fileVersionInfo.FileVersion;
						serviceState = ItemState.Normal;
						fileDate = System.IO.File.GetLastWriteTime(elroriaExePath).ToString();
					}
					// Determine 32/64 bit
					InstallState.AddExeArchitecture(elroriaExePath, category7);
				}
				catch
				{
					versionInfo = @"Missing " + exeName;
				}
				finally
				{
					// The finally block adds the version and date items whether or not reading the
					// exe failed.
					category7.Items.Add(new Item("Service pack level", versionInfo, serviceState));
					category7.Items.Add(new Item("File Date", fileDate, serviceState));
				}

				System.Text.StringBuilder supportFiles = new System.Text.StringBuilder("");
				bool firstLang = true;
				// Languages are joined with "; ", e.g. "French; German"; an install without such
				// folders gives an empty string.
				foreach(string language in GetInstalledELRORIALanguages(path))
				{
					if (firstLang) firstLang = false; else supportFiles.Append(@"; ");
					supportFiles.Append(language);
				}

				category7.Items.Add(new Item("Installed Support Files", supportFiles.ToString()));
				ELRORIAAnyVersion.CheckForElroriaStartJSL(category7, path);

				// check for per file
				if (isInstalledNonMsi)
					CheckForPerFile(category7, "7.0", "7", path, false);
			}
			
			// Check for Serial number
			try
			{
				using (Microsoft.Win32.RegistryKey elroriaLicenseKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\7.0\License", false))
				if (elroriaLicenseKey != null)
				{
					string serialNumber = "";
					// A SerialNumber stored as a non-string type leaves serialNumber null, and the
					// Length test then throws into the catch below.
					if (elroriaLicenseKey.GetValue("SerialNumber") != null)
						serialNumber = elroriaLicenseKey.GetValue("SerialNumber") as string;
					if(serialNumber.Length > 0)
						category7.Items.Add(new Item("Serial Number", serialNumber));
				}
			}
			catch (Exception)
			{
				// The warning is added only when installed, so a failed read alone never lifts a
				// missing install above the one-item threshold.
				if (isInstalledNonMsi)
					category7.Items.Add(new Item("Serial Number", "Unable to load.", ItemState.Warning));
			}
			
			// search for saved ELRORIA menus
			string dataDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
			// Saved menus are looked for under LocalApplicationData\ELRORIA7 Data whether or not
			// HKLM reports an install.
			string dataLoc = System.IO.Path.Combine(dataDir, "ELRORIA7 Data");
			if(InstallState.AnyFilesUnderDirectory(dataLoc))
			{
				category7.Items.Add(new Item("User Files Detected", dataLoc));
				InstallState.DeepSearchForSpecificFile(category7, dataLoc, "Menu Customization", @"ELRORIA User-Customized Menu (*).jmpmenu");
			}

			// When nothing is installed, the only certain item is "Installed location: Not
			// installed", so a count of one means nothing else was found. Example: a Genomics
			// value with no InstallDir gives two items, and the category is kept.
			if (category7.Items.Count <= 1)
				return null;			// Nothing installed

			return category7;
		}
		#endregion LoadELRORIA7Info
	}
}
