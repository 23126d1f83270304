// Plain stand-in for the DreamShield installer (stubs/DreamShield): it opens the package file and
// installs nothing.
using System.IO;

namespace DreamShield.Deployment.Package
{
	public class InstallationPackage
	{
		private FileStream stream;

		public InstallationPackage(string file, bool writable, bool exclusive)
		{
			stream = new FileStream(file, FileMode.Open, writable ? FileAccess.ReadWrite : FileAccess.Read,
				exclusive ? FileShare.None : FileShare.Read);
		}

		public string FileName
		{
			get { return stream.Name; }
		}

		public void Close()
		{
			stream.Close();
		}
	}
}
