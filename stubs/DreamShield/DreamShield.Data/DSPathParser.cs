// Stand-in for the DreamShield installer framework (stubs/DreamShield): written from its callers.
using System;
using System.Collections.Generic;
using System.IO;

namespace DreamShield.Data
{
	public static class DSPathParser
	{
		/// <summary>
		/// The path of a file relative to a folder, e.g. "setup/data.pkg" for "/media/setup/data.pkg"
		/// from "/media". Without a common root, or when the file is outside the folder and
		/// parent folders are not allowed, the full path is returned.
		/// </summary>
		public static string BuildRelativePath(string folder, string path, bool caseSensitive, bool allowParentFolders)
		{
			char[] separators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
			string full = Path.GetFullPath(path);
			string[] from = Path.GetFullPath(folder == "" ? "." : folder).TrimEnd(separators).Split(separators);
			string[] to = full.Split(separators);
			StringComparison comparison = caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;

			int common = 0;
			while (common < from.Length && common < to.Length - 1 && string.Equals(from[common], to[common], comparison))
				common++;

			if (common == 0 || (common < from.Length && !allowParentFolders))
				return full;

			List<string> parts = new List<string>();
			for (int i = common; i < from.Length; i++)
				parts.Add("..");
			for (int i = common; i < to.Length; i++)
				parts.Add(to[i]);
			return string.Join(Path.DirectorySeparatorChar.ToString(), parts.ToArray());
		}
	}
}
