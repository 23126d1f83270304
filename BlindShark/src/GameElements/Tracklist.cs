/*
 * Holds a playlist of AudioFile tracks with a title, author, description and shuffle flag, saved
 * and loaded as one XML file. Loading takes two steps. ReadFromXml or FromFile reads only the
 * header and remembers the file name. LoadTracks later reads every track element from that file. A
 * cursor index walks the tracks through ResetList, Current and Next, Randomize shuffles them in
 * place, and the three GetSurface methods draw the title as a list entry.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using BlindShark.Widgets;
using SdlDotNet.Graphics;
using System.Drawing;

namespace BlindShark.GameElements
{
    public class Tracklist : IListObject
    {
        #region Attributes

        private List<AudioFile> _lsTracks;
        private string _sDescription;
        private string _sTitle;
        private string _sAuthor;

        private string _sFilename;
        /// <summary>
        /// Cursor into _lsTracks: -1 means no track, and Next can push it past the end.
        /// </summary>
        private int _iCurrent;

        private bool _bRandomizeChoice;

        #endregion

        #region Core

        public Tracklist()
        {
            ClearTracks();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Leaves _lsTracks null, so ResetList and Randomize must not run until tracks are loaded
        /// or added.
        /// </summary>
        public void ClearTracks()
        {
            _lsTracks = null;
            _iCurrent = -1;
        }

        /// <summary>
        /// Reads an XML file containing the AudioFile descriptors.
        /// </summary>
        public void LoadTracks()
        {
            // Clearing first means a failed load leaves no stale tracks behind. _sFilename must
            // already be set by ReadFromXml or SaveToXml; an empty name throws here.
            ClearTracks();
            if (_sFilename.Equals(""))
                throw new ArgumentNullException("No Xml file specified");
            _lsTracks = new List<AudioFile>();
            XmlDocument xDoc = new XmlDocument();
            xDoc.Load(_sFilename);

            // Matches track elements at any depth in document order, so each one passes
            // AudioFile.ReadFromXml's name check.
            XmlNodeList xTrackNodes = xDoc.GetElementsByTagName("track");

            AudioFile file;
            foreach (XmlNode xTrackNode in xTrackNodes)
            {
                file = new AudioFile();
                file.ReadFromXml(xTrackNode);
                _lsTracks.Add(file);
            }

            // Puts the cursor on the first track, or on -1 when the file holds none.
            ResetList();
        }

        /// <summary>
        /// Writes an empty tracks element when no list exists.
        /// </summary>
        private void SaveTracks(XmlTextWriter xWriter)
        {
            xWriter.WriteStartElement("tracks");
            
            if (_lsTracks != null)
            {
                for (int i = 0; i < _lsTracks.Count; ++i)
                {
                    _lsTracks[i].SaveToXml(xWriter);
                }
            }

            xWriter.WriteEndElement();
        }

        public void ResetList()
        {
            if (_lsTracks.Count > 0)
            {
                _iCurrent = 0;
            }
            else
            {
                _iCurrent = -1;
            }
        }
        /// <summary>
        /// Advances before returning, so after ResetList the first track comes from Current and
        /// Next yields the second. With 3 tracks and the cursor at 2, Next moves it to 3 and
        /// returns null, and later calls keep raising it. While the cursor is -1, Next returns null
        /// without moving it.
        /// </summary>
        public AudioFile Next()
        {
            if (_iCurrent < 0)
                return null;
            
            ++_iCurrent;

            return Current;
        }

        public AudioFile Current
        {
            get
            {
                if (_iCurrent < 0)
                    return null;
                if (_iCurrent >= _lsTracks.Count)
                    return null;
                return _lsTracks[_iCurrent];
            }
        }

        #endregion

        #region Accessors

        public int CountTracks
        {
            get
            {
                if (_lsTracks != null)
                    return _lsTracks.Count;
                return 0;
            }
        }

        #endregion

        /// <summary>
        /// Does not move the cursor, so on a fresh tracklist Current stays null until ResetList
        /// runs.
        /// </summary>
        public void AddTrack(AudioFile audioFile)
        {
            if (_lsTracks == null)
            {
                _lsTracks = new List<AudioFile>();
            }
            _lsTracks.Add(audioFile);
        }

        public void SaveToXml(string filename)
        {
            // Written as UTF-16 through Encoding.Unicode, unlike the UTF-8 profile files.
            XmlTextWriter xWriter = new XmlTextWriter(filename, System.Text.Encoding.Unicode);

            xWriter.Formatting = Formatting.Indented;
		    xWriter.WriteStartDocument(true);
		    xWriter.WriteStartElement("tracklist");
            xWriter.WriteAttributeString("title", _sTitle);
            xWriter.WriteAttributeString("author", _sAuthor);
            // ReadFromXml treats only the exact value "on" as true.
            xWriter.WriteAttributeString("randomize", _bRandomizeChoice ? "on" : "off");

            xWriter.WriteStartElement("description");
            xWriter.WriteString(_sDescription);
            xWriter.WriteEndElement();

            SaveTracks(xWriter);

		    xWriter.WriteEndElement();
		    xWriter.WriteEndDocument();
		    xWriter.Flush();
		    xWriter.Close();

            // Recording the path lets a later LoadTracks read the file just written.
            _sFilename = filename;
        }

        public bool ReadFromXml(string filename)
        {
            // Set before reading, so the path is kept even when the read fails.
            _sFilename = filename;
            XmlTextReader xReader = new XmlTextReader(filename);

            try
            {
                if (!xReader.ReadToFollowing("tracklist"))
                    return false;

                // A missing title stays null, while a missing author becomes an empty string.
                _sTitle = xReader.GetAttribute("title");
                _sAuthor = xReader.GetAttribute("author");
                if (_sAuthor == null)
                {
                    _sAuthor = "";
                }
                string strRandom = xReader.GetAttribute("randomize");
                _bRandomizeChoice = (strRandom != null) && (strRandom == "on");


                // Tracks are not read here; LoadTracks reads them from the same file.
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
                xReader.Close();
            }

            return true;
        }

        public string Title
        {
            get
            {
                return _sTitle;
            }
            set
            {
                _sTitle = value;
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

        public string Author
        {
            get
            {
                return _sAuthor;
            }
            set
            {
                _sAuthor = value;
            }
        }

        public bool RandomizeChoice
        {
            get
            {
                return _bRandomizeChoice;
            }
            set
            {
                _bRandomizeChoice = value;
            }
        }

        /// <summary>
        /// Live list, which stays null until tracks are loaded or added.
        /// </summary>
        public List<AudioFile> Tracks
        {
            get
            {
                return _lsTracks;
            }
        }

        public override string ToString()
        {
            return _sTitle;
        }

        /// <summary>
        /// Fisher-Yates shuffle seeded from ClockManager.GetTime(). It needs a non-null list and
        /// leaves the cursor index where it was.
        /// </summary>
        public void Randomize()
        {
            Random rnd = new Random(ClockManager.GetTime());
            for (int i = _lsTracks.Count - 1; i > 0; --i)
            {
                // Next(i + 1) returns 0 to i, so an element may also stay in its own slot; e.g.
                // with 3 tracks, index 2 swaps with 0, 1 or itself.
                int swapIndex = rnd.Next(i + 1);
                AudioFile tmp = _lsTracks[i];
                _lsTracks[i] = _lsTracks[swapIndex];
                _lsTracks[swapIndex] = tmp;
            }
        }

        /// <summary>
        /// Returns null when the header read fails; the returned tracklist has no tracks until
        /// LoadTracks runs.
        /// </summary>
        public static Tracklist FromFile(string filename)
        {
            Tracklist tracklist = new Tracklist();

            if (tracklist.ReadFromXml(filename) == true)
            {
                return tracklist;
            }
            else
            {
                return null;
            }
        }


        #region IListObject Membres

        /// <summary>
        /// Fills the whole surface black, then an inset rectangle that leaves a one-pixel border;
        /// for 200x40 the inner fill is (1, 1, 198, 38). The title is centred on a label covering
        /// the surface. The three surface methods differ only in fill colour: goldenrod here,
        /// sienna when selected, chocolate when hovered.
        /// </summary>
        public Surface GetSurface(Size size)
        {
            Surface surface = new Surface(size);
            surface.Fill(Color.Black);
            surface.Fill(new Rectangle(1, 1, size.Width - 2, size.Height - 2), Color.Goldenrod);

            Label lblText = new Label(this.ToString(), 14, Color.Black, TextAlignment.CenterMiddle);
            lblText.Size = surface.Size;
            lblText.Location = new Point(0, 0);
            lblText.Init();
            surface.Blit(lblText.Surface, lblText.Location);

            return surface;
        }

        public Surface GetSurfaceSelected(Size size)
        {
            Surface surface = new Surface(size);
            surface.Fill(Color.Black);
            surface.Fill(new Rectangle(1, 1, size.Width - 2, size.Height - 2), Color.Sienna);

            Label lblText = new Label(this.ToString(), 14, Color.Black, TextAlignment.CenterMiddle);
            lblText.Size = surface.Size;
            lblText.Location = new Point(0, 0);
            lblText.Init();
            surface.Blit(lblText.Surface, lblText.Location);

            return surface;
        }

        public Surface GetSurfaceHovered(Size size)
        {
            Surface surface = new Surface(size);
            surface.Fill(Color.Black);
            surface.Fill(new Rectangle(1, 1, size.Width - 2, size.Height - 2), Color.Chocolate);

            Label lblText = new Label(this.ToString(), 14, Color.Black, TextAlignment.CenterMiddle);
            lblText.Size = surface.Size;
            lblText.Location = new Point(0, 0);
            lblText.Init();
            surface.Blit(lblText.Surface, lblText.Location);

            return surface;
        }

        #endregion
    }
}
