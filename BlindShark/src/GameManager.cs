using System;
using BlindShark.GameElements;
using System.IO;

namespace BlindShark
{
    /// <summary>
    /// Class managing the different parameters of the game, as the tracklists, or the parameters.
    /// Manages message too.
    /// </summary>
    public sealed class GameManager
    {
        #region Enumerations

        /// <summary>
        /// The numeric values match the digits written for "random" in conf.txt, so renumbering
        /// them changes what saved files mean.
        /// </summary>
        public enum RandomChoice
        {
            Never = 0,
            Always = 1,
            TracklistChoice = 2
        }

        /// <summary>
        /// The numeric values match the digits written for "clueDisplay" in conf.txt; AfterFails
        /// has no digit there, so it is never saved or loaded.
        /// </summary>
        public enum ClueDisplay
        {
            Never = 0,
            Always = 1,
            AfterTime = 2,
            AfterFails = 3
        }
        #endregion

        #region Attributes 
        /// <summary>
        /// The single instance is created eagerly, so every static accessor works before anything
        /// else runs; only the tracklist and the owner table start out null.
        /// </summary>
        private static GameManager instance = new GameManager();
        private Tracklist _trTracklist;
        private bool _bNewSong;
        private RandomChoice _rcRandomizedList;

        private int _iTimeLimitToAnswer;
        private int _iLossOnBadAnswer;
        private int _iGainOnGoodAnswer;
        private double _dAnswerAccuracy;
        private ClueDisplay _cdClueDisplay;
        private int _iValueClueDisplay;
        private bool _bRandomStart;
        private double _dRandomStartLimitMin;
        private double _dRandomStartLimitMax;
        private bool _bLimitedListening;
        private int _iValueLimitedListening;

        // challenge mode elements
        private bool _bChallengeMode;
        /// <summary>
        /// Indexed by _iCurrentNoTrack: entry n is the player owning track n. Null until
        /// SetTracksOwners is called.
        /// </summary>
        private int[] _iPlayerTrackMatching;
        /// <summary>
        /// Counts ChangeTrack calls since SetTracksOwners, so it stays in step with the tracklist
        /// position only if both start together.
        /// </summary>
        private int _iCurrentNoTrack;
        private int _iGainOwnTrack;
        private int _iGainOtherTrack;
        private int _iLossOwnTrack;
        private int _iLossOtherTrack;
        #endregion

        #region Public properties
        /// <summary>
        /// Reading any tracklist property before LoadTracklist dereferences the null tracklist.
        /// </summary>
        public static AudioFile CurrentTrack
        {
            get { return instance._trTracklist.Current; }
        }

        public static string TracklistName
        {
            get { return instance._trTracklist.Title; }
        }
        public static string TracklistDescription
        {
            get { return instance._trTracklist.Description; }
        }
        public static string TracklistAuthor
        {
            get { return instance._trTracklist.Author; }
        }

        /// <summary>
        /// Checks if this current song is a new one (if previous hasn't been recognized)
        /// </summary>
        public static bool NewSong
        {
            get { return instance._bNewSong; }
            set { instance._bNewSong = value; }
        }
        #endregion
        #region Public methods

        /// <summary>
        /// Changes the track to the next one.
        /// Returns true if there is a next track.
        /// </summary>
        /// <returns></returns>
        public static bool ChangeTrack()
        {
            // The counter is advanced even when Next returns null, so CurrentTrackOwner then sees
            // an index past the table and returns -1.
            instance._iCurrentNoTrack++;
            return (instance._trTracklist.Next() != null);
        }

        /// <summary>
        /// loads the tracklist and inits it
        /// </summary>
        /// <param name="t"></param>
        public static void LoadTracklist(Tracklist t, bool tracksLoaded)
        {
            // When tracksLoaded is true the caller vouches that the tracks are already in memory
            // and no reload is done.
            instance._trTracklist = t;
            if (!tracksLoaded)
                instance._trTracklist.LoadTracks();
        }

        /// <summary>
        /// Randomizes the tracklist according to the given RandomChoice, parameter of the GameManager.
        /// </summary>
        public static void RandomizeTracklist()
        {
            // TracklistChoice defers to the flag carried by the tracklist itself; Never leaves the
            // stored order untouched.
            if (instance._rcRandomizedList == RandomChoice.Always ||
                          (instance._rcRandomizedList == RandomChoice.TracklistChoice && instance._trTracklist.RandomizeChoice))
            {
                instance._trTracklist.Randomize();
            }
        }
        #endregion

        #region Configuration managment
        /// <summary>
        /// Loads the configuration from conf.txt file
        /// </summary>
        public static void LoadConfiguration()
        {
            // Any failure (missing file, bad number, line without '=') ends loading at that point,
            // keeping the values read so far and the defaults for the rest; the using closes the
            // file then too.
            try
            {
                string sLine;
                using (StreamReader conf = File.OpenText("conf.txt"))
                while ((sLine = conf.ReadLine()) != null)
                {
                    // The key is the text before the first '='; unknown keys are skipped, so the
                    // file may hold extra lines.
                    switch (sLine.Split('=')[0])
                    {
                        #region game parameters
                        case "random":
                            string sRndParam = sLine.Split('=')[1];
                            // Values other than 0, 1 or 2 leave the current setting unchanged.
                            if (sRndParam == "1")
                            {
                                RandomizedList = RandomChoice.Always;
                            }
                            else if (sRndParam == "0")
                            {
                                RandomizedList = RandomChoice.Never;
                            }
                            else if (sRndParam == "2")
                            {
                                RandomizedList = RandomChoice.TracklistChoice;
                            }
                            break;
                        case "goodAnswer":
                            GainOnGoodAnswer = int.Parse(sLine.Split('=')[1]);
                            break;
                        case "badAnswer":
                            LossOnBadAnswer = int.Parse(sLine.Split('=')[1]);
                            break;
                        case "answerTime":
                            AnsweringTimeLimit = int.Parse(sLine.Split('=')[1]);
                            break;
                        case "clueDisplay":
                            string sClueParam = sLine.Split('=')[1];
                            // There is no digit for AfterFails here, so that choice cannot come
                            // from the file.
                            if (sClueParam == "1")
                            {
                                ClueDisplayChoice = ClueDisplay.Always;
                            }
                            else if (sClueParam == "0")
                            {
                                ClueDisplayChoice = ClueDisplay.Never;
                            }
                            else if (sClueParam == "2")
                            {
                                ClueDisplayChoice = ClueDisplay.AfterTime;
                            }
                            break;
                        case "clueValue":
                            ClueDisplayValue = int.Parse(sLine.Split('=')[1]);
                            break;
                        case "randomStart":
                            // Any value other than exactly "1" reads as false.
                            RandomStart = (sLine.Split('=')[1].Equals("1"));
                            break;
                        // The setter rejects values above max, and max is read later in the file:
                        // max is opened to 100 first, so a saved min of 80 followed by max 90 is
                        // taken whatever the limits were.
                        case "randomStartLimitMin":
                            RndStartLimitMax = 100;
                            RndStartLimitMin = int.Parse(sLine.Split('=')[1]);
                            break;
                        // Rejected unless it lies between the current min and 100.
                        case "randomStartLimitMax":
                            RndStartLimitMax = int.Parse(sLine.Split('=')[1]);
                            break;
                        case "listeningLimited":
                            LimitedListening = (sLine.Split('=')[1].Equals("1"));
                            break;
                        case "listeningTime":
                            ListeningTime = int.Parse(sLine.Split('=')[1]);
                            break;
                        #endregion

                        #region challenge mode options
                        case "gainOwnTrack":
                            GainOwnTrack = int.Parse(sLine.Split('=')[1]);
                            break;
                        case "gainOtherTrack":
                            GainOtherTrack = int.Parse(sLine.Split('=')[1]);
                            break;
                        case "lossOwnTrack":
                            LossOwnTrack = int.Parse(sLine.Split('=')[1]);
                            break;
                        case "lossOtherTrack":
                            LossOtherTrack = int.Parse(sLine.Split('=')[1]);
                            break;
                        #endregion

                        #region language parameter
                        case "language":
                            LanguageManager.Language = sLine.Split('=')[1];
                            break;
                        case "chooseLanguage":
                            LanguageManager.ChooseLanguage = sLine.Split('=')[1].Equals("1");
                            break;
                        #endregion

                    }
                }
            }
            catch { }
        }

        public static void SaveConfiguration()
        {
            // CreateText overwrites conf.txt, so every setting is written each time, in the order
            // LoadConfiguration expects for the min and max pair.
            System.IO.StreamWriter sw = System.IO.File.CreateText("conf.txt");
            switch (RandomizedList)
            {
                case RandomChoice.Always:
                    sw.WriteLine("random=1");
                    break;
                case RandomChoice.Never:
                    sw.WriteLine("random=0");
                    break;
                case RandomChoice.TracklistChoice:
                    sw.WriteLine("random=2");
                    break;
            }
            sw.WriteLine("goodAnswer="+GainOnGoodAnswer.ToString());
            sw.WriteLine("badAnswer="+LossOnBadAnswer.ToString());
            sw.WriteLine("answerTime="+AnsweringTimeLimit.ToString());
            // AfterFails has no case, so that choice is saved without a clueDisplay line and the
            // next load keeps the default.
            switch (ClueDisplayChoice)
            {
                case ClueDisplay.Never:
                    sw.WriteLine("clueDisplay=0");
                    break;
                case ClueDisplay.Always:
                    sw.WriteLine("clueDisplay=1");
                    break;
                case ClueDisplay.AfterTime:
                    sw.WriteLine("clueDisplay=2");
                    break;
            }
            sw.WriteLine("clueValue="+ClueDisplayValue.ToString());
            // Booleans are stored as "1"/"0" because loading tests for "1" exactly.
            sw.WriteLine("randomStart="+((RandomStart ) ? "1" : "0"));
            // The limits are doubles but loading parses them with int.Parse, so a fractional value
            // such as 12.5 written here stops the next load at this line.
            sw.WriteLine("randomStartLimitMin="+RndStartLimitMin.ToString());
            sw.WriteLine("randomStartLimitMax="+RndStartLimitMax.ToString());
            sw.WriteLine("listeningLimited="+((LimitedListening) ? "1" : "0"));
            sw.WriteLine("listeningTime="+ListeningTime.ToString());
            sw.WriteLine("gainOwnTrack="+GainOwnTrack.ToString());
            sw.WriteLine("gainOtherTrack="+GainOtherTrack.ToString());
            sw.WriteLine("lossOwnTrack="+LossOwnTrack.ToString());
            sw.WriteLine("lossOtherTrack="+LossOtherTrack.ToString());
            sw.WriteLine("language="+LanguageManager.Language);
            sw.WriteLine("chooseLanguage="+((LanguageManager.ChooseLanguage) ? "1" : "0"));
            sw.Close();
        }
        #endregion
        #region Game modes

        #region options

        /// <summary>
        /// Gets or sets the accessor to the randomization of the tracklist.
        /// </summary>
        public static RandomChoice RandomizedList
        {
            get { return instance._rcRandomizedList; }
            set { instance._rcRandomizedList = value; }
        }
        #region TIME MODE


        /// <summary>
        /// Accessor to answering on time element for the game
        /// </summary>
        public static int AnsweringTimeLimit
        {
            get { return instance._iTimeLimitToAnswer; }
            set { instance._iTimeLimitToAnswer = value; }
        }
        /// <summary>
        /// Accessor to the unit lost for a bad answer
        /// </summary>
        public static int LossOnBadAnswer
        {
            get { return instance._iLossOnBadAnswer; }
            set { instance._iLossOnBadAnswer = value; }
        }
        /// <summary>
        /// Accessor to the unit gained for a good answer
        /// </summary>
        public static int GainOnGoodAnswer
        {
            get { return instance._iGainOnGoodAnswer; }
            set { instance._iGainOnGoodAnswer = value; }
        }
        /// <summary>
        /// Accessor to the accuracy accepted on the aswer time.
        /// </summary>
        public static double AnswerAccuracy
        {
            get { return instance._dAnswerAccuracy; }
            set { instance._dAnswerAccuracy = value; }
        }
        #endregion
        #region TITLE CHOICE
        /// <summary>
        /// accessor to the choice of displaying a clue to find under (or not) circumstances
        /// </summary>
        public static ClueDisplay ClueDisplayChoice
        {
            get { return instance._cdClueDisplay; }
            set { instance._cdClueDisplay = value; }
        }
        /// <summary>
        /// Accessor to value linked to the display, whether a certain amount of time use time, or fails uses, or... ('cause it's all)
        /// </summary>
        public static int ClueDisplayValue
        {
            get { return instance._iValueClueDisplay; }
            set { instance._iValueClueDisplay = value; }
        }

        #endregion
        #region RANDOM START
        /// <summary>
        /// Activates or not the random start, in order to have less obvious fragments to rcognize.
        /// </summary>
        public static bool RandomStart
        {
            get { return instance._bRandomStart; }
            set { instance._bRandomStart = value; }
        }
        /// <summary>
        /// Gets or sets the limit of the random start, min value. Can't be < 0 or > _dRandomStartLimitMax.
        /// </summary>
        public static double RndStartLimitMin
        {
            get { return instance._dRandomStartLimitMin; }
            // Values outside 0..RndStartLimitMax are silently ignored, keeping min <= max at all
            // times.
            set { if (value >= 0 && value <= instance._dRandomStartLimitMax) instance._dRandomStartLimitMin = value; }
        }
        /// <summary>
        /// Gets or sets the limit of random start, max value. Can't be < _dRandomStartLimitMin or > 100.
        /// </summary>
        public static double RndStartLimitMax
        {
            get { return instance._dRandomStartLimitMax; }
            // Values outside RndStartLimitMin..100 are silently ignored; together with the min
            // setter this keeps 0 <= min <= max <= 100.
            set { if (value >= instance._dRandomStartLimitMin && value <= 100) instance._dRandomStartLimitMax = value; }
        }
        #endregion
        #region LIMITING LISTENING
        /// <summary>
        /// Gets or sets if the listening is limited .
        /// </summary>
        public static bool LimitedListening
        {
            get { return instance._bLimitedListening; }
            set { instance._bLimitedListening = value; }
        }
        /// <summary>
        /// Gets or sets the time during which the users listen to music.
        /// </summary>
        public static int ListeningTime
        {
            get { return instance._iValueLimitedListening; }
            set { instance._iValueLimitedListening = value; }
        }

        #endregion

        #region Challenge mode

        public static bool ChallengeMode
        {
            get { return instance._bChallengeMode; }
            set { instance._bChallengeMode = value; }
        }

        /// <summary>
        /// Challenge mode: give the owner of the actual track
        /// </summary>
        /// <returns></returns>
        public static int CurrentTrackOwner
        {
            // Throws if SetTracksOwners was never called, since the table is then null.
            get
            {
                int cur = instance._iCurrentNoTrack;
                // Past the end of the table there is no owner and -1 is returned, never an
                // out-of-range read.
                if (cur >= instance._iPlayerTrackMatching.Length)
                    return -1;
                return instance._iPlayerTrackMatching[cur];
            }
        }

        /// <summary>
        /// Challenge mode: set owner for all tracks
        /// </summary>
        /// <returns></returns>
        public static void SetTracksOwners(int[] matchingList)
        {
            // The array is kept by reference, and the track counter restarts at 0 so entry 0
            // belongs to the current track.
            instance._iPlayerTrackMatching = matchingList;
            instance._iCurrentNoTrack = 0;
        }


        public static int GainOwnTrack
        {
            get { return instance._iGainOwnTrack; }
            set { instance._iGainOwnTrack = value; }
        }

        public static int GainOtherTrack
        {
            get { return instance._iGainOtherTrack; }
            set { instance._iGainOtherTrack = value; }
        }

        public static int LossOwnTrack
        {
            get { return instance._iLossOwnTrack; }
            set { instance._iLossOwnTrack = value; }
        }
        public static int LossOtherTrack
        {
            get { return instance._iLossOtherTrack;  }
            set { instance._iLossOtherTrack =value; }
        }

        #endregion
        #endregion
        #endregion
        #region Private methods

        private GameManager()
        {
            _trTracklist = null;
            _bNewSong = false;
            _rcRandomizedList = RandomChoice.Never;
            _iTimeLimitToAnswer = 0;
            _iLossOnBadAnswer = 0;
            _iGainOnGoodAnswer = 1;
            // Used for AnswerAccuracy only; nothing in this class reads it.
            _dAnswerAccuracy = 0.2;
            _cdClueDisplay = ClueDisplay.Never;
            _iValueClueDisplay = 0;
            _bRandomStart = false;
            _dRandomStartLimitMin = 0;
            // The random-start limits are percentages of the track length, so the default lets a
            // track start anywhere in its first three quarters.
            _dRandomStartLimitMax = 75;
            _bLimitedListening = false;
            _iValueLimitedListening = 30;
            _bChallengeMode = false;
            _iPlayerTrackMatching = null; // tab
            _iCurrentNoTrack = 0;
            _iGainOwnTrack = 1;
            _iGainOtherTrack = 1;
            _iLossOwnTrack = 0;
            _iLossOtherTrack = 0;
        }
        #endregion
    }
}
