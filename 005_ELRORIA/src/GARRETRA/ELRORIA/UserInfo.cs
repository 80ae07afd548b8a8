using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Text;
using System.Security.Principal;
using GARRETRA.ELRORIA.InstallInfo;

namespace GARRETRA.ELRORIA
{
    class UserInfo
    {
        private UserInfo()
        {
        }

        public static void LoadInfo( Collection<Category> categories )
        {
            Category cat = new Category( "Current user" );
            cat.Items.Add( new Item( "Administrator", IsAdministrator ? "Yes" : "No"));
            categories.Add( cat );
        }

        /// <summary>
        /// Returns the name of the current user.
        /// </summary>
        [Description( "User Name" ), Category( "User" )]
        public static string UserName
        {
            get
            {
                // Passed by ref so the native call can change it; the StringBuilder capacity must
                // match it, 256 here.
                uint size = 256;
                StringBuilder tmp = new StringBuilder( 256 );
                int ret = 0;

                try
                {
                    ret = NativeMethods.GetUserNameEx( NativeMethods.EXTENDED_NAME_FORMAT.NameDisplay, tmp, ref size );
                }
                catch ( Exception )
                {
                }

                // If getting the user name failed, return the Environment method
                if ( ret == 0 )
                    return Environment.UserName;

                return tmp.ToString();
            }
        }

        /// <summary>
        /// Returns the ID of the current user.
        /// </summary>
        [Description( "User ID" ), Category( "User" )]
        public static string UserID
        {
            get
            {
                return Environment.UserName;
            }
        }

        /// <summary>
        /// Returns a value indicating whether the current user is an administrator or not.
        /// </summary>
        public static bool IsAdministrator
        {
            get
            {
                try
                {
                    // Determine if this Window user is a member of the Administrators group
                    WindowsIdentity id = WindowsIdentity.GetCurrent();
                    WindowsPrincipal usr = new WindowsPrincipal( id );

                    // Without elevation, IsInRole normally reports false for an admin account, so
                    // "No" can appear for a member of Administrators.
                    return usr.IsInRole( WindowsBuiltInRole.Administrator );
                }
                catch ( UnauthorizedAccessException )
                {
                    // This indicates a normal user without access
                    return false;
                }
                catch ( Exception )
                {
                    // Unexpected failure. Treat them as a non-administrator.
                    return false;
                }
            }
        }
    }
}
