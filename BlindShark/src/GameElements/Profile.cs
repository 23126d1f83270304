/*
 * Stores a player profile (name, picture file and description) in a small XML file. Its
 * playerProfile root holds name and pictureFile attributes ahead of a description child.
 * ProfileFile pairs a loaded profile with its file path and sorts by profile name.
 */
using System;
using System.Text;
using System.Xml;

namespace BlindShark.GameElements
{
    public class Profile
    {
        private string _sName;
        private string _sPictureFile;
        private string _sDescription;

        public Profile()
        {
        }

        /// <summary>
        /// The read result is ignored; after a failed read the fields stay null or keep whatever
        /// was read before the failure.
        /// </summary>
        public Profile(string filename)
        {
            ReadFromXml(filename);
        }

        /// <summary>
        /// Writes UTF-8 with name written before pictureFile, the attribute order ReadFromXml
        /// requires. The finally block closes the writer when a write throws partway.
        /// </summary>
        public void SaveToXml(string saveFile)
        {
            XmlTextWriter xWriter = null;
            try
            {
                xWriter = new XmlTextWriter(saveFile, Encoding.UTF8);
                xWriter.Formatting = Formatting.Indented;
                xWriter.WriteStartDocument(true);
                xWriter.WriteStartElement("playerProfile");
                xWriter.WriteAttributeString("name", _sName);
                xWriter.WriteAttributeString("pictureFile", _sPictureFile);
                xWriter.WriteStartElement("description");
                xWriter.WriteString(_sDescription);
                xWriter.WriteEndElement();
                xWriter.WriteEndElement();
                xWriter.WriteEndDocument();
                xWriter.Flush();
                xWriter.Close();
            }
            finally
            {
                if (xWriter != null)
                    xWriter.Close();
            }
        }

        /// <summary>
        /// Returns false when the root, either attribute or the description element is missing, or
        /// when any read inside the try throws, for instance on malformed XML. Fields set before a
        /// failure keep their new values.
        /// </summary>
        public bool ReadFromXml(string fileName)
        {
            XmlTextReader xReader = new XmlTextReader(fileName);
            
            try
            {
                if (!xReader.ReadToFollowing("playerProfile"))
                    return false;

                // Attributes are read by position: name must come first and pictureFile second, or
                // the read fails even when both exist.
                if (!xReader.MoveToFirstAttribute())
                    return false;
                if (xReader.Name.Equals("name"))
                    _sName = xReader.Value;
                else
                    return false;

                if (!xReader.MoveToNextAttribute())
                    return false;
                if (xReader.Name.Equals("pictureFile"))
                    _sPictureFile = xReader.Value;
                else
                    return false;

                if (!xReader.ReadToFollowing("description"))
                    return false;
                _sDescription = xReader.ReadString();
            }
            catch (Exception e)
            {
                return false;
            }
            finally
            {
                // Closed on the early return paths and in the catch as well.
                xReader.Close();
            }

            return true;
        }

        #region Accessors

        public string Name
        {
            get
            {
                return _sName;
            }
            set
            {
                _sName = value;
            }
        }

        public string PictureFile
        {
            get
            {
                return _sPictureFile;
            }
            set
            {
                _sPictureFile = value;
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

        #endregion

        #region Operators

        public override string ToString()
        {
            return _sName;
        }

        #endregion
    }

    public struct ProfileFile : IComparable
    {
        public Profile profile;
        public string file;

        /// <summary>
        /// Shows the profile's name, so profile must be set.
        /// </summary>
        public override string ToString()
        {
            return profile.ToString();
        }

        /// <summary>
        /// The argument must be a boxed ProfileFile, or the cast throws. Ordering follows
        /// string.CompareTo on the profile names, so this entry's profile and name must be
        /// non-null.
        /// </summary>
        public int CompareTo(Object comparer)
        {
            ProfileFile pf = (ProfileFile)comparer;
            return (this.profile.Name.CompareTo(pf.profile.Name));
        }
    }
}
