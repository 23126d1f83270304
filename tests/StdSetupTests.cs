/*
 * Builds setup folders from the StdSetup build output plus the LauncherHost test host, optionally
 * stamps both executables with the package path and the product name "Demo", and runs them under
 * Mono, asserting on the console text. Errors show up as "MessageBox title: text" lines that
 * LauncherHost prints before closing the box. The /tmp tests register runtimes as version subkeys
 * under the Runtimes key in HKEY_LOCAL_MACHINE, each with a "dir" value, and delete every subkey
 * before and after.
 */
using System;
using System.IO;
using System.Threading;

using Microsoft.Win32;
using StdSetupUtils;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The launcher run as its users run it: StdSetup.exe under Mono, or its own Main inside the
	/// test host (LauncherHost) where it shows a message box.
	/// </summary>
	public class StdSetupTests
	{
		private const string Runtimes = @"SOFTWARE\ElleNia\Configuration\Runtimes";

		/// <summary>
		/// A setup folder: the launcher's build output, StdSetup.exe and the test host stamped with
		/// setup/data.pkg (created when withPackage).
		/// </summary>
		private static string MakeSetupFolder(bool stamp, bool withPackage)
		{
			string dir = Folders.NewTemporary();
			Folders.CopyFiles(Folders.Output("StdSetup"), dir);
			File.Copy(Path.Combine(Folders.Output("tests/LauncherHost"), "LauncherHost.exe"), Path.Combine(dir, "LauncherHost.exe"));
			Directory.CreateDirectory(Path.Combine(dir, "setup"));
			if (withPackage)
				File.WriteAllText(Path.Combine(dir, "setup", "data.pkg"), "package");
			if (stamp)
			{
				// LauncherHost runs StdSetup's Main in its own process, so it carries the same
				// stamp as StdSetup.exe.
				StdSetupHeader.AddPEStartupHeader(Path.Combine(dir, "StdSetup.exe"), Path.Combine(dir, "setup", "data.pkg"), "Demo");
				StdSetupHeader.AddPEStartupHeader(Path.Combine(dir, "LauncherHost.exe"), Path.Combine(dir, "setup", "data.pkg"), "Demo");
			}
			return dir;
		}

		[Fact]
		public void LaunchFromTheSetupFolderStartsTheInstallerOnTheStampedFile()
		{
			string dir = MakeSetupFolder(true, true);
			string output = Folders.RunMono(dir, "StdSetup.exe");
			Assert.Contains("would install " + Path.Combine(dir, "setup", "data.pkg"), output);
		}

		[Fact]
		public void LaunchErrorsShowTheirMessageAndClose()
		{
			// Unstamped, with the package present: the launcher reports invalid startup data.
			string dir = MakeSetupFolder(false, true);
			string output = Folders.RunMono(dir, "LauncherHost.exe StdSetup.exe");
			Assert.Contains("MessageBox Erreur: Données de démarrage de l'installation invalides", output);
			Assert.DoesNotContain("would install", output);

			// Stamped, but with no package file: the message names the product and the missing
			// file.
			dir = MakeSetupFolder(true, false);
			output = Folders.RunMono(dir, "LauncherHost.exe StdSetup.exe");
			Assert.Contains("MessageBox Erreur: Impossible de démarrer l'installation de Demo\nLe fichier "
				+ Path.Combine(dir, "setup", "data.pkg") + " est introuvable", output);
			Assert.DoesNotContain("would install", output);
		}

		private static string RegisterRuntime(string version, string dir)
		{
			// A null dir registers the version with an empty "dir" value and copies no files.
			if (dir != null)
			{
				Directory.CreateDirectory(dir);
				// The DreamShield*.dll files put the runtime's driver in the registered folder.
				foreach (string file in Directory.GetFiles(Folders.Output("StdSetup"), "DreamShield*.dll"))
					File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
			}
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Runtimes + "\\" + version))
			{
				key.SetValue("dir", dir ?? "");
				key.Flush();
			}
			return dir;
		}

		private static void RemoveRuntimes()
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Runtimes, true))
			{
				// If the Runtimes key does not exist yet, there is nothing to delete.
				if (key != null)
					foreach (string name in key.GetSubKeyNames())
						key.DeleteSubKeyTree(name);
			}
			Registry.LocalMachine.Flush();
		}

		/// <summary>
		/// The second stage: a temporary copy of the stamped launcher (StdSetup.exe and
		/// StdSetupUtils.dll only, as the first stage copies them) started with /tmp.
		/// </summary>
		private static string RunTemporaryCopy(string setup, string program, string version, out string copy)
		{
			copy = Folders.NewTemporary();
			File.Copy(Path.Combine(setup, "StdSetup.exe"), Path.Combine(copy, "StdSetup.exe"));
			File.Copy(Path.Combine(setup, "StdSetupUtils.dll"), Path.Combine(copy, "StdSetupUtils.dll"));
			// StdSetup.exe runs the copy directly, while LauncherHost runs it from the setup
			// folder with the copy's path as its first argument. For example: LauncherHost.exe
			// <copy>/StdSetup.exe /tmp 2.0 "<setup>".
			string target = program == "StdSetup.exe" ? Path.Combine(copy, "StdSetup.exe") : program + " " + Path.Combine(copy, "StdSetup.exe");
			return Folders.RunMono(setup, target + " /tmp " + version + " \"" + setup + "\"");
		}

		private static bool DeletedSoon(string dir)
		{
			// Polls up to 50 times at 100 ms, giving the copy about 5 s to delete itself.
			for (int i = 0; i < 50 && Directory.Exists(dir); i++)
				Thread.Sleep(100);
			return !Directory.Exists(dir);
		}

		[Fact]
		public void TemporaryCopyLoadsTheRuntimeItAsksForStartsTheSetupAndDeletesItself()
		{
			string setup = MakeSetupFolder(true, true);
			string runtimes = Folders.NewTemporary();
			string copy;
			try
			{
				RemoveRuntimes();
				string output = RunTemporaryCopy(setup, "LauncherHost.exe", "2.0", out copy);
				// With no runtime registered, the request for 2.0 fails with a message box.
				Assert.Contains("MessageBox Erreur: System.InvalidOperationException: Runtime introuvable pour démarrer DreamShield de version 2.0 ou supérieure", output);

				string one = RegisterRuntime("1.0", Path.Combine(runtimes, "one"));
				string three = RegisterRuntime("3.0", Path.Combine(runtimes, "three"));
				// "latest" has an empty dir. The 4.0 request below still fails, so this entry does
				// not satisfy it.
				RegisterRuntime("latest", null);

				output = RunTemporaryCopy(setup, "StdSetup.exe", "1.0", out copy);
				Assert.Contains("driver for 1.0 loaded from " + one, output);
				Assert.Contains("would install " + Path.Combine(setup, "setup", "data.pkg"), output);
				Assert.True(DeletedSoon(copy), "the temporary copy is deleted");

				output = RunTemporaryCopy(setup, "StdSetup.exe", "2.0", out copy);
				// No 2.0 is registered, so the request for "2.0 or higher" is met by the 3.0
				// folder.
				Assert.Contains("driver for 2.0 loaded from " + three, output);
				Assert.Contains("would install", output);

				output = RunTemporaryCopy(setup, "LauncherHost.exe", "4.0", out copy);
				Assert.Contains("Runtime introuvable pour démarrer DreamShield de version 4.0 ou supérieure", output);
				Assert.DoesNotContain("would install", output);
			}
			finally
			{
				// Runs even when an assertion fails, so registered runtimes do not carry over into
				// other runs.
				RemoveRuntimes();
			}
		}
	}
}
