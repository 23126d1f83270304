using System;
using System.Collections.Specialized;
using System.Xml;

namespace BlindShark.GameElements
{
	/// <summary>
	/// Audio file object
	/// </summary>
	public class AudioFile
	{
		private string _sFilename;
		private string _sDescription;
		private string _sClue;
		private StringCollection _sAnswers;
		
		
		public AudioFile()
		{	
			_sAnswers = new StringCollection();
		}
		
		/// <summary>
		/// Read an xml node
		/// </summary>
		/// <param name="xNode">Xml node</param>
		/// <returns>True if read successfully</returns>
		public bool ReadFromXml(XmlNode xNode)
		{	
			// Any other element is ignored and yields false without changing this object.
			if (xNode.Name.Equals("track")) {
				// Each of the three attributes must be present, since a missing one gives null
				// before .Value.
				_sDescription = xNode.Attributes.GetNamedItem("description").Value;
				_sFilename = xNode.Attributes.GetNamedItem("filename").Value;
				_sClue = xNode.Attributes.GetNamedItem("clue").Value;
				
				// Answers are merged into the existing list, and duplicates are dropped through
				// AddAnswer.
				foreach(XmlNode xNodeAnswer in xNode.ChildNodes) {
					if (xNodeAnswer.Name.Equals("answer")) {
						AddAnswer(xNodeAnswer.Attributes.GetNamedItem("text").Value);
					}
				}
				
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Save as xml node
		/// </summary>
		/// <param name="xWriter">Xml Writer</param>
		public void SaveToXml(XmlTextWriter xWriter)
		{	
			xWriter.WriteStartElement("track");
			xWriter.WriteAttributeString("description", _sDescription);
			xWriter.WriteAttributeString("filename", _sFilename);
			xWriter.WriteAttributeString("clue", _sClue);
			
			foreach (string sAnswer in _sAnswers) {
				xWriter.WriteStartElement("answer");
				xWriter.WriteAttributeString("text", sAnswer);
				xWriter.WriteEndElement();
			}
			
			xWriter.WriteEndElement();
		}
		
		/// <summary>
		/// Add an answer to file
		/// </summary>
		/// <param name="answer">Answer text</param>
		/// <returns>false id answer already exists</returns>
		public bool AddAnswer(string answer)
		{
			// The comparison is exact and case-sensitive, so "Abc" and "abc" are both kept.
			if (_sAnswers.Contains(answer))
				return false;
			
			_sAnswers.Add(answer);
			return true;
		}
		
		/// <summary>
		/// Remove an answer
		/// </summary>
		/// <param name="answer">Answer text</param>
		public void RemoveAnswer(string answer)
		{
			_sAnswers.Remove(answer);
		}
		
		/// <summary>
		/// Check a proposition
		/// </summary>
		/// <param name="proposition">The player's proposition</param>
		/// <param name="acceptedError">The accepted error level (0.1 for 10 percent of errors)</param>
		/// <returns>True if proposition is correct</returns>
		public bool IsCorrect(string proposition, double acceptedError)
		{
			bool bIsCorrect = false;
			string sTrimedProposition = Utils.StringUtils.RemoveSpecialChars(proposition);
			// Spaces are ignored on both sides, so "the band" matches "theband".
			sTrimedProposition = sTrimedProposition.Replace(" ", "");
			
			foreach (string sAnswer in _sAnswers) {
				string sTrimedAnswer = Utils.StringUtils.RemoveSpecialChars(sAnswer);
				sTrimedAnswer = sTrimedAnswer.Replace(" ", "");
				
				// Case is ignored by upper-casing both sides.
				double distance = Utils.StringUtils.Levenshtein(sTrimedProposition.ToUpper(), sTrimedAnswer.ToUpper());
				// The share is relative to the guess length: 1 edit on a 10-letter guess gives
				// 0.1. An empty guess divides by zero, giving NaN or infinity, which never passes.
				double errorPercent = distance/sTrimedProposition.Length;
				
				// The first answer within tolerance settles it, and an empty answer list is always
				// false.
				if (errorPercent <= acceptedError) {
					bIsCorrect = true;
					break;
				}
			}
			
			return bIsCorrect;
		}
		
		/// <summary>
		/// Filename getter/setter
		/// </summary>
		public string Filename
		{
			set {_sFilename = value;}
			get {return _sFilename;}
		}
		
		/// <summary>
		/// Description getter/setter
		/// </summary>
		public string Description
		{
			set {_sDescription = value;}
			get {return _sDescription;}
		}
		
		/// <summary>
		/// Clue getter/setter
		/// </summary>
		public string Clue
		{
			set {_sClue = value;}
			get {return _sClue;}
		}
		
		/// <summary>
		/// Answers list
		/// </summary>
		public StringCollection Answers
		{
			// This is the live collection, so edits here bypass the duplicate check in AddAnswer.
			get {return _sAnswers;}
		}
		
		/// <summary>
		/// Overrided Method
		/// </summary>
		public override string ToString()
		{
			// The description is what list controls display for this track.
			return _sDescription;
		}
	}
}
