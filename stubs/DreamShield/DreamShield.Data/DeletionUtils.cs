// Stand-in for the DreamShield installer framework (stubs/DreamShield): written from its callers.
using System;
using System.Diagnostics;
using System.Text;

namespace DreamShield.IO.Utils
{
	public static class DeletionUtils
	{
		/// <summary>
		/// Starts a shell that waits for the calling process to exit, then deletes the files and
		/// then the folders (which must be empty by then).
		/// </summary>
		public static void CreateDeletionProcess(string[] files, string[] folders)
		{
			StringBuilder arguments = new StringBuilder();
			arguments.Append("-c 'pid=$1; shift; while kill -0 $pid 2>/dev/null; do sleep 0.2; done; "
				+ "for f; do if [ -d \"$f\" ]; then rmdir \"$f\"; else rm -f \"$f\"; fi; done' sh ");
			arguments.Append(Process.GetCurrentProcess().Id);
			foreach (string path in files)
				arguments.Append(' ').Append(Quote(path));
			foreach (string path in folders)
				arguments.Append(' ').Append(Quote(path));

			ProcessStartInfo info = new ProcessStartInfo("/bin/sh", arguments.ToString());
			info.UseShellExecute = false;
			Process.Start(info);
		}

		private static string Quote(string path)
		{
			return "'" + path.Replace("'", "'\\''") + "'";
		}
	}
}
