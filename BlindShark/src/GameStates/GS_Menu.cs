/*
 * Base for text menus. A subclass constructor fills _sTitle and _sMenuEntries. Init then paints
 * the background, renders the title into a copy of the info-window frame and lays out one screen
 * rectangle per entry. Draw blits that frame and renders each entry on every frame, green and
 * underlined for the selected one, orange for the rest. HandleEvents moves _iMenuSelected with the
 * arrow keys or a click; Return, Space or a click on the entry already selected calls ValidChoice,
 * which subclasses override to act on that index.
 */
using System;
using System.Collections.Generic;
using SdlDotNet.Core;
using SdlDotNet.Input;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Primitives;
using Point = System.Drawing.Point;

namespace BlindShark.GameStates
{
    public class GS_Menu : GameState
    {
        private Surface _sfFrame;

        private string _sFont;
        private Font _fTitle;
        private Font _fMenuSelected;
        private Font _fMenuUnselected;
        protected string _sTitle;
        protected string[] _sMenuEntries;

        private System.Drawing.Rectangle _rctFrame;
        private System.Drawing.Rectangle _rctTitle;
        private System.Drawing.Rectangle[] _rctMenuEntries;


        /// <summary>
        /// Index into _sMenuEntries of the highlighted entry. HandleEvents keeps it between 0 and
        /// the last index.
        /// </summary>
        protected int _iMenuSelected;


        /// <summary>
        /// Runs before the subclass constructor, so the fonts exist here but the title and entries
        /// are still unset. Both entry fonts use point size 30, so an entry measures the same
        /// whether or not it is selected.
        /// </summary>
        protected GS_Menu()
        {
            _sFont = "fonts/Fertigo_17b.otf";
            _fTitle = new Font(_sFont, 36);
            _fTitle.Underline = true;
            _fMenuSelected = new Font(_sFont, 30);
            _fMenuSelected.Underline = true;
            _fMenuUnselected = new Font(_sFont, 30);
            

            Keyboard.KeyRepeat = false;

            _iMenuSelected = 0;
        }


        public void Draw()
        {
            ScreenManager.MainScreen.Blit(_sfFrame, new Point(150, 50));


            // Entry text is rendered again on every frame; only the frame and its title were
            // pre-rendered in Init.
            for (int i = 0; i < _sMenuEntries.Length; i++)
            {
                if (_iMenuSelected == i)
                {
                    ScreenManager.MainScreen.Blit(_fMenuSelected.Render(_sMenuEntries[i],
                        System.Drawing.Color.Green), _rctMenuEntries[i].Location);
                }
                else
                {
                    ScreenManager.MainScreen.Blit(_fMenuUnselected.Render(_sMenuEntries[i],
                        System.Drawing.Color.Orange), _rctMenuEntries[i].Location);
                }
            }
        }


        public void CleanUp()
        {
            _sfFrame = null;

            Events.Remove();
        }


        public void HandleEvents()
        {
            while (Events.Poll())
            {
                if (Keyboard.IsKeyPressed(Key.DownArrow) && _iMenuSelected < _sMenuEntries.Length - 1)
                {
                    _iMenuSelected++;
                }
                else if (Keyboard.IsKeyPressed(Key.UpArrow) && _iMenuSelected > 0)
                {
                    _iMenuSelected--;
                }
                else if (Keyboard.IsKeyPressed(Key.Return) || Keyboard.IsKeyPressed(Key.Space))
                {
                    ValidChoice();
                }

                // A click on an entry selects it, and a click on the entry that is already
                // selected confirms it.
                if (Mouse.IsButtonPressed(SdlDotNet.Input.MouseButton.PrimaryButton))
                {
                    for (int i = 0; i < _rctMenuEntries.Length; i++)
                    {
                        if (_rctMenuEntries[i].Contains(Mouse.MousePosition))
                        {
                            if (i == _iMenuSelected)
                            {
                                ValidChoice();
                            }
                            else
                            {
                                _iMenuSelected = i;
                            }
                        }
                    }
                }

            }
        }



        public void Init()
        {


            ScreenManager.MainScreen.Blit(SurfaceManager.GetSurface("gfx/background.png"));

            // A new surface the size of the frame image receives a copy of it, so the title is
            // drawn onto this copy and not onto the surface SurfaceManager returns.
            _sfFrame = new Surface(SurfaceManager.GetSurface("gfx/background_infoWindow.png").Size);
            _sfFrame.Blit(SurfaceManager.GetSurface("gfx/background_infoWindow.png"));
            // Placed at (150, 50), the same point Draw blits the frame to, so entry rectangles
            // built from it are in screen coordinates and can be tested against
            // Mouse.MousePosition.
            _rctFrame = new System.Drawing.Rectangle(new Point(150, 50), _sfFrame.Size);



            // render the texts
            _rctTitle = new System.Drawing.Rectangle(new Point(0, 20), _fTitle.SizeText(_sTitle));
            // The title rectangle is relative to the frame surface: centred horizontally, 20
            // pixels from its top.
            _rctTitle.X = (_sfFrame.Width - _rctTitle.Width) / 2;
            _sfFrame.Blit(_fTitle.Render(_sTitle, System.Drawing.Color.OrangeRed), _rctTitle.Location);


            _rctMenuEntries = new System.Drawing.Rectangle[_sMenuEntries.Length];
            // so_far is an offset from the frame top. Entries start 30 pixels under the title, and
            // each next entry starts 30 pixels under the previous one's bottom. For a title ending
            // at 60 and entries 35 high, the first entry sits at y 50+90=140, so_far becomes
            // 175-50+30=155, and the second entry sits at y 205.
            int so_far = _rctTitle.Bottom + 30;
            for (int i = 0; i < _rctMenuEntries.Length; i++)
            {
                _rctMenuEntries[i].Size = _fMenuSelected.SizeText(_sMenuEntries[i]);
                _rctMenuEntries[i].Y = _rctFrame.Y + so_far;
                // Each entry is centred horizontally within the frame.
                _rctMenuEntries[i].X = _rctFrame.X + (_rctFrame.Width - _rctMenuEntries[i].Width) / 2;
                so_far = _rctMenuEntries[i].Bottom - _rctFrame.Y + 30;
            }
        }


        public void Update()
        {
        }

        /// <summary>
        /// Called with _iMenuSelected already pointing at the chosen entry; the base version does
        /// nothing.
        /// </summary>
        protected virtual void ValidChoice()
        {

        }


    }
}
