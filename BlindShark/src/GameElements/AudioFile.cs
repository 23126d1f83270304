/*
 * Holds one quiz track: its audio filename, description, clue and a list of distinct accepted
 * answers, and judges a typed guess against those answers. ReadFromXml and SaveToXml use the same
 * layout: a track element with description, filename and clue attributes, and answer children that
 * carry a text attribute. A saved track therefore reads back the same way. IsCorrect normalises
 * both the guess and each answer, then compares them by an edit-distance ratio.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using BlindShark.Widgets;
using System.Collections.Specialized;
using BlindShark.Utils;

namespace BlindShark.GameElements
{
    public class AudioFile
    {
        #region Attributes

        private string _sFilename;
        private string _sDescription;
        private string _sClue;

        /// <summary>
        /// Accepted answers; AddAnswer keeps them free of exact duplicates.
        /// </summary>
        StringCollection _sAnswers;

        #endregion
        #region Core

        public AudioFile()
        {
            _sAnswers = new StringCollection();
        }

        #endregion

        #region Widgets

        /// <summary>
        /// Returns false and changes nothing when the node is not a track element. If the
        /// description, filename or clue attribute is missing, GetNamedItem returns null and
        /// reading Value throws.
        /// </summary>
        public bool ReadFromXml(XmlNode xNode)
        {
            if (xNode.Name.Equals("track"))
            {
                _sDescription = xNode.Attributes.GetNamedItem("description").Value;
                _sFilename = xNode.Attributes.GetNamedItem("filename").Value;
                _sClue = xNode.Attributes.GetNamedItem("clue").Value;

                foreach (XmlNode xNodeChild in xNode.ChildNodes)
                {
                    if (xNodeChild.Name.Equals("answer"))
                    {
                        // Going through AddAnswer drops repeated answer texts within one track.
                        AddAnswer(xNodeChild.Attributes.GetNamedItem("text").Value);
                    }
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes only the track element; the caller owns the writer and the surrounding document.
        /// </summary>
        public void SaveToXml(XmlTextWriter xWriter)
        {
		    xWriter.WriteStartElement("track");
		    xWriter.WriteAttributeString("description", _sDescription);
            xWriter.WriteAttributeString("filename", _sFilename);
            xWriter.WriteAttributeString("clue", _sClue);
            foreach (string sAnswer in _sAnswers)
            {
                xWriter.WriteStartElement("answer");
                xWriter.WriteAttributeString("text", sAnswer);
                xWriter.WriteEndElement();
            }
		    xWriter.WriteEndElement();
        }

        #endregion

        #region Methods

        /// <summary>
        /// The Contains check is exact and case-sensitive, so "Abc" and "abc" are both kept.
        /// </summary>
        public bool AddAnswer(string answer)
        {
            if (_sAnswers.Contains(answer))
                return false;

            _sAnswers.Add(answer);
            
            return true;
        }

        public void RemoveAnswer(string answer)
        {
            _sAnswers.Remove(answer);
        }

        /// <summary>
        /// Removes spaces and whatever StringUtils.RemoveSpecialChars strips, upper-cases both
        /// sides, and divides the StringUtils.Levenshtein result by the cleaned guess length. For
        /// example, a distance of 2 on a 10-character guess gives 0.2, which is accepted when
        /// acceptedError is 0.2 or more. The first answer within tolerance ends the loop, and a
        /// track with no answers gives false.
        /// </summary>
        public bool IsCorrect(string proposition, double acceptedError)
        {
            bool bIsCorrect = false;

            //Conversion of the proposition to uniform character format
            string strProposition = StringUtils.RemoveSpecialChars(proposition);
            strProposition = strProposition.Replace(" ", "");

            string strAnswer;
            double dLevenshtein, dRelevance;
            foreach (string sAnswer in _sAnswers)
            {
                strAnswer = StringUtils.RemoveSpecialChars(sAnswer);
                strAnswer = strAnswer.Replace(" ", "");

                dLevenshtein = StringUtils.Levenshtein(strProposition.ToUpper(), strAnswer.ToUpper());
                // The ratio is taken over the guess length, not the answer's. An empty cleaned
                // guess divides by zero, giving infinity or NaN, so no finite tolerance accepts
                // it.
                dRelevance = strProposition.Length; 

                if ((dLevenshtein/dRelevance) <= acceptedError)
                {
                    bIsCorrect = true;
                    break;
                }
            }

            return bIsCorrect;
        }

        #endregion

        #region Accessors

        public string Filename
        {
            get
            {
                return _sFilename;
            }
            set
            {
                _sFilename = value;
            }
        }

        public string Description
        {
            get
            {
                return _sDescription;
            }
            set
            {
                _sDescription = value;
            }
        }

        public string Clue
        {
            get
            {
                return _sClue;
            }
            set
            {
                _sClue = value;
            }
        }

        /// <summary>
        /// Returns the live collection, so adding through it skips AddAnswer's duplicate check.
        /// </summary>
        public StringCollection Answers
        {
            get
            {
                return _sAnswers;
            }
        }

        #endregion

        #region Operators

        public override string ToString()
        {
            return _sDescription;
        }

        #endregion
    }
}
