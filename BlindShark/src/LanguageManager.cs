/*
 * Static access to one set of localised strings loaded from a text file. Setting Language stores
 * the name and reloads languages/<name>.lng into the dictionary that Get reads. Get returns an
 * empty string for unknown keys, so screens built before a language is set show blank texts.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BlindShark
{
    public class LanguageManager
    {
        #region VARS

        /// <summary>
        /// Created when the class is first used; every static member goes through it.
        /// </summary>
        private static LanguageManager instance = new LanguageManager();

        Dictionary<string, string> _dicStrings;
        string _sSelectedLanguage;
        bool _bChooseLanguage;

        #endregion

        #region PROPERTIES

        public static string Language
        {
            get
            {
                return instance._sSelectedLanguage;
            }
            set
            {
                instance._sSelectedLanguage = value;
                instance.LoadFile();
            }
        }

        public static bool ChooseLanguage
        {
            get
            {
                return instance._bChooseLanguage;
            }
            set
            {
                //if you don't choose a language or no language is selected => no language
                instance._bChooseLanguage = value && !instance._sSelectedLanguage.Equals("");
            }
        }

        #endregion

        #region METHODS

        public static string Get(string key)
        {
            if (instance._dicStrings.ContainsKey(key))
            {
                return instance._dicStrings[key];
            }
            return "";
        }

        /// <summary>
        /// private constructor
        /// </summary>
        private LanguageManager()
        {
            _dicStrings = new Dictionary<string, string>();
            _sSelectedLanguage = "";
            _bChooseLanguage = true;
        }

        private void LoadFile()
        {
            // An empty selection keeps the previous strings, because Clear is never reached.
            if (_sSelectedLanguage == "")
            {
                return;
            }
            _dicStrings.Clear();
            string _sLine;
            // The using closes the file also when a line throws.
            using (StreamReader _srFile = File.OpenText("languages/" + _sSelectedLanguage + ".lng"))
            while ((_sLine = _srFile.ReadLine()) != null)
            {
                // Each line is split at its first '=': MP_Title=Play = go gives key MP_Title and
                // value Play = go. Lines without '=' are skipped.
                int _iEqual = _sLine.IndexOf('=');
                if (_iEqual != -1)
                {
                    // A key repeated in the file makes Add throw.
                    _dicStrings.Add(_sLine.Substring(0, _iEqual), _sLine.Substring(_iEqual + 1));
                }
            }
        }

        #endregion
    }
}
