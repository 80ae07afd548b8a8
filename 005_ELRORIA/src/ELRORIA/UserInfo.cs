/*
 * Reports whether the current Windows user holds the Administrator role, as a "Current user"
 * category with one Yes/No item. UserName asks the OS for the display name and falls back to the
 * account name; UserID returns the account name directly. IsAdministrator checks the current
 * process identity and reports false instead of throwing.
 */
using ELRORIA.InstallInfo;
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Management;
using System.Security.Principal;
using System.Text;

namespace ELRORIA
{
    class UserInfo
    {
        private UserInfo() { }//make a utility class

        public static void LoadInfo(Collection<Category> categories)
        {
            Category itemsSoftwareInfo = new Category("Current user");
            itemsSoftwareInfo.Items.Add(new Item("Administrator", (IsAdministrator == true) ? "Yes" : "No", HasPii.No));
            categories.Add(itemsSoftwareInfo);
        }//end LoadInfo


        [Description("User Name")]
        [Category("User")]
        public static string UserName {

			get {
				// The size is passed by reference and the buffer holds 256 characters. A nonzero
				// result from GetUserNameEx is treated as success. A zero result or an exception
				// falls back to Environment.UserName, so the getter always returns a name.
				uint userNameSize = 256;
				StringBuilder sb = new StringBuilder(256);
				int b = 0;
				try {
					b = NativeMethods.GetUserNameEx(NativeMethods.EXTENDED_NAME_FORMAT.NameDisplay, sb, ref userNameSize);
				} catch (Exception) {}
				if (b != 0) {
					return sb.ToString();
				}
				else {
					return Environment.UserName;
				}
	        }
        }

        [Description("User ID")]
        [Category("User")]
        public static string UserID
        {
            get{ return Environment.UserName; }
        }

        public static bool IsAdministrator
        {
          get
          {
            try
            {
              // Checks membership of the built-in Administrators role for the identity this
              // process runs under. Any exception yields false.
              WindowsIdentity identity = WindowsIdentity.GetCurrent();
              WindowsPrincipal principal = new WindowsPrincipal(identity);
              return principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (System.UnauthorizedAccessException)
            {
              return false;
            }
            catch (Exception)
            {
              return false;
            }
          }
        }
    }
}
