using System;
using SdlDotNet.Input;
using SdlDotNet.Graphics;
using System.Drawing;

namespace BlindShark.Widgets
{
    /// <summary>
    /// Two-state box drawn from one image split in two halves: the left half when checked, the
    /// right half when not.
    /// </summary>
    public class CheckBox
    {
        #region EVENT

        public delegate void ChangeValueEvent();
        public ChangeValueEvent ChangeValue;

        #endregion

        #region VARS

        string _sPicture;
        Rectangle _rctCheckbox;
        Rectangle _rctActiveArea;
        Surface[] _sfCheckbox;
        bool _bChecked;
        bool _bEnabled;
        bool _bPressed;

        #endregion

        #region PROPERTIES

        /// <value>Property <c>Checked</c> represents checked state of the check box</value>
        public bool Checked
        {
            get
            {
                return _bChecked;
            }
            set
            {
                // Setting the same value does nothing, so Init only reruns when the state really
                // changes.
                if (_bChecked == value)
                {
                    return;
                }
                _bChecked = value;
                Init();
            }
        }

        /// <value>Property <c>Surface</c> represents current surface of the check box</value>
        public Surface Surface
        {
            get
            {
                // Index 0 is the checked image and index 1 the unchecked one, matching the halves
                // cut in Init.
                return _sfCheckbox[(_bChecked ? 0 : 1)];
            }
        }

        /// <value>Property <c>Location</c> represents location of the check box</value>
        public Point Location
        {
            get
            {
                return _rctCheckbox.Location;
            }
            set
            {
                _rctCheckbox.Location = value;
            }
        }

        /// <value>Property <c>X</c> represents x position of the check box</value>
        public int X
        {
            get
            {
                return _rctCheckbox.X;
            }
            set
            {
                _rctCheckbox.X = value;
            }
        }

        /// <value>Property <c>Y</c> represents y position of the check box</value>
        public int Y
        {
            get
            {
                return _rctCheckbox.Y;
            }
            set
            {
                _rctCheckbox.Y = value;
            }
        }

        /// <value>Property <c>Width</c> represents width of the check box</value>
        public int Width
        {
            get
            {
                return _rctCheckbox.Width;
            }
        }

        /// <value>Property <c>Height</c> represents height of the check box</value>
        public int Height
        {
            get
            {
                return _rctCheckbox.Height;
            }
        }

        /// <value>Property <c>Bottom</c> represents bottom of the check box</value>
        public int Bottom
        {
            get
            {
                return _rctCheckbox.Bottom;
            }
        }

        /// <value>Property <c>Right</c> represents right of the check box</value>
        public int Right
        {
            get
            {
                return _rctCheckbox.Right;
            }
        }

        /// <value>Property <c>Enabled</c> represents enabled state of the check box</value>
        public bool Enabled
        {
            get
            {
                return _bEnabled;
            }
            set
            {
                _bEnabled = value;
            }
        }

        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// Constructor of class Checkbox
        /// </summary>
        /// <param name="pictureFile">file of the checkbox's surface</param>
        public CheckBox(string pictureFile)
        {
            _sPicture = pictureFile;
            // The size is a 1x1 placeholder until Init reads the image.
            _rctCheckbox = new Rectangle(0, 0, 1, 1);
            _rctActiveArea = _rctCheckbox;
            _sfCheckbox = new Surface[2];
            _bChecked = false;
            _bEnabled = true;
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Init the check box
        /// </summary>
        public void Init()
        {
            Surface _sfTemp = SurfaceManager.GetSurface(_sPicture);
            // A 40x20 image gives a 20x20 box with two 20x20 halves.
            _rctCheckbox.Width = _sfTemp.Width / 2;
            _rctCheckbox.Height = _sfTemp.Height;
            _sfCheckbox[0] = _sfTemp.CreateSurfaceFromClipRectangle(new Rectangle(0, 0, _rctCheckbox.Width, _rctCheckbox.Height));
            _sfCheckbox[1] = _sfTemp.CreateSurfaceFromClipRectangle(new Rectangle(_rctCheckbox.Width, 0, _rctCheckbox.Width, _rctCheckbox.Height));
        }

        /// <summary>
        /// Clean up the check box
        /// </summary>
        public void CleanUp()
        {
            _sfCheckbox[0] = null;
            _sfCheckbox[1] = null;
        }

        /// <summary>
        /// Handle user input events
        /// </summary>
        public void HandleEvents()
        {
            // A toggle happens once per click: on the poll where the button goes down over the box.
            bool _bWasPressed = _bPressed;
            _bPressed = Mouse.IsButtonPressed(MouseButton.PrimaryButton);
            if (!_bEnabled)
            {
                return;
            }
            Point _ptPosition = Mouse.MousePosition;
            if (_rctCheckbox.Contains(_ptPosition) && _bPressed && !_bWasPressed)
            {
                Checked = !Checked;
                if (ChangeValue != null)
                {
                    ChangeValue();
                }
            }
        }

        #endregion
    }
}
