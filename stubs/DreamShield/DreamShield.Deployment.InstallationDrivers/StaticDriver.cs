// Plain stand-in for the DreamShield runtime driver (stubs/DreamShield): loading it makes the
// runtime's assemblies (the DreamShield.*.dll of its folder) resolvable by the calling program.
using System;
using System.IO;
using System.Reflection;

namespace DreamShield.Deployment.InstallationDrivers
{
	public static class StaticDriver
	{
		public static void LoadDriver(Version version, bool debug)
		{
			string dir = Path.GetDirectoryName(typeof(StaticDriver).Assembly.Location);
			Console.WriteLine("DreamShield runtime stand-in: driver for " + version + " loaded from " + dir);

			AppDomain.CurrentDomain.AssemblyResolve += delegate (object sender, ResolveEventArgs args)
			{
				string file = Path.Combine(dir, new AssemblyName(args.Name).Name + ".dll");
				return File.Exists(file) ? Assembly.LoadFrom(file) : null;
			};
		}
	}
}
