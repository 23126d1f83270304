/*
 * Acts as the entry point; when relaunched with /tmp and a version, it first loads the DreamShield
 * runtime found through the registry, then runs MainForm. LoadDreamShieldRuntime scans the version
 * subkeys under HKLM and picks an exact match, or else the highest installed version. It fails if
 * that version is below the requested one. It then loads the installation-drivers assembly from
 * that version's "dir" value and invokes its static LoadDriver through reflection. Any exception,
 * including a malformed version string or a missing runtime, ends in an error message box.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using System.Reflection;



namespace StdSetup
{
    static class Program
    {
        /// <summary>
        /// Point d'entrée principal de l'application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            try
            {
                if (args.Length == 3 && args[0] == "/tmp")
                {
                    // new Version throws on a malformed args[1]; the catch below reports it like
                    // any other failure.
                    LoadDreamShieldRuntime("DreamShield.Deployment.InstallationDrivers.dll", new Version(args[1]));
                }

                StartStdSetup(args);

            }
            catch (Exception except)
            {
                MessageBox.Show(except.ToString(), "Erreur", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        
        }

        // Not inlined into Main: MainForm needs the DreamShield assemblies that the runtime driver,
        // loaded first in Main, makes resolvable.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void StartStdSetup(string []args)
        {
            Application.Run(new MainForm(args));
        }

        /// <summary>
        /// Always throws, so no caller continues past a failed check.
        /// </summary>
        private static void RuntimeLoadError(Version version)
        {
            throw new InvalidOperationException(String.Format("Runtime introuvable pour démarrer DreamShield de version {0} ou supérieure", version.ToString()));
        }


        private static void LoadDreamShieldRuntime(string asm_driver_provider, Version version)
        {
            RegistryKey rkrt = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\ElleNia\Configuration\Runtimes\", false);

            // A missing key throws here, before the outer try, so no Close is attempted on a null
            // key.
            if (rkrt == null)
            {
                RuntimeLoadError(version);
            }

            try
            {
                Version version_found = null;

                foreach (string sk_version in rkrt.GetSubKeyNames())
                {
                    Version version_other;

                    try
                    {
                        // Subkey names that are not valid versions throw here and are skipped by
                        // the empty catch.
                        version_other = new Version(sk_version);

                        // An exact match stops the scan; otherwise the highest version is kept,
                        // e.g. requested 2.0 with subkeys 1.5 and 3.0 keeps 3.0.
                        if (version_other == version)
                        {
                            version_found = version_other;
                            break;
                        }

                        if (version_found == null || version_other > version_found)
                        {
                            version_found = version_other;
                        }

                    }
                    catch
                    {
                    }
                }

                // With only 1.5 installed for a requested 2.0, the highest found is too old and
                // loading fails.
                if (version_found == null || version_found < version)
                {
                    RuntimeLoadError(version);
                }

                RegistryKey rkrt_found = rkrt.OpenSubKey(version_found.ToString());

                if (rkrt_found == null)
                    RuntimeLoadError(version);

                try
                {
                    // Joins the subkey's "dir" value and the DLL name, e.g. dir C:\Runtime gives
                    // C:\Runtime\DreamShield.Deployment.InstallationDrivers.dll.
                    string file_driver_provider = (string)rkrt_found.GetValue("dir") + Path.DirectorySeparatorChar + asm_driver_provider;

                    Assembly asm = Assembly.LoadFile(file_driver_provider);

                    Type type_driver = asm.GetType("DreamShield.Deployment.InstallationDrivers.StaticDriver", true);


                    // The type lookup throws if the type is absent; LoadDriver is matched by its
                    // (Version, bool) signature and invoked statically with the requested version,
                    // not the one found, and false.
                    MethodInfo met = type_driver.GetMethod("LoadDriver", new Type[] { typeof(Version), typeof(bool) });

                    met.Invoke(null, new object[] { version, false });
                }
                finally
                {
                    rkrt_found.Close();
                }
            }
            finally
            {
                rkrt.Close();
            }

        }
    }
}
