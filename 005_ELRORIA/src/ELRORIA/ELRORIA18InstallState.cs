/*
 * Collects diagnostic rows about version 18 installs into one report category, in the same shape
 * as the version 17 collector but with its own product table, registry root and AppData folder
 * name. LoadELRORIA18Info first reads the shared per-user options; only when that options key
 * exists does it add the WebView2 runtime row and group policy rows. It then walks the products,
 * and for each one with an install location it adds the executable version, license registry
 * values, previewer binaries, the ExcelChecker.CheckForAddIn result and any user files. Registry
 * and file probes mostly catch their own exceptions and carry on. If no product is found, the
 * whole category is dropped.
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
	/// Builds the "ELRORIA 18" category. Keys live under "SOFTWARE\ELRORIA" and the AppData
	/// folder is "ELRORIA", not the GARRETRA paths used for 17.
	/// </summary>
	internal class ELRORIA18InstallState
	{
		/// <summary>
		/// One product table row. There are no PER or trial flags: every found product gets the
		/// same license registry check.
		/// </summary>
		internal class ProductInfo
		{
			public string Name;
			public string DisplayName;
			public string UninstallGUID;
		};

		/// <summary>
		/// Works like the version 17 probe. A missing client key gives an Error row, an unreadable
		/// "pv" gives a Warning, and otherwise a Normal row shows the version. Here it is called
		/// once from the shared section rather than once per product.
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
		/// Both the Previewer32 and Previewer64 paths are checked with no OS test, so a 32-bit OS
		/// still gets rows for the 64-bit files.
		/// </summary>
		private static void CheckForElroriaPreviewer(ELRORIA.InstallInfo.Category category, String elroriaDir)
		{
			ELRORIA.InstallInfo.InstallState.AddFileVersionItem("ELRORIA Journal Previewer", Path.Combine(elroriaDir, "Resources\\Previewer32\\jmppreviewer.exe"), category);
			ELRORIA.InstallInfo.InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails", Path.Combine(elroriaDir, "Resources\\Previewer32\\ELRORIAThumbnails.dll"), category);
			ELRORIA.InstallInfo.InstallState.AddFileVersionItem("ELRORIA Data Table Previewer", Path.Combine(elroriaDir, "Resources\\Previewer32\\JMPDTPreview.exe"), category);

			ELRORIA.InstallInfo.InstallState.AddFileVersionItem("ELRORIA Journal Previewer (64-bit)", Path.Combine(elroriaDir, "Resources\\Previewer64\\jmppreviewer.exe"), category);
			ELRORIA.InstallInfo.InstallState.AddFileVersionItem("ELRORIA Journal Thumbnails (64-bit)", Path.Combine(elroriaDir, "Resources\\Previewer64\\ELRORIAThumbnails.dll"), category);
			ELRORIA.InstallInfo.InstallState.AddFileVersionItem("ELRORIA Data Table Previewer (64-bit)", Path.Combine(elroriaDir, "Resources\\Previewer64\\JMPDTPreview.exe"), category);
		}

		/// <summary>
		/// Lists up to five values from the per-user License key, one row each. Only the first row
		/// written carries the "License" label; later rows have an empty name so they read as
		/// continuation lines. A missing key gives a "No license information found." row.
		/// </summary>
		private static void CheckLicense(ELRORIA.InstallInfo.Category category, String productName, String version)
		{
			try
			{
				String licensePath = "SOFTWARE\\ELRORIA\\" + productName + "\\" + version + "\\License";
				using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(licensePath, false))
				{
					if (rk != null)
					{
						ELRORIA.InstallInfo.ItemState state = ELRORIA.InstallInfo.ItemState.Normal;
						int index = 0;
						String firstName = "License";
						// Values that are absent or stored as non-string types both give null and
						// are skipped. For example, with only SoftCheckInDate and LType present,
						// the rows are "License: Soft Check-In: …" and then an unlabelled "LType:
						// …".
						String attr = rk.GetValue("ExpirationDate") as String;
						if (attr != null)
						{
							category.Items.Add(new ELRORIA.InstallInfo.Item(firstName, "Expires: " + attr, state, ELRORIA.InstallInfo.HasPii.No));
							// index counts rows written so far, so this test is true only on the
							// first row and clears the label exactly once.
							if (++index == 1)
							{
								firstName = "";
							}
						}
						attr = rk.GetValue("SoftCheckInDate") as String;
						if (attr != null)
						{
							category.Items.Add(new ELRORIA.InstallInfo.Item(firstName, "Soft Check-In: " + attr, state, ELRORIA.InstallInfo.HasPii.No));
							if (++index == 1)
							{
								firstName = "";
							}
						}
						attr = rk.GetValue("HardCheckInDate") as String;
						if (attr != null)
						{
							category.Items.Add(new ELRORIA.InstallInfo.Item(firstName, "Hard Check-In: " + attr, state, ELRORIA.InstallInfo.HasPii.No));
							if (++index == 1)
							{
								firstName = "";
							}
						}
						attr = rk.GetValue("LType") as String;
						if (attr != null)
						{
							category.Items.Add(new ELRORIA.InstallInfo.Item(firstName, "LType: " + attr, state, ELRORIA.InstallInfo.HasPii.No));
							if (++index == 1)
							{
								firstName = "";
							}
						}
						attr = rk.GetValue("EMode") as String;
						if (attr != null)
						{
							category.Items.Add(new ELRORIA.InstallInfo.Item(firstName, "EMode: " + attr, state, ELRORIA.InstallInfo.HasPii.No));
							if (++index == 1)
							{
								firstName = "";
							}
						}

						// Add a note if there was a registry key without any values. Normally not
						// possible (well "(Default)" exists but we don't display that) but this info would
						// be confusing so it is better to accurately state what is happening.
						if (index == 0)
						{
							category.Items.Add(new ELRORIA.InstallInfo.Item("License", "License key exists but no values found.", ELRORIA.InstallInfo.ItemState.Warning, ELRORIA.InstallInfo.HasPii.No));
						}
					}
					else
					{
						category.Items.Add(new ELRORIA.InstallInfo.Item("License", "No license information found.", ELRORIA.InstallInfo.HasPii.Yes));
					}
				}
			}
			catch (Exception)
			{
				// continue for now
			}
		}

		/// <summary>
		/// No ElroriaToJava section is added for 18, so outExeDir is unused.
		/// </summary>
		public static void LoadInfo(Collection<ELRORIA.InstallInfo.Category> categories, bool AdvancedOutput)
		{
			ELRORIA.InstallInfo.Category category;
			String outExeDir;

			category = LoadELRORIA18Info(out outExeDir);
			// Unlike the version 17 collector, AdvancedOutput has no effect here.
			if (category != null)
			{
				categories.Add(category);
			}
		}

		/// <summary>
		/// Returns null when no product's uninstall key yields a non-empty InstallLocation, and the
		/// shared rows are discarded with it.
		/// </summary>
		private static ELRORIA.InstallInfo.Category LoadELRORIA18Info(out String outExeDir)
		{
			ELRORIA.InstallInfo.Category category = new ELRORIA.InstallInfo.Category("ELRORIA 18");
			
			String uninstall_key = (InstallInfo.OSInfo.Is64BitOS ? "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" : "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\");
			// Table order fixes the report order. The two JMPCLINICAL entries share registry and
			// AppData paths, so both read the same License key and user folder.
			ProductInfo[] products = {
										 new ProductInfo { Name = "ELRORIA", DisplayName = ELRORIA.InstallInfo.InstallShieldGuids.ELRORIA18.Description, UninstallGUID = ELRORIA.InstallInfo.InstallShieldGuids.ELRORIA18.GUID },
										 new ProductInfo { Name = "JMPPRO", DisplayName = ELRORIA.InstallInfo.InstallShieldGuids.ELRORIA18PRO.Description, UninstallGUID = ELRORIA.InstallInfo.InstallShieldGuids.ELRORIA18PRO.GUID },
										 new ProductInfo { Name = "JMPPROEA", DisplayName = ELRORIA.InstallInfo.InstallShieldGuids.ELRORIA18EA.Description, UninstallGUID = ELRORIA.InstallInfo.InstallShieldGuids.ELRORIA18EA.GUID },
										 new ProductInfo { Name = "JMPCLINICAL", DisplayName = ELRORIA.InstallInfo.InstallShieldGuids.ELRORIA18CLINICAL.Description, UninstallGUID = ELRORIA.InstallInfo.InstallShieldGuids.ELRORIA18CLINICAL.GUID },
										 new ProductInfo { Name = "JMPCLINICAL", DisplayName = ELRORIA.InstallInfo.InstallShieldGuids.ELRORIA18CLINICALEA.Description, UninstallGUID = ELRORIA.InstallInfo.InstallShieldGuids.ELRORIA18CLINICALEA.GUID },
									 };
			try
			{
				// Check some registry shared between products (type, activation)
				String softwareKey = "SOFTWARE\\ELRORIA\\ELRORIA\\18.0\\Options";
				// WebView2 and group policy rows are written only when this options key exists,
				// because both calls sit inside the null check. An exception from either call is
				// swallowed by the surrounding catch.
				using (RegistryKey ks = Registry.CurrentUser.OpenSubKey(softwareKey, false))
				{
					if (ks != null)
					{
						String pref = "(unset) Detect language from OS";
						
						if (ks.GetValue("LanguagePref") != null)
						{
							 pref = ks.GetValue("LanguagePref") as string;
						}
						
						category.Items.Add(new ELRORIA.InstallInfo.Item("Shared", "", ELRORIA.InstallInfo.ItemState.Information, ELRORIA.InstallInfo.HasPii.No));
						category.Items.Add(new ELRORIA.InstallInfo.Item("Language Preference", pref, ELRORIA.InstallInfo.HasPii.No));

						CheckForWebView2(category);				// "Microsoft Edge WebView2 Runtime" by Microsoft check
						Policies.CheckGroupPolicies(category, 18);
					}
				}
			}
			catch (Exception)
			{
				// continue for now
			}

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
							// A key without an InstallLocation value gets a Warning row, and that
							// product is skipped.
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

				// This check excludes both a non-string InstallLocation, which yields null, and an
				// empty one.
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
						// A missing elroria.exe makes GetVersionInfo throw FileNotFoundException.
						// The File Date row is then skipped, and Service pack level shows the
						// Missing text with Warning state.
						FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(passedFile);
				
						if (myFileVersionInfo != null)
						{
							productVersion = myFileVersionInfo.FileVersion;
							state = ELRORIA.InstallInfo.ItemState.Normal;
							lastUpdate = File.GetLastWriteTime(passedFile).ToString();
						}

						category.Items.Add(new ELRORIA.InstallInfo.Item("File Date", lastUpdate, state, ELRORIA.InstallInfo.HasPii.No));
					}
					catch 
					{
						// often an exception will be thrown if there is no ELRORIA.exe to get a version for
						productVersion = String.Format("Missing {0}", "elroria.exe");
					}
					finally
					{
						// Written in every case, once for each found product.
						category.Items.Add(new ELRORIA.InstallInfo.Item("Service pack level", productVersion, state, ELRORIA.InstallInfo.HasPii.No));
					}

					// Get the ExpirationDate for this product.
					try
					{
						if (installLocation.Length > 0)
						{
							// "18.0" becomes the version segment of the HKCU License key path.
							// CheckLicense catches its own exceptions, so this outer catch only
							// guards the call itself.
							CheckLicense(category, productName, "18.0");
						}
					}
					catch (Exception)
					{
						// continue for now
					}

					// Per-product checks. WebView2 is not repeated here because the shared section
					// has already reported it.
					ELRORIA.InstallInfo.ELRORIAAnyVersion.CheckForElroriaStartJSL(category, installLocation);
					CheckForElroriaPreviewer(category, installLocation);
					ELRORIA.InstallInfo.ExcelChecker.CheckForAddIn(category, installLocation);

					// Potential user files
					String folder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ELRORIA\\" + productName + "\\18");
					// The folder is under roaming AppData, keyed by the product Name and "18". The
					// three deep searches run only when at least one file exists there.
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
	}
}
