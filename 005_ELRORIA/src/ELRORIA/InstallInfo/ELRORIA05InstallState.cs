/*
 * Reports ELRORIA 5.x installs found as HKLM version subkeys beginning with "5" under four product
 * keys, one Category per match. LoadInfo enumerates the keys. LoadELRORIA5Info builds the rows
 * from InstallDir and the executable's file version, and CheckForPerFile adds the PER locations
 * once a folder has been recorded. Failures while reading the registry or the executable are
 * absorbed and reported as rows.
 */
using System;
using Microsoft.Win32;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;

namespace ELRORIA.InstallInfo
{
	/// <summary>
	/// Reports ELRORIA 5.x installs, with the same per-product and per-version layout and rules as the
	/// ELRORIA 4 reporter.
	/// </summary>
	class ELRORIA05InstallState
	{
		private ELRORIA05InstallState()
		{
		}

		/// <summary>
		/// The PER key always sits under ELRORIA\&lt;version&gt;\Options, whatever the product. The
		/// user folder is the local AppData GARRETRA\ELRORIA\&lt;intVersion&gt;.
		/// </summary>
		static void CheckForPerFile(Category category, string version, string intVersion, string elroriaDir, bool checkUserLocation)
		{
			// An exception anywhere below keeps the rows already added and drops the rest of the
			// PER report.
			try
			{ 
				int count = 1;
				string perFilename = "";

				string keyName = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\" + version + @"\Options";
				// count starts at 1 and is post-incremented for each location. With the user
				// location skipped, the install folder row therefore reads "PER File Location
				// (2)".
				category.Items.Add(new Item(string.Format("PER File Location ({0})", count++), @"HKCU\" + keyName, HasPii.Yes));

				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyName, false))
				{
					if (key == null)
					{
						category.Items.Add(new Item("PER filename", @"Options registry key not found", HasPii.Yes));
					}
					else
					{
						// The as cast turns a missing or non-string value into null, which is
						// reported as not found. An empty string gets its own warning row.
						perFilename = key.GetValue("ELRORIAPerPath") as string;
						if (perFilename == null)
						{
							category.Items.Add(new Item("PER filename", @"ELRORIAPerPath value not found", HasPii.No));
						}
						else if (perFilename.Length == 0)
						{
							category.Items.Add(new Item("PER filename", @"ELRORIAPerPath value exists but is empty", ItemState.Warning, HasPii.No));
						}
						else
						{
							if (File.Exists(perFilename))
							{
								category.Items.Add(new Item("PER filename", perFilename + " exists", HasPii.Yes));
								ELRORIAAnyVersion.AddPerFileDetails(category, perFilename, false);
							}
							else
							{
								category.Items.Add(new Item("PER filename", perFilename + " not found", HasPii.Yes));
							}
						}
					}
				}

				// LoadELRORIA5Info, the only caller, passes false, so the local AppData location
				// is never listed from this class.
				if (checkUserLocation)
				{ 
					string userLocation = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
					userLocation = Path.Combine(userLocation, @"GARRETRA\ELRORIA");
					userLocation = Path.Combine(userLocation, intVersion);
	
					perFilename = Path.Combine(userLocation, @"ELRORIA.PER");

					category.Items.Add(new Item(string.Format("PER File Location ({0})", count++), userLocation, HasPii.Yes));

					if (File.Exists(perFilename))
					{
						category.Items.Add(new Item("PER filename", perFilename + " exists", HasPii.Yes));
						ELRORIAAnyVersion.AddPerFileDetails(category, perFilename, false);
					}
					else
					{
						category.Items.Add(new Item("PER filename", perFilename + " not found", HasPii.Yes));
					}
				}
	
				category.Items.Add(new Item(string.Format("PER File Location ({0})", count++), elroriaDir, HasPii.Yes));
			
                // When the folder itself is missing, the row names the folder rather than the
                // ELRORIA.PER path inside it.
                if (Directory.Exists(elroriaDir))
                {
                    perFilename = Path.Combine(elroriaDir, @"ELRORIA.PER");

					if (File.Exists(perFilename))
					{
						category.Items.Add(new Item("PER filename", perFilename + " exists", HasPii.Yes));
						ELRORIAAnyVersion.AddPerFileDetails(category, perFilename, false);
					}
					else
					{
						category.Items.Add(new Item("PER filename", perFilename + " not found", HasPii.Yes));
					}
                }
                else
                {
					category.Items.Add(new Item("PER filename", elroriaDir + " not found", HasPii.Yes));
                }
			}
			catch (Exception) 
			{ 
				// Something went wrong with checking the PER file
				return;
			}
		}
	
		public static void LoadInfo(Collection<Category> gprInstalledItems, bool AdvancedOutput)
		{ 
			// A product whose HKLM key is absent is skipped without a row.
			string[] products = { "ELRORIA", "JMPDEMO", "JMPIN", "JMPINTRO" };
			foreach(string product in products)
			{ 
				string keyName = @"SOFTWARE\GARRETRA Institute Inc.\" + product;
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyName, false))
				{
					if (key != null)
					{
						string[] subKeys = key.GetSubKeyNames();
						foreach(string version in subKeys)
						{ 
							// For example, subkeys "5.0", "4.0" and "13.0" give only "5.0",
							// because the test looks at the first character alone.
							if (version.StartsWith("5"))
							{ 
								string elroria5Dir;
								Category category = LoadELRORIA5Info(product, version, out elroria5Dir);
								if (category != null)
									gprInstalledItems.Add(category);
							}
						}
					}
				}
			}
		}

		static Category LoadELRORIA5Info(string product, string version, out string outExePath)
		{
			outExePath = "";
			string installDir = "";
			string installedlocation = "";
			string exeName = product + ".exe";

			string keyName = @"SOFTWARE\GARRETRA Institute Inc.\" + product + @"\" + version;
			// Errors from opening or reading the key are caught and leave installDir empty, so the
			// version falls through to "Not installed".
			try
			{
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyName, false))
				{
					// An existing key without InstallDir returns only a warning. That category is
					// titled "<product> <version>", and it bypasses
					// the item count check.
					if (key != null)
						if (key.GetValue("InstallDir") != null)
							installDir = key.GetValue("InstallDir") as string;
						else
						{ 
							Category category = new Category(product + " " + version);
							category.Items.Add(new Item("Registry Problem Detected", @"HKLM\" + keyName + " exists but the InstallDir value does not.", ItemState.Warning, HasPii.Yes));
							return category;
						}
				}
			}
			catch (Exception) { }

			// For example, an InstallDir value of C:\ELRORIA5 makes found true, while an empty or
			// non-string value makes it false.
			bool found = installDir != null && installDir.Length > 0;

			Category addVersion = new Category(product + " " + version);
			if (found == false)
				addVersion.Items.Add(new Item("Installed location", "Not installed", HasPii.No));
			else
			{ 
				installedlocation = Path.Combine(installDir, exeName);
				outExePath = installDir;

				addVersion.Items.Add(new Item("Installed location", installedlocation, HasPii.Yes));
				
				string version5 = "Cannot determine";
				string fileDate = "Cannot determine";
				ItemState state = ItemState.Warning;
				try
				{
					// A missing executable makes GetVersionInfo throw, so for product JMPIN
					// version5 becomes "Missing JMPIN.exe" and the state stays Warning.
					FileVersionInfo info = FileVersionInfo.GetVersionInfo(installedlocation);
					if (info != null)
					{
						version5 = info.FileVersion;
						state = ItemState.Normal;
						fileDate = File.GetLastWriteTime(installedlocation).ToString();
					}
				}
				catch
				{
					version5 = "Missing " + exeName;
				}
				finally
				{
					// Both rows are added whichever way the try ends, which gives each found
					// install three rows before the start-file and PER checks.
					addVersion.Items.Add(new Item("Service pack level", version5, state, HasPii.No));
					addVersion.Items.Add(new Item("File Date", fileDate, state, HasPii.No));
				
				}	
			}
			
			// This runs for every category, including those with no install folder.
			ELRORIAAnyVersion.CheckForElroriaStartJSL(addVersion, installDir);

			// The fixed "5.0" and "5" are passed whatever the subkey is, so version "5.1" also
			// reads the 5.0 Options key.
			if (found)
				CheckForPerFile(addVersion, "5.0", "5", installDir, false);

			// A category holding just "Not installed" is dropped unless CheckForElroriaStartJSL
			// added rows. Found installs always pass with their three rows.
			if (addVersion.Items.Count <= 1)
				return null;

			return addVersion;
		}
	}
}
