using System;
using System.Text;

namespace BlindShark.Utils
{
	/// <summary>
	/// Usefull functions with strings
	/// </summary>
	public static class StringUtils
	{
		/// <summary>
		/// Calculate the edit distance
		/// </summary>
		/// <param name="s1">First string</param>
		/// <param name="s2">Second string</param>
		/// <param name="deleteCost">The delete cost</param>
		/// <param name="insertCost">The insert cost</param>
		/// <param name="moveCost">The move cost</param>
		/// <returns>The distance</returns>
		public static int Levenshtein(string s1, string s2, int deleteCost, int insertCost, int moveCost)
		{
			int n = s1.Length;
			int m = s2.Length;
			int i = 0;
			int j = 0;
			int delta = 0;
			
			int[,] holdMatrix = new int[n+1, m+1];
			
			// An empty side costs a deletion or an insertion per character of the other.
			if (n == 0 || m == 0)
				return n*deleteCost + m*insertCost;
			
			// The border counts i deletions or j insertions at their costs.
			for (i = 0; i <= n; ++i)
				holdMatrix[i, 0] = i*deleteCost;
			for (j = 0; j <= m; ++j)
				holdMatrix[0, j] = j*insertCost;
			
			for (i = 1; i <= n; ++i)
			{
				for (j = 1; j <= m; ++j)
				{
					delta = s2.Substring(j-1, 1) == s1.Substring(i-1, 1) ? 0 : 1;
					// Each cell is the cheapest of deletion, insertion and substitution. Equal
					// characters cost nothing, so "CAT" against "CUT" gives 1.
					holdMatrix[i, j] = Math.Min(holdMatrix[i-1, j] + deleteCost, Math.Min(holdMatrix[i, j-1] + insertCost, holdMatrix[i-1, j-1] + (delta*moveCost)));
				}
			}
			return holdMatrix[n,m];
		}
		
		/// <summary>
		/// Calculate the edit distance with costs at 1
		/// </summary>
		/// <param name="s1">first string</param>
		/// <param name="s2">second string</param>
		/// <returns>The distance</returns>
		public static int Levenshtein(string s1, string s2)
		{
			return Levenshtein(s1, s2, 1, 1, 1);
		}
		
		/// <summary>
		/// Remove special chars from a string
		/// </summary>
		/// <param name="input">Input string</param>
		/// <returns>Filtered string</returns>
		public static string RemoveSpecialChars(string input)
		{
      		// Any character outside ASCII comes out as '?', so accented and plain letters do not
      		// match.
      		Byte[] data = Encoding.GetEncoding(1251).GetBytes(input);
      		return Encoding.ASCII.GetString(data);
		}
	}
}
