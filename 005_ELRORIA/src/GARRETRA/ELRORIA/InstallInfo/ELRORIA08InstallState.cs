/*
 * Builds the ELRORIA 8.0 report category from machine and user registry keys and from files under
 * the install directory. LoadInfo calls LoadELRORIA8Info, which picks the HKLM key path from the
 * OS and process bitness flags and reads the install directory. It then adds the exe version,
 * architecture and date, language names from culture-named subfolders, the StartJSL and Previewer
 * checks, the serial number, saved menus and finally the PER locations. All steps write to one
 * Category and swallow their own exceptions. A category with one item or none is dropped, and only
 * advanced output adds the two ElroriaToJava categories.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

using System.Diagnostics;
using Microsoft.Win32;
using System.Text;
using System.Collections.ObjectModel;
using System.IO;

namespace GARRETRA.ELRORIA.InstallInfo
{
	/// <summary>
	/// Collects the ELRORIA 8.0 install details; unlike ELRORIA 7 it honours the 32-bit registry view and
	/// lists languages by culture.
	/// </summary>
	internal class ELRORIA08InstallState
	{
		/// <summary>
		/// Private constructor, prevents construction by others
		/// </summary>
		private ELRORIA08InstallState()
		{
		}

		/// <summary>
		/// Reports the version of the Previewer exe at Resources\Previewer\jmppreviewer.exe under
		/// the install directory, through InstallState.AddFileVersionItem.
		/// </summary>
		private static void CheckForElroriaPreviewer(Category category, string elroriaDir)
		{
			InstallState.AddFileVersionItem("ELRORIA Previewer", Path.Combine(elroriaDir, @"Resources\Previewer\jmppreviewer.exe"), category);
		}

		#region Private - CheckForPerFile
		/// <summary>
		/// Same three-location PER search as for ELRORIA 7; exceptions are swallowed, and items added
		/// before the failure remain.
		/// </summary>
		private static void CheckForPerFile(Category category, string version, string intVersion, string elroriaDir, bool checkUserLocation)
		{
			try
			{
				// cItem numbers the "PER File Location (n)" items in search order, so skipping the
				// user location moves the install directory from 3 to 2.
				int cItem = 1;
				
				string perFilename = "";

				string path = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\" + version + @"\Options";
				category.Items.Add(new Item(String.Format("PER File Location ({0})",cItem++), @"HKCU\" + path));
				using (Microsoft.Win32.RegistryKey elroriaOptionsKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(path, false))
				{
					if (elroriaOptionsKey == null)
						category.Items.Add(new Item("PER filename", @"Options registry key not found"));
					else
					{
						// A value of a non-string type becomes null here and is reported as not
						// found.
						perFilename = elroriaOptionsKey.GetValue("ELRORIAPerPath") as string;
						
						if (perFilename == null)
							category.Items.Add(new Item("PER filename", @"ELRORIAPerPath value not found"));
						else if ("" == perFilename)
							category.Items.Add(new Item("PER filename", @"ELRORIAPerPath value exists but is empty", ItemState.Warning));
						else if (File.Exists(perFilename))
						{
							category.Items.Add(new Item("PER filename", perFilename + @" exists"));
							ELRORIAAnyVersion.AddPerFileDetails(category, perFilename, false);
						}
						else
							category.Items.Add(new Item("PER filename", perFilename + @" not found"));
					}
				}
				
				if (checkUserLocation)
				{
					// With intVersion "8", this gives
					// LocalApplicationData\GARRETRA\ELRORIA\8\ELRORIA.PER.
					string cacheDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"GARRETRA\ELRORIA");
					cacheDir = Path.Combine(cacheDir, intVersion);
					perFilename = Path.Combine(cacheDir, "ELRORIA.PER");
					category.Items.Add(new Item(String.Format("PER File Location ({0})",cItem++), cacheDir));
					if (File.Exists(perFilename))
					{
						category.Items.Add(new Item("PER filename", perFilename + @" exists"));
						ELRORIAAnyVersion.AddPerFileDetails(category, perFilename, false);
					}
					else
						category.Items.Add(new Item("PER filename", perFilename + @" not found"));
				}
				
				category.Items.Add(new Item(String.Format("PER File Location ({0})",cItem++), elroriaDir));
				// The directory itself is tested first, so its absence is reported on its own.
				if (Directory.Exists(elroriaDir))
				{
					perFilename = Path.Combine(elroriaDir, "ELRORIA.PER");
					if (File.Exists(perFilename))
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
		#endregion Private - CheckForPerFile
		
		#region Publics
		/// <summary>
		/// Returns English first, then a CultureInfo for every immediate subfolder of path whose
		/// name the CultureInfo constructor accepts; names it rejects with ArgumentException are
		/// skipped. A missing path gives an empty array, without English. Example: subfolders "de"
		/// and "Resources" give en, de when "Resources" is rejected.
		/// </summary>
		public static System.Globalization.CultureInfo[] GetInstalledLanguages(string path)
		{
			System.Collections.ArrayList cultures = new ArrayList();
			
			if(Directory.Exists(path))
			{
				// English is always installed, and we add it explicitly
				cultures.Add(new System.Globalization.CultureInfo("en"));
				
				string[] dirList = Directory.GetDirectories(path);
				foreach(string dir in dirList)
				{
					// The last path segment is the folder name, e.g. "de" from
					// "C:\Apps\ELRORIA\de".
					string[] s = dir.Split('\\');
					if (s.Length > 0)
					{
						string ourString = s[s.Length-1];
						try
						{
							CultureInfo c = new CultureInfo(ourString);
							cultures.Add(c);
						}
						catch (ArgumentException)
						{
						}
					}
				}
			}
			
			// Copies the untyped ArrayList into a typed array for the caller.
			CultureInfo[] result = new CultureInfo[cultures.Count];
			cultures.CopyTo(result);
			return result;
		}
		public static void LoadInfo(System.Collections.ObjectModel.Collection<Category> categories, bool AdvancedOutput)
		{
			string exeDir;
			Category elroria8cat = LoadELRORIA8Info(out exeDir);
			if (elroria8cat != null)
			{
				categories.Add(elroria8cat);
				
				// if we conditionally load elroria-to-java, here is the obvious place to add it
				if(AdvancedOutput && exeDir != null && exeDir.Length > 0)
				{
					// Lists ElroriaToJava files separately for the 9.1.3 and 9.2 variants found under
					// the same install directory.
					categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 8 ElroriaToJava Files (9.1.3)", exeDir, "9.1.3"));
					categories.Add(ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 8 ElroriaToJava Files (9.2)", exeDir, "9.2"));
				}
			}
		}
		#endregion Publics

		#region LoadELRORIA8Info
		/// <summary>
		/// Collects the install details of ELRORIA 8.0 on the machine
		/// </summary>
		private static Category LoadELRORIA8Info(out string outExeDir)
		{
			// Cleared first, so callers see "" when HKLM gives no directory.
			outExeDir = "";

			string path = "";
			string elroriaExePath = "";
			string exeName = "elroria.exe";

			Category category8 = new Category(@"ELRORIA 8.0");
			
			// Check where it is installed
			try
			{
				string hklm = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\8.0";
				// When OSInfo.Is64BitOS and InstallState.Is32BitExe are both true, the key is read
				// under Wow6432Node, and the warning below names whichever path was used.
				if (OSInfo.Is64BitOS && InstallState.Is32BitExe)
					hklm = @"SOFTWARE\Wow6432Node\GARRETRA Institute Inc.\ELRORIA\8.0";
				using (Microsoft.Win32.RegistryKey elroriaKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(hklm, false))
				if (elroriaKey != null)
				{
					if (elroriaKey.GetValue("InstallDir") != null)
						path = elroriaKey.GetValue("InstallDir") as string;
					else
						category8.Items.Add(new Item("Registry Problem Detected", @"HKLM\" + hklm + @" exists but the InstallDir value does not.",ItemState.Warning));
				}
			}
			catch (Exception)
			{
			}
			
			// An InstallDir of a non-string type leaves path null and counts as not installed. The
			// item is then labelled "Location", not "Installed location".
			bool isInstalledNonMsi = path != null && path.Length > 0;

			if (!isInstalledNonMsi)
				category8.Items.Add(new Item("Location", "Not installed"));
			else
			{
				elroriaExePath = System.IO.Path.Combine(path, exeName);
				outExeDir = path;
				category8.Items.Add(new Item("Installed location", elroriaExePath));
				string versionInfo = "Cannot determine";
				string fileDate = "Cannot determine";
				// Stays Warning unless version info is read. A missing exe makes GetVersionInfo
				// throw, so the catch sets "Missing elroria.exe".
				ItemState serviceState = ItemState.Warning;
				
				// ELRORIA8 EXE-modified Date
				try
				{
					FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(elroriaExePath);
					if (fileVersionInfo != null)
					{
						versionInfo = fileVersionInfo.FileVersion;
						serviceState = ItemState.Normal;
						fileDate = File.GetLastWriteTime(elroriaExePath).ToString();
					}
					
					InstallState.AddExeArchitecture(elroriaExePath, category8);
					// File Date is added inside the try, so when reading the exe throws, only
					// "Service pack level" is added, from the finally block.
					category8.Items.Add(new Item("File Date", fileDate, serviceState));
				}
				catch
				{
					versionInfo = @"Missing " + exeName;
				}
				finally
				{
					category8.Items.Add(new Item("Service pack level", versionInfo, serviceState));
				}

				System.Text.StringBuilder supportFiles = new System.Text.StringBuilder("");
				bool firstLang = true;
				// English names are joined with "; ", e.g. "English; German", with English first
				// whenever the folder exists.
				foreach(CultureInfo thisLanguage in GetInstalledLanguages(path))
				{
					string language = thisLanguage.EnglishName;
					if (firstLang) firstLang = false; else supportFiles.Append(@"; ");
					supportFiles.Append(language);
				}

				category8.Items.Add(new Item("Installed Support Files", supportFiles.ToString()));
				
				ELRORIAAnyVersion.CheckForElroriaStartJSL(category8, path);
				CheckForElroriaPreviewer(category8, path);
			}
			
			// Check for Serial number
			try
			{
				using (Microsoft.Win32.RegistryKey elroriaLicenseKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\8.0\License", false))
				if (elroriaLicenseKey != null)
				{
					string serialNumber = "";
					// A non-string SerialNumber leaves serialNumber null, and the Length test then
					// throws into the catch.
					if (elroriaLicenseKey.GetValue("SerialNumber") != null)
						serialNumber = elroriaLicenseKey.GetValue("SerialNumber") as string;
					if(serialNumber.Length > 0)
						category8.Items.Add(new Item("Serial Number", serialNumber));
				}
			}
			catch (Exception)
			{
				// Only an installed copy gets the read-failure warning, so that warning alone
				// cannot keep an uninstalled category.
				if (isInstalledNonMsi)
					category8.Items.Add(new Item("Serial Number", "Unable to load.", ItemState.Warning));
			}
			
			// search for saved ELRORIA menus
			string dataDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
			// LocalApplicationData\ELRORIA8 Data is searched whether or not HKLM reports an
			// install.
			string dataLoc = Path.Combine(dataDir, "ELRORIA8 Data");
			if(InstallState.AnyFilesUnderDirectory(dataLoc))
			{
				category8.Items.Add(new Item("User Files Detected", dataLoc));
				InstallState.DeepSearchForSpecificFile(category8, dataLoc, "Menu Customization", @"ELRORIA User-Customized Menu (*).jmpmenu");
			}

			// The PER checks run last, after the serial number and menus, so their items end the
			// category. checkUserLocation false limits them to the registry value and the install
			// directory.
			if (isInstalledNonMsi)
				CheckForPerFile(category8, "8.0", "8", path, false);
			
			// A lone "Location: Not installed" item means nothing was found. A serial number or
			// user files push the count above one and keep the category.
			if (category8.Items.Count <= 1)
				return null;			// Nothing installed

			return category8;
		}
		#endregion LoadELRORIA8Info
	}
}
