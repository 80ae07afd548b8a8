/*
 * Finds ELRORIA 4.x installs by scanning HKLM subkeys of four product names, and turns each match
 * into a Category of report rows. LoadInfo walks the products and their version subkeys.
 * LoadELRORIA4Info reads InstallDir and the executable's version data, then hands the folder to
 * CheckForPerFile, which adds the PER file locations. Registry and version-info failures inside
 * LoadELRORIA4Info, and any failure inside CheckForPerFile, are caught and show up as missing or
 * warning rows rather than exceptions.
 */
using System;
using Microsoft.Win32;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;

namespace ELRORIA.InstallInfo
{
	/// <summary>
	/// Reports ELRORIA 4.x installs, one category per product and per version subkey under HKLM.
	/// </summary>
	class ELRORIA04InstallState
	{
		private ELRORIA04InstallState()
		{
		}

		/// <summary>
		/// Unlike the ELRORIA 13 version, the PER key path is always under the ELRORIA product, and the
		/// user folder is the local AppData, not the roaming one.
		/// </summary>
		static void CheckForPerFile(Category category, string version, string intVersion, string elroriaDir, bool checkUserLocation)
		{
			// Any exception stops the remaining checks but keeps the rows already added to
			// category.
			try
			{ 
				// count numbers the "PER File Location" rows in the order they are added. With
				// checkUserLocation false, as LoadELRORIA4Info passes it, they are 1 for the HKCU
				// key and 2 for the install folder.
				int count = 1;
				string perFilename = "";

				string keyName = @"SOFTWARE\GARRETRA Institute Inc.\ELRORIA\" + version + @"\Options";
				category.Items.Add(new Item(string.Format("PER File Location ({0})", count++), @"HKCU\" + keyName, HasPii.Yes));

				using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyName, false))
				{
					if (key == null)
					{
						category.Items.Add(new Item("PER filename", @"Options registry key not found", HasPii.No));
					}
					else
					{
						// A value that is absent, or is not a string, comes back null from the as
						// cast and takes the "not found" branch.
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

				// LoadELRORIA4Info, the only caller of this private method, passes false, so this
				// block is not reached from this class.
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
			
                // The folder is tested first, so a missing install folder gives one "not found"
                // row naming the folder instead of a PER path.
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
	
		public static void LoadInfo(Collection<Category> categories, bool AdvancedOutput)
		{ 
			// Only these four product names are probed, and a product whose HKLM key is absent is
			// skipped without a row.
			string[] products = { "ELRORIA", "JMPDEMO", "JMPIN", "JMPINTRO" };
			// Every product and version subkey is probed, so for example ELRORIA\4.0 and JMPDEMO\4.0.5
			// give two separate categories.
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
							// Versions are matched on their first character only, so "4.0" and
							// "4.5" are reported while "5.0" and "13.0" are skipped.
							if (version.StartsWith("4"))
							{ 
								string elroria4Dir;
								Category category = LoadELRORIA4Info(product, version, out elroria4Dir);
								if (category != null)
									categories.Add(category);
							}
						}
					}
				}
			}
		}

		static Category LoadELRORIA4Info(string product, string version, out string outExePath)
		{
			outExePath = "";
			string installDir = "";
			string installedlocation = "";
			string exeName = product + ".exe";

			string keyName = @"SOFTWARE\GARRETRA Institute Inc.\" + product + @"\" + version;
			// Exceptions from opening or reading the key are swallowed and leave installDir empty,
			// which later counts as not installed.
			try
			{
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey(keyName, false))
				{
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

			Category addVersion = new Category(product + " " + version);
			// found is false both for an empty string (missing key or a caught exception) and for
			// null, which the as cast gives when InstallDir is not a string.
			bool found = installDir != null && installDir.Length > 0;
			if (found == false)
				addVersion.Items.Add(new Item("Installed location", "Not installed", HasPii.No));
			else
			{ 
				installedlocation = Path.Combine(installDir, exeName);
				outExePath = installDir;
			
				addVersion.Items.Add(new Item("Installed location", installedlocation, HasPii.Yes));

				string version4 = "Cannot determine";
				string fileDate = "Cannot determine";
				ItemState state = ItemState.Warning;
				try
				{
					// GetVersionInfo throws for a missing file. For product ELRORIA the catch then
					// records "Missing ELRORIA.exe", the state stays Warning and the date stays
					// "Cannot determine".
					FileVersionInfo info = FileVersionInfo.GetVersionInfo(installedlocation);
					if (info != null)
					{
						version4 = info.FileVersion;
						state = ItemState.Normal;
						fileDate = File.GetLastWriteTime(installedlocation).ToString();
					}									
				}
				catch
				{
					version4 = "Missing " + exeName;
				}
				finally
				{
					addVersion.Items.Add(new Item("Service pack level", version4, state, HasPii.No));
					addVersion.Items.Add(new Item("File Date", fileDate, state, HasPii.No));
				}
			}

			ELRORIAAnyVersion.CheckForElroriaStartJSL(addVersion, installDir);

			// The PER check always uses the fixed "4.0" and "4" values, so a subkey such as "4.1"
			// still reads ELRORIA\4.0\Options in HKCU.
			if (found)
				CheckForPerFile(addVersion, "4.0", "4", installDir, false);

			// With nothing found, the category holds only "Not installed" unless
			// CheckForElroriaStartJSL added rows, so it is dropped. A found install always has at
			// least three rows and is kept.
			if (addVersion.Items.Count <= 1)
				return null;

			return addVersion;
		}
	}
}
