/*
 * Checks StdSetupHeader's stamp round trip on a plain file, its refusal of an unstamped file, and
 * that StdSetupStarter.StartSetup hides the form, prints its install line and releases the package
 * file, even when writing to the console throws.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using StdSetupUtils;
using Xunit;

namespace Tests
{
	public class StdSetupUtilsTests
	{
		[Fact]
		public void StampedLauncherReadsBackItsInstallationFileAndProduct()
		{
			string dir = Folders.NewTemporary();
			string launcher = Path.Combine(dir, "launcher.exe");
			// 300 bytes cycling 0 to 255, then 0 to 43, because the byte cast wraps 256 back to 0.
			byte[] original = Enumerable.Range(0, 300).Select(i => (byte)i).ToArray();
			File.WriteAllBytes(launcher, original);
			Directory.CreateDirectory(Path.Combine(dir, "setup"));

			// The non-ASCII product text checks that the name survives the round trip.
			StdSetupHeader.AddPEStartupHeader(launcher, Path.Combine(dir, "setup", "data.pkg"), "Produit é ✓");

			string installation, product;
			StdSetupHeader.GetPEStartupHeader(launcher, out installation, out product);
			// The installation file comes back relative to the launcher's folder: setup/data.pkg
			// rather than the full path.
			Assert.Equal(Path.Combine("setup", "data.pkg"), installation);
			Assert.Equal("Produit é ✓", product);
			// The stamp leaves the file's original bytes in place as its first 300 bytes.
			Assert.Equal(original, File.ReadAllBytes(launcher).Take(original.Length));
		}

		[Fact]
		public void NeverStampedFileIsRefused()
		{
			string file = Path.Combine(Folders.NewTemporary(), "plain.exe");
			File.WriteAllBytes(file, new byte[100]);
			string installation, product;
			Assert.Throws<InvalidDataException>(() => StdSetupHeader.GetPEStartupHeader(file, out installation, out product));
		}

		private class FailingWriter : StringWriter
		{
			/// <summary>
			/// Makes any WriteLine(string) throw, so StartSetup fails partway through its run.
			/// </summary>
			public override void WriteLine(string value) { throw new IOException("write failed"); }
		}

		/// <summary>
		/// Throws if any handle to the package is still open, failing the test.
		/// </summary>
		private static void AssertClosed(string package)
		{
			// Opening without sharing fails while the package still holds the file.
			using (new FileStream(package, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
		}

		[Fact]
		public void StartSetupHidesTheFormStartsTheInstallerAndClosesThePackage()
		{
			string package = Path.Combine(Folders.NewTemporary(), "data.pkg");
			File.WriteAllText(package, "package");
			TextWriter console = Console.Out;
			try
			{
				using (Form form = new Form())
				{
					form.Show();
					StringWriter output = new StringWriter();
					Console.SetOut(output);
					StdSetupStarter.StartSetup(form, package, "Demo");
					Assert.False(form.Visible);
					Assert.Contains("would install " + package, output.ToString());
					AssertClosed(package);
				}

				Console.SetOut(new FailingWriter());
				// Even when the install line cannot be written, the package file is released
				// afterwards.
				Assert.Throws<IOException>(() => StdSetupStarter.StartSetup(null, package, "Demo"));
				AssertClosed(package);
			}
			finally
			{
				// Restores the real console so later tests do not write into the failing writer.
				Console.SetOut(console);
			}
		}
	}
}
