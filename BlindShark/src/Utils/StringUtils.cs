using System;
using System.Text;

namespace BlindShark.Utils
{
    /// <summary>
    /// String helpers for comparing typed guesses with titles.
    /// </summary>
    public static class StringUtils
    {

        /// <summary>
        /// Levenshtein algorithm (LD)
        /// Inspired by the Java implementation in Wikibooks
        /// http://en.wikibooks.org/wiki/Algorithm_implementation/Strings/Levenshtein_distance
        /// </summary>
        /// <param name="s1">string one</param>
        /// <param name="s2">string two</param>
        /// <param name="deleteCost">Cost of deletion operation</param>
        /// <param name="insertCost">Cost of insertion operation</param>
        /// <param name="moveCost">Cost of move operation</param>
        /// <returns>The Levenshtein Distance (or Edit Distance)</returns>
        public static int Levenshtein(string s1, string s2, int deleteCost, int insertCost, int moveCost)
        {
            int len1 = s1.Length;
            int len2 = s2.Length;
            
            int[,] dist = new int[len1 + 1, len2 + 1];

            int a, b;
            int cost = 0;

            // If either string is empty, the distance is the other's length in insertions or
            // deletions, at their costs.
            if (len1 == 0)
            {
                return len2 * insertCost;
            }
            if (len2 == 0)
            {
                return len1 * deleteCost;
            }


            // Array field init
            for (a = 0; a <= len1; a++) dist[a, 0] = a * deleteCost;
            for (a = 0; a <= len2; a++) dist[0, a] = a * insertCost;

            for (a = 1; a <= len1; a++)
            {
                for (b = 1; b <= len2; b++)
                {
                    cost = (s2.Substring(b - 1, 1) == s1.Substring(a - 1, 1)) ? 0 : 1;
                    // Each cell takes the cheapest of delete, insert or substitute. Example: "cat"
                    // to "cut" gives 1 with unit costs.
                    dist[a, b] = Math.Min(dist[a - 1, b] + deleteCost, Math.Min(dist[a, b - 1] + insertCost, dist[a - 1, b - 1] + cost*moveCost));
                }

            }

            // Results with costs
            return dist[len1, len2];
        }
        
        public static int Levenshtein(string s1, string s2)
        {
            return Levenshtein(s1, s2, 1, 1, 1);
        }
        
        public static string RemoveSpecialChars(string input)
		{
		    byte[] tempBytes;
		    // The text is encoded with code page 1251 and read back as ASCII; any byte above 127
		    // becomes '?'.
		    tempBytes = System.Text.Encoding.GetEncoding(1251).GetBytes(input);
		    return System.Text.Encoding.ASCII.GetString(tempBytes);
		}
    }
}
