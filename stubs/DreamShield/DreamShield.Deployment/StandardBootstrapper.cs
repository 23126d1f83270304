// Plain stand-in for the DreamShield installer (stubs/DreamShield): it says what it would install.
using System;

using DreamShield.Deployment.Package;

namespace DreamShield.Deployment.Bootstrappers
{
	public class StandardBootstrapper
	{
		private InstallationPackage package;

		public StandardBootstrapper(InstallationPackage package, bool wizard)
		{
			this.package = package;
		}

		public void StartInstaller()
		{
			Console.WriteLine("DreamShield installer stand-in: would install " + package.FileName);
		}
	}
}
