// Plain stand-in for the DreamShield runtime installer (stubs/DreamShield): it registers the folder
// of these stand-in assemblies as the runtime.
using System;
using System.IO;
using Microsoft.Win32;

namespace DreamShield.Deployment.Installers
{
	public static class PackageInstallerProvider
	{
		public static Version GetDreamShieldVersion()
		{
			return typeof(PackageInstallerProvider).Assembly.GetName().Version;
		}

		/// <summary>
		/// Registers HKLM SOFTWARE\ElleNia\Configuration\Runtimes\&lt;version&gt; with "dir" set to the
		/// folder that holds DreamShield.Deployment.InstallationDrivers.dll.
		/// </summary>
		public static void InstallDreamShieldRuntime()
		{
			string dir = Path.GetDirectoryName(typeof(PackageInstallerProvider).Assembly.Location);
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\ElleNia\Configuration\Runtimes\" + GetDreamShieldVersion()))
			{
				key.SetValue("dir", dir);
			}
		}
	}
}
