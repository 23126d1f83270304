using System;
using System.Collections.Generic;
using System.IO;

namespace BlindShark
{
	/// <summary>
	/// Manager of language strings file
	/// </summary>
	public class LanguageManager
	{
		/// <summary>
		/// Single shared instance, created once; every static member reads or writes it.
		/// </summary>
		private static LanguageManager instance = new LanguageManager();
		
		private Dictionary<string, string> _dicStrings;
		private string _sSelectedLanguage;
		private bool _bChooseLanguage;
		
		
		/// <summary>
		///  Language (lng file) to load
		/// </summary>
		public static string Language
		{
			// Setting a language reloads its strings at once, so the file must exist when this is
			// assigned.
			set
			{
				instance._sSelectedLanguage = value;
				instance.LoadFile();
			}
			get
			{
				return instance._sSelectedLanguage;
			}
		}
		
		/// <summary>
		/// Set true to allow player to choose a language at game startup
		/// </summary>
		public static bool ChooseLanguage
		{
			// Stays false while no language is selected, so set Language before this.
			set {instance._bChooseLanguage = value && !instance._sSelectedLanguage.Equals("");}
			get {return instance._bChooseLanguage;}
		}
		
		
		/// <summary>
		/// Get a string from selected language using a key
		/// </summary>
		/// <param name="key">Key of string in hashtable</param>
		/// <returns>String in selected language, empty if key not exists</returns>
		public static string Get(string key)
		{
			// A missing key gives an empty string rather than an exception.
			return instance._dicStrings.ContainsKey(key)?instance._dicStrings[key]:"";
		}
		
		
		private LanguageManager()
		{
			_dicStrings = new Dictionary<string,string>();
			_sSelectedLanguage = "";
			_bChooseLanguage = true;
		}
		
		/// <summary>
		/// Load file
		/// </summary>
		private void LoadFile()
		{
			// An empty selection keeps the strings already loaded.
			if (_sSelectedLanguage == "")
				return;
			
			_dicStrings.Clear();
			
			// The using closes the file also when a line throws.
			using (StreamReader sr = File.OpenText("languages/"+_sSelectedLanguage+".lng"))
			{
		    string sLine;
		    
		    // lit chaque ligne
		    while ((sLine = sr.ReadLine()) != null) {
		    	int index = sLine.IndexOf('=');
				if (index != -1) {
					// Only the first '=' splits, so values may hold '='. A duplicate key throws,
					// and lines without '=' are skipped.
					_dicStrings.Add(sLine.Substring(0, index), sLine.Substring(index+1));
				}
		    }
			}
		}
	}
}
