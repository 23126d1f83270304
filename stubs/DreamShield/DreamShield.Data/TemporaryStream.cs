// Stand-in for the DreamShield installer framework (stubs/DreamShield): written from its callers.
using System;
using System.IO;

namespace DreamShield.Data.IO
{
	public static class TemporaryStream
	{
		/// <summary>
		/// A new folder in the system's temporary folder, its name starting with the prefix.
		/// </summary>
		public static string CreateTemporaryDirectory(string prefix)
		{
			string dir = Path.Combine(Path.GetTempPath(), prefix + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}
	}
}
