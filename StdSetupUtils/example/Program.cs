using System;

namespace StdSetupUtils.Example
{
	/// <summary>
	/// Stamps a setup launcher with its installation file and product name, then prints what the
	/// launcher's trailer reads back.
	/// </summary>
	public class Program
	{
		private static int Main(string[] args)
		{
			if (args.Length != 3)
			{
				Console.Error.WriteLine("usage: StdSetupUtilsExample.exe <launcher.exe> <installation file> <product name>");
				return 1;
			}

			StdSetupHeader.AddPEStartupHeader(args[0], args[1], args[2]);

			string installationFile, productName;
			StdSetupHeader.GetPEStartupHeader(args[0], out installationFile, out productName);
			Console.WriteLine("installation file: " + installationFile);
			Console.WriteLine("product name: " + productName);
			return 0;
		}
	}
}
