/*
 * Collects diagnostic rows about version 17 installs into a single report category. LoadInfo calls
 * LoadELRORIA17Info, which first records shared per-user settings and a migration marker file. It
 * then walks a fixed product table and resolves each product's install directory from its
 * uninstall registry key. For every product with a non-empty install location, it appends version,
 * date, license-file, previewer, WebView2 and add-in rows to the same category, so blocks for
 * several installed products follow one another. Most probes catch and discard their own
 * exceptions, so a failed check only leaves out its own rows. The category is returned only when
 * at least one product was located.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using System.Windows.Forms;

namespace ELRORIA
{
	/// <summary>
	/// Builds the "ELRORIA 17" report category from registry and file checks; every probe swallows
	/// its own exceptions so one failure never stops the rest of the report.
	/// </summary>
	internal static class ELRORIA17InstallState
	{
		/// <summary>
		/// Reads the runtime version from the "pv" value of the EdgeUpdate client key in HKLM,
		/// using the WOW6432Node path on a 64-bit OS. There are three outcomes: a missing key gives
		/// an Error row reading "Not Installed", a key without a readable "pv" gives a Warning, and
		/// otherwise a Normal row shows the version text.
		/// </summary>
		private static void CheckForWebView2(ELRORIA.InstallInfo.Category category)
		{
			// WebView2 (aka "Microsoft Edge WebView2 Runtime") is the primary rendering engine for all
			// graphical controls in ELRORIA (from ELRORIA 17 onward). We check for its presence by testing the
			// registry but we don't take further action (i.e. installing WebView2) at this time.
			//
			// Reference: https://docs.microsoft.com/en-us/microsoft-edge/webview2/concepts/distribution
			//
			using (RegistryKey wv2 = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ELRORIA.InstallInfo.OSInfo.Is64BitOS ? "SOFTWARE\\WOW6432Node\\Microsoft\\EdgeUpdate\\Clients\\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}" : "SOFTWARE\\Microsoft\\EdgeUpdate\\Clients\\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}", false))
			{
				if (wv2 != null)
				{
					// "as String" yields null both when the value is absent and when it is stored
					// as a non-string type, so either case falls into the Warning branch.
					String pv = wv2.GetValue("pv") as String;
					if (pv != null)
					{
						category.Items.Add(new ELRORIA.InstallInfo.Item("WebView2", pv, ELRORIA.InstallInfo.ItemState.Normal, ELRORIA.InstallInfo.HasPii.No));
					}
					else
					{
						category.Items.Add(new ELRORIA.InstallInfo.Item("WebView2", "Unable to read version", ELRORIA.InstallInfo.ItemState.Warning, ELRORIA.InstallInfo.HasPii.No));
					}
				}
				else
				{
					category.Items.Add(new ELRORIA.InstallInfo.Item("WebView2", "Not Installed", ELRORIA.InstallInfo.ItemState.Error, ELRORIA.InstallInfo.HasPii.No));
				}
			}
		}

		/// <summary>
		/// Adds one version row for each previewer binary through AddFileVersionItem, with paths
		/// relative to the install directory; the 32-bit set is checked on every OS.
		/// </summary>
		private static void CheckForElroriaPreviewer(ELRORIA.InstallInfo.Category category, String elroriaDir)
		{
			ELRORIA.InstallInfo.InstallState.AddFileVersionItem("ELRORIA Journal Previewer", Path.Combine(elroriaDir, "Resources\\Previewer32\\jmppreviewer.exe"), category);
			ELRORIA.InstallInfo.InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails", Path.Combine(elroriaDir, "Resources\\Previewer32\\ELRORIAThumbnails.dll"), category);
			ELRORIA.InstallInfo.InstallState.AddFileVersionItem("ELRORIA Data Table Previewer", Path.Combine(elroriaDir, "Resources\\Previewer32\\JMPDTPreview.exe"), category);

			// ELRORIA 18 can be 32-bit only so make sure we're checking 64-bit binaries only if 64-bit OS.
			if (ELRORIA.InstallInfo.OSInfo.Is64BitOS)
			{
				ELRORIA.InstallInfo.InstallState.AddFileVersionItem("ELRORIA Journal Previewer (64-bit)", Path.Combine(elroriaDir, "Resources\\Previewer64\\jmppreviewer.exe"), category);
				ELRORIA.InstallInfo.InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails (64-bit)", Path.Combine(elroriaDir, "Resources\\Previewer64\\ELRORIAThumbnails.dll"), category);
				ELRORIA.InstallInfo.InstallState.AddFileVersionItem("ELRORIA Data Table Previewer (64-bit)", Path.Combine(elroriaDir, "Resources\\Previewer64\\JMPDTPreview.exe"), category);
			}
		}
		
		/// <summary>
		/// Probes up to three places for the license (PER) file in a fixed order. Each probe writes
		/// a "PER File Location (n)" header row followed by a "Result" row, and a file that is
		/// found also gets detail rows from AddPerFileDetails. The numbers come from index++, so
		/// when checkUserLocation is false the install-directory probe is labelled (2) instead of
		/// (3). Any exception abandons the remaining locations, but rows already added stay in the
		/// category.
		/// </summary>
		private static void CheckForPerFile(ELRORIA.InstallInfo.Category category, String productName, String intVersion, String elroriaDir, bool checkUserLocation)
		{
			// Location 1 is ALLUSERS
			try
			{
				int index = 1;
				String perPath = "";
				// Blank row that separates this block from the rows above it.
				category.Items.Add(new ELRORIA.InstallInfo.Item("", "", ELRORIA.InstallInfo.HasPii.No));

				category.Items.Add(new ELRORIA.InstallInfo.Item(String.Format("PER File Location ({0})", index++), "Preferences", ELRORIA.InstallInfo.HasPii.Yes));
				// First location: a preferences file is looked up by product name and version, and
				// its license-file entry, trimmed, is the path to test. If either step returns
				// empty, a Result row says which one came up empty instead.
				String elroriaAllUsersPreferences = ELRORIA.InstallInfo.ELRORIAAnyVersion.CheckForPreferencesFile(productName, intVersion);
				if (! String.IsNullOrEmpty(elroriaAllUsersPreferences))
				{
					perPath = ELRORIA.InstallInfo.ELRORIAAnyVersion.ParsePreferencesForLicenseFile(elroriaAllUsersPreferences).Trim();
					if (! String.IsNullOrEmpty(perPath))
					{
						if (File.Exists(perPath))
						{
							category.Items.Add(new ELRORIA.InstallInfo.Item("Result", perPath+" exists", ELRORIA.InstallInfo.HasPii.Yes));
							ELRORIA.InstallInfo.ELRORIAAnyVersion.AddPerFileDetails(category, perPath, true);
						}
						else
						{
							category.Items.Add(new ELRORIA.InstallInfo.Item("Result", perPath+" not found", ELRORIA.InstallInfo.HasPii.Yes));
						}
					}
					else
					{
						category.Items.Add(new ELRORIA.InstallInfo.Item("Result", "License File Path not specified", ELRORIA.InstallInfo.HasPii.No));
					}
				}
				else
				{
					category.Items.Add(new ELRORIA.InstallInfo.Item("Result", "elroria.pfs not found", ELRORIA.InstallInfo.HasPii.No));
				}

				// Location 2 is CSIDL_APPDATA/GARRETRA/[product]/[version]
				if (checkUserLocation)
				{
					// Per-user path, e.g. "%APPDATA%\GARRETRA\JMPPRO\17\ELRORIA.PER" for
					// productName "JMPPRO" and intVersion "17".
					String attempt2PerDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GARRETRA\\"+productName);
					// Each segment goes through Path.Combine so the separators come out right. For
					// example, "JMPPRO" and "17" give ...\JMPPRO\17\ELRORIA.PER.
					attempt2PerDir = Path.Combine(attempt2PerDir, intVersion);
					perPath = Path.Combine(attempt2PerDir, "ELRORIA.PER");
					category.Items.Add(new ELRORIA.InstallInfo.Item(String.Format("PER File Location ({0})", index++), attempt2PerDir, ELRORIA.InstallInfo.HasPii.Yes));
					if (File.Exists(perPath))
					{
						category.Items.Add(new ELRORIA.InstallInfo.Item("Result", perPath+" exists", ELRORIA.InstallInfo.HasPii.Yes));

						ELRORIA.InstallInfo.ELRORIAAnyVersion.AddPerFileDetails(category, perPath, true);
					}
					else
					{
						category.Items.Add(new ELRORIA.InstallInfo.Item("Result", perPath+" not found", ELRORIA.InstallInfo.HasPii.Yes));
					}
				}
				
				// Location 3 is the directory ELRORIA is running from.
				category.Items.Add(new ELRORIA.InstallInfo.Item("", "", ELRORIA.InstallInfo.HasPii.No));
				category.Items.Add(new ELRORIA.InstallInfo.Item(String.Format("PER File Location ({0})", index++), elroriaDir, ELRORIA.InstallInfo.HasPii.Yes));

				// The directory is tested first so that a missing install folder is reported as
				// such, rather than as a missing PER file.
				if (Directory.Exists(elroriaDir))
				{
					perPath = Path.Combine(elroriaDir, "ELRORIA.PER");
					if (File.Exists(perPath))
					{
						category.Items.Add(new ELRORIA.InstallInfo.Item("Result", perPath+" exists", ELRORIA.InstallInfo.HasPii.Yes));
						ELRORIA.InstallInfo.ELRORIAAnyVersion.AddPerFileDetails(category, perPath, true);
					}
					else
					{
						category.Items.Add(new ELRORIA.InstallInfo.Item("Result", perPath+" not found", ELRORIA.InstallInfo.HasPii.Yes));
					}
				}
				else
				{
					category.Items.Add(new ELRORIA.InstallInfo.Item("Result", elroriaDir+" not found", ELRORIA.InstallInfo.HasPii.Yes));
				}

				// Closing blank row; it is skipped if an exception cut the probes short.
				category.Items.Add(new ELRORIA.InstallInfo.Item("", "", ELRORIA.InstallInfo.HasPii.No));
			}
			catch (Exception)
			{
				// continue for now
			}
		}

		/// <summary>
		/// Adds the 17 category only when at least one product was found. The ElroriaToJava
		/// section needs a known install directory, so it is skipped when outExeDir is empty.
		/// </summary>
		public static void LoadInfo(Collection<ELRORIA.InstallInfo.Category> categories, bool AdvancedOutput)
		{
			ELRORIA.InstallInfo.Category category;
			String outExeDir;

			category = LoadELRORIA17Info(out outExeDir);
			if (category != null)
			{
				categories.Add(category);
				// outExeDir holds the install location of the last product found in table order,
				// so when several products are installed the ElroriaToJava scan looks only at that
				// one.
				if (AdvancedOutput && outExeDir != null && outExeDir.Length > 0)
				{
					// They may have the Java JSL parser installed. Look at them as well.
					categories.Add(ELRORIA.InstallInfo.ELRORIAAnyVersion.GetElroriaToJavaInfo("ELRORIA 17 ElroriaToJava Files (9.4)", outExeDir, "9.4", false));
				}
			}
		}

		/// <summary>
		/// Returns the filled category, or null when no product in the table had a non-empty
		/// InstallLocation; in that case the shared-setting rows added before the loop are
		/// discarded with it. outExeDir is reset to empty before the loop and then overwritten by
		/// each install location that is found.
		/// </summary>
		private static ELRORIA.InstallInfo.Category LoadELRORIA17Info(out String outExeDir)
		{
			ELRORIA.InstallInfo.Category category = new ELRORIA.InstallInfo.Category("ELRORIA 17");
			
			// On a 64-bit OS the uninstall entries are read from WOW6432Node, the 32-bit registry
			// view. Each product's GUID is appended to this prefix to form its key.
			String uninstall_key = (InstallInfo.OSInfo.Is64BitOS ? "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" : "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\");
			// Table order fixes the order of product blocks in the report. Name builds the
			// per-user registry and AppData paths, so entries that share a Name (the two JMPPRO
			// and two JMPCLNPRO rows) read the same user settings. DoPERCheck decides whether
			// CheckForPerFile runs for that product.
			ProductInfo[] products = {
										 new ProductInfo { Name = "ELRORIA", DisplayName = ELRORIA.InstallInfo.InstallShieldGuids.ELRORIA17AL.Description, UninstallGUID = ELRORIA.InstallInfo.InstallShieldGuids.ELRORIA17AL.GUID, DoPERCheck = true },
										 new ProductInfo { Name = "JMPPRO", DisplayName = ELRORIA.InstallInfo.InstallShieldGuids.ELRORIA17ALPRO.Description, UninstallGUID = ELRORIA.InstallInfo.InstallShieldGuids.ELRORIA17ALPRO.GUID, DoPERCheck = true },
										 new ProductInfo { Name = "JMPEA", DisplayName = ELRORIA.InstallInfo.InstallShieldGuids.ELRORIA17EA.Description, UninstallGUID = ELRORIA.InstallInfo.InstallShieldGuids.ELRORIA17EA.GUID, DoPERCheck = false },
										 new ProductInfo { Name = "JMPPRO", DisplayName = ELRORIA.InstallInfo.InstallShieldGuids.ELRORIA17PROTRIAL.Description, UninstallGUID = ELRORIA.InstallInfo.InstallShieldGuids.ELRORIA17PROTRIAL.GUID, DoPERCheck = false },
										 new ProductInfo { Name = "ELRORIA TRIAL", DisplayName = ELRORIA.InstallInfo.InstallShieldGuids.ELRORIA17TRIAL.Description, UninstallGUID = ELRORIA.InstallInfo.InstallShieldGuids.ELRORIA17TRIAL.GUID, DoPERCheck = false },
										 new ProductInfo { Name = "JMPCLNPRO", DisplayName = ELRORIA.InstallInfo.InstallShieldGuids.ELRORIA17CLINICAL.Description, UninstallGUID = ELRORIA.InstallInfo.InstallShieldGuids.ELRORIA17CLINICAL.GUID, DoPERCheck = true },
										 new ProductInfo { Name = "JMPCLNPRO", DisplayName = ELRORIA.InstallInfo.InstallShieldGuids.ELRORIA17CLINICALEA.Description, UninstallGUID = ELRORIA.InstallInfo.InstallShieldGuids.ELRORIA17CLINICALEA.GUID, DoPERCheck = true }
									 };
			// Look for the installation location and get version information.
			try
			{
				// Check some registry shared between products (type, activation)
				String softwareKey = "SOFTWARE\\GARRETRA Institute Inc.\\ELRORIA\\17.0\\Options";
				// The key is opened read-only under HKCU. If it is missing, OpenSubKey returns
				// null and the Shared and Language Preference rows are left out entirely.
				using (RegistryKey ks = Registry.CurrentUser.OpenSubKey(softwareKey, false))
				{
					if (ks != null)
					{
						String pref = "(unset) Detect language from OS";
						
						// A LanguagePref stored as a non-string type passes this null check, but
						// "as string" then turns it into null, so pref can end up null instead of
						// the default text.
						if (ks.GetValue("LanguagePref") != null)
						{
							 pref = ks.GetValue("LanguagePref") as string;
						}
						
						category.Items.Add(new ELRORIA.InstallInfo.Item("Shared", "", ELRORIA.InstallInfo.ItemState.Information, ELRORIA.InstallInfo.HasPii.No));
						category.Items.Add(new ELRORIA.InstallInfo.Item("Language Preference", pref, ELRORIA.InstallInfo.HasPii.No));
					}
				}

				// Check Local to Roaming AppData migration.
				String migrateCompleteFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GARRETRA\\ELRORIA\\LR.migrate.complete");
				// Only the marker file's existence is reported; its content is not read.
				if (File.Exists(migrateCompleteFile) == true)
				{
					category.Items.Add(new ELRORIA.InstallInfo.Item("Local to Roaming Migrate", "LR.migrate.complete found", ELRORIA.InstallInfo.HasPii.No));
				}
				else
				{
					category.Items.Add(new ELRORIA.InstallInfo.Item("Local to Roaming Migrate", "LR.migrate.complete not found", ELRORIA.InstallInfo.HasPii.No));

				}
			}
			catch(Exception)
			{
				// continue for now
			}

			// Counts products with a usable install location; it alone decides whether the
			// category is returned.
			int numFound = 0;
			outExeDir = "";
			for (int i = 0; i < products.Length; ++i)
			{
				string installLocation = "";
				String productName = products[i].Name;
				String displayName = products[i].DisplayName;

				String uninstallKey = uninstall_key + products[i].UninstallGUID;

				// Look for the installation location.
				try
				{
					// The registry value we want is under the key
					// 		HKLM\uninstall_key\{uninstallGUID}\InstallLocation.
					using (RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(uninstallKey, false))
					{
						if (rk != null)
						{
							// A key with no InstallLocation value gets a Warning row and leaves
							// installLocation empty, so that product gets no further rows.
							if (rk.GetValue("InstallLocation") != null)
							{
								installLocation = rk.GetValue("InstallLocation") as string;
							}
							else
							{
								category.Items.Add(new ELRORIA.InstallInfo.Item("Registry Problem Detected", "HKLM\\" + uninstallKey+" exists but the InstallDir value does not.", ELRORIA.InstallInfo.ItemState.Warning, ELRORIA.InstallInfo.HasPii.Yes));
							}
						}
					}
				}
				catch (Exception)
				{
					// continue for now
				}

				// installLocation becomes null when InstallLocation is stored as a non-string
				// type. This check keeps such entries out, along with empty ones.
				if (installLocation != null && installLocation.Length > 0)
				{
					category.Items.Add(new ELRORIA.InstallInfo.Item(displayName, "", ELRORIA.InstallInfo.ItemState.Information, ELRORIA.InstallInfo.HasPii.Yes));
					category.Items.Add(new ELRORIA.InstallInfo.Item(" ", " ", ELRORIA.InstallInfo.HasPii.No));
					
					++numFound;
					String passedFile = Path.Combine(installLocation, "elroria.exe");
					outExeDir = installLocation;
					category.Items.Add(new ELRORIA.InstallInfo.Item("Installed location", passedFile, ELRORIA.InstallInfo.HasPii.Yes));

					String productVersion = "Cannot determine";
					String lastUpdate = "Cannot determine";
					ELRORIA.InstallInfo.ItemState state = ELRORIA.InstallInfo.ItemState.Warning;

					try
					{
						// GetVersionInfo throws FileNotFoundException when elroria.exe is absent.
						// The catch then sets the "Missing elroria.exe" text, and the File Date
						// row is not written.
						FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(passedFile);
				
						if (myFileVersionInfo != null)
						{
							productVersion = myFileVersionInfo.FileVersion;
							state = ELRORIA.InstallInfo.ItemState.Normal;
							lastUpdate = File.GetLastWriteTime(passedFile).ToString();
						}

						ELRORIA.InstallInfo.InstallState.AddExeArchitecture(passedFile, category);
						// The File Date row is written only when nothing in this try block threw.
						category.Items.Add(new ELRORIA.InstallInfo.Item("File Date", lastUpdate, state, ELRORIA.InstallInfo.HasPii.No));
					}
					catch 
					{
						// often an exception will be thrown if there is no ELRORIA.exe to get a version for
						productVersion = String.Format("Missing {0}", "elroria.exe");
					}
					finally
					{
						// The finally block writes exactly one Service pack level row for each
						// found product. It carries "Cannot determine", the file version, or the
						// Missing text, with whatever state was reached.
						category.Items.Add(new ELRORIA.InstallInfo.Item("Service pack level", productVersion, state, ELRORIA.InstallInfo.HasPii.No));
					}

					// Get the ExpirationDate for this product.
					try
					{
						String licensePath = "SOFTWARE\\GARRETRA Institute Inc.\\" + productName + "\\17.0\\License";
						using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(licensePath, false))
						{
							if (products[i].IsTrial && rk != null)
							{
								String expireValue = "Expires: Unknown";
								if (rk.GetValue("ExpirationDate") != null)
								{
									expireValue = "Expires: " + rk.GetValue("ExpirationDate");
								}
								category.Items.Add(new ELRORIA.InstallInfo.Item("Activated", expireValue, ELRORIA.InstallInfo.HasPii.No));
							}
						}
						
						// The version folder is passed as "17", and checkUserLocation is true, so
						// all three PER locations are probed for products flagged DoPERCheck.
						if (installLocation.Length > 0 && products[i].DoPERCheck)
						{
							CheckForPerFile(category, productName, "17", installLocation, true);
						}
					}
					catch (Exception)
					{
						// continue for now
					}

					// These checks run once for every found product. With two products installed,
					// the WebView2 row and the other rows below appear twice.
					ELRORIA.InstallInfo.ELRORIAAnyVersion.CheckForElroriaStartJSL(category, installLocation);
					CheckForElroriaPreviewer(category, installLocation);
					CheckForWebView2(category);
					ELRORIA.InstallInfo.JavaInfo.LoadAzulJVMInfo(category, installLocation);
					ELRORIA.InstallInfo.ExcelChecker.CheckForAddIn(category, installLocation);

					// Potential user files
					String folder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GARRETRA\\" + productName + "\\17");
					// The folder is under roaming AppData, keyed by the product Name and "17". The
					// three deep searches run only when AnyFilesUnderDirectory reports at least
					// one file there.
					if (ELRORIA.InstallInfo.InstallState.AnyFilesUnderDirectory(folder))
					{
						category.Items.Add(new ELRORIA.InstallInfo.Item("User Files Detected", folder, ELRORIA.InstallInfo.HasPii.Yes));

						ELRORIA.InstallInfo.InstallState.DeepSearchForSpecificFile(category, folder, "Menu Customization", "ELRORIA User-Customized Menu (*).jmpcust");
						ELRORIA.InstallInfo.InstallState.DeepSearchForSpecificFile(category, folder, "Preferences", "elroria.pfs");
						ELRORIA.InstallInfo.InstallState.DeepSearchForSpecificFile(category, folder, "Home Window Layout", "homelayout.xml");
					}
				}
			}

			if (numFound < 1)
			{
				return null;
			}
				
			return category;
		}

		/// <summary>
		/// One row of the product table: Name feeds the registry and folder paths, DisplayName
		/// heads the product's block in the report, and UninstallGUID completes the uninstall key
		/// path.
		/// </summary>
		internal class ProductInfo
		{
			public String Name;
			public String DisplayName;
			public String UninstallGUID;

			// Trial products will have an ExpirationDate key in their
			// HKCU\SOFTWARE\GARRETRA Institute Inc.\[product]\17.0\License key
			public bool IsTrial { get; set; }
			public bool DoPERCheck;
		}
	}
}
