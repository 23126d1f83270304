using System.Windows.Forms;

using DreamShield.Deployment.Package;
using DreamShield.Deployment.Bootstrappers;



namespace StdSetupUtils
{
    /// <summary>
    /// Helper class for start a standard setup
    /// </summary>
    public static class StdSetupStarter
    {
        /// <summary>
        /// Utility class starter for a standard add on
        /// </summary>
        /// <param name="optionnal_screen">
        /// optionnal windows form screen that will be closed by bootstrapper.
        /// can be null.
        /// if not assigned, it is the responsability of the end user to close it.
        /// </param>
        /// <param name="install_file">Installation file location</param>
        /// <param name="product_name">Product Name in this installation file</param>
        public static void StartSetup(Form optionnal_screen, string install_file, string product_name)
        {
            // The package must stay open until the installer has run; it is closed in the finally
            // block below.
            InstallationPackage new_install =
               new InstallationPackage(install_file, false, false);


            try
            {
                StandardBootstrapper new_bs =
                    new StandardBootstrapper(new_install, true);

                // do a last event processing
                // for ensuring that object being close have been recevied close request event
                Application.DoEvents();
                // hide any associated form
                if (optionnal_screen != null) optionnal_screen.Hide();
                // The splash form is hidden before the wizard starts so it does not stay on top of
                // the setup UI.
                new_bs.StartInstaller();

            }
            finally
            {
                // Close the package even if creating or starting the bootstrapper throws.
                new_install.Close();
            }
        }
    }
}
