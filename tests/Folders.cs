using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Tests
{
	/// <summary>
	/// The repository's build outputs, a fresh temporary folder, and programs run under Mono.
	/// </summary>
	public static class Folders
	{
		/// <summary>bin/&lt;configuration&gt;/net48 of a project folder, as this test build.</summary>
		public static string Output(string project)
		{
			// CodeBase, not Location: the test runner may run a shadow copy.
			string tests = Path.GetDirectoryName(new Uri(typeof(Folders).Assembly.CodeBase).LocalPath);
			string configuration = Path.GetFileName(Path.GetDirectoryName(tests));
			string root = Path.GetFullPath(Path.Combine(tests, "..", "..", "..", ".."));
			return Path.Combine(root, project, "bin", configuration, "net48");
		}

		public static string NewTemporary()
		{
			string dir = Path.Combine(Path.GetTempPath(), "bstest-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		public static void CopyFiles(string from, string to)
		{
			Directory.CreateDirectory(to);
			foreach (string file in Directory.GetFiles(from))
				File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
		}

		/// <summary>Runs mono on the program in workingDir and returns what it printed.</summary>
		public static string RunMono(string workingDir, string arguments)
		{
			ProcessStartInfo info = new ProcessStartInfo("mono", arguments);
			info.WorkingDirectory = workingDir;
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			StringBuilder output = new StringBuilder();
			using (Process process = new Process())
			{
				process.StartInfo = info;
				process.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (output) output.Append(e.Data).Append('\n'); };
				process.Start();
				process.BeginOutputReadLine();
				if (!process.WaitForExit(60000))
					process.Kill();
				process.WaitForExit();
			}
			lock (output)
				return output.ToString();
		}
	}
}
