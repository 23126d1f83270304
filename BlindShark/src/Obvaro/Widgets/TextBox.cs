/*
 * Single-line text input widget drawn on SDL surfaces. It takes focus from a primary click inside
 * its screen region or from the Focused property. While focused it receives SDL KeyboardDown
 * events, with Unicode translation on and key repeat off, and KeyPressed edits the text and the
 * cursor index. After each edit SetTextProperties turns the cursor index into the pixel offset
 * that Draw uses for the cursor bar. Enter calls the OnValidation delegate if one is set and
 * CausesValidation is true.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using SdlDotNet;

namespace Obvaro.Widgets
{
    public class TextBox
    {
        #region Graphismes
        private Surface sInput;
        private Font fInput;
        #endregion

        #region Gestion texte
        /// <summary>
        /// Where the box is blitted on the target surface given to Draw.
        /// </summary>
        private Point locationOnSurface;
        /// <summary>
        /// Offset of the text inside the box, with the text vertically centred; it is set only by
        /// SetTextProperties.
        /// </summary>
        private Point textLocation;

        private Size size;
        private Size textSize;

        /// <summary>
        /// Screen-coordinate rectangle used to hit-test mouse clicks, which is why the constructor
        /// adds the parent surface offset to the box position.
        /// </summary>
        private Rectangle activeRegion;

        private int fontSize;
        private string fontFile;

        private string text;
        private int maxLength;

        private Color fontColor;
        private Color backColor;

        /// <summary>
        /// cursorPosition is a character index from 0 to text.Length. cursorLocation is the pixel
        /// width of the text before that index, which is where the cursor bar is drawn.
        /// </summary>
        private int cursorPosition;
        private int cursorLocation;
        #endregion

        #region Configuration
        private bool bFocused; // indique si le focus est sur ce TextBox
        private bool bCausesValidation; // génère un event lors de pression d'Enter
        private bool bOnlyNumeric; // autorise uniquement la saisie de chiffres
        private bool bEnabled; // autorise ou pas l'interaction avec le controle
        #endregion

        #region Events
        public delegate void Validation();
        /// <summary>
        /// Called when Enter is pressed; it may be null, and KeyPressed checks for that.
        /// </summary>
        Validation validation;

        /// <summary>
        /// A single delegate instance, so the -= in LosingFocus removes exactly what GettingFocus
        /// added.
        /// </summary>
        KeyboardEventHandler keyPressed;
        #endregion

        #region Constructeur
        /// <summary>
        /// surfaceLocation is where the target surface sits on the screen, and location is the box
        /// position on that surface. Example: (150,50) and (20,310) give an active region at
        /// (170,360).
        /// </summary>
        public TextBox(Point surfaceLocation, Point location, Size s)
        {
            locationOnSurface = location;
            size = s;

            activeRegion = new Rectangle(surfaceLocation.X + location.X, 
                                         surfaceLocation.Y + location.Y,
                                         s.Width, s.Height);

            fontSize = 24;
            fontFile = "fonts/Fertigo_17b.otf";

            // défauts logiques
            text = "";
            maxLength = 30;
            cursorPosition = 0;

            // configuration
            bFocused = false;
            bOnlyNumeric = false;

            // Graphismes
            fontColor = Color.Black;
            backColor = Color.White;

            bCausesValidation = true; // défaut .NET
            bEnabled = true; // défaut .NET

            sInput = new Surface(size);
            fInput = new Font(fontFile, fontSize);


            // Created once here and attached to SDL keyboard events only while the box has focus.
            keyPressed = new KeyboardEventHandler(KeyPressed);
        }
        #endregion

        #region Methodes de base
        /// <summary>
        /// Dessiner sur l'écran
        /// </summary>
        public void Draw(Surface sTarget)
        {
            // on remplit le fond
            sInput.Fill(backColor);
            // on affiche le texte
            sInput.Blit(fInput.Render(text, fontColor), new Point(0, 2));
            // on affiche la barre marquant le curseur
            if (bFocused && bEnabled)
            {
                // The bar is one pixel shorter than the text height at each end, and
                // textLocation.X shifts it by 1 pixel.
                sInput.DrawLine(new Line(new Point(cursorLocation + 
                                textLocation.X, textLocation.Y + 1),
                                         new Point(cursorLocation + 
                                textLocation.X, textLocation.Y + textSize.Height - 1)),
                                fontColor);
            }

            // The box is drawn at its surface position, not its screen position; the caller blits
            // that surface to the screen.
            sTarget.Blit(sInput, locationOnSurface);
        }

        /// <summary>
        /// Gérer les évènements
        /// </summary>
        public void HandleEvents()
        {
            // Focus changes only when the primary button is held. Holding it inside an already
            // focused box changes nothing, since each branch first checks bFocused.
            Point pCursor = Mouse.MousePosition;

            if (!bFocused && activeRegion.Contains(pCursor) && Mouse.IsButtonPressed(MouseButton.PrimaryButton))
            {
                bFocused = true;
                GettingFocus();
                SetTextProperties();
            }
            else if (bFocused && !activeRegion.Contains(pCursor) && Mouse.IsButtonPressed(MouseButton.PrimaryButton))
            {
                bFocused = false;
                LosingFocus();
            }
        }

        /// <summary>
        /// Clean up ...
        /// </summary>
        public void CleanUp()
        {
            // Unsubscribes from keyboard events and restores default key settings if the box still
            // had focus.
            if (bFocused)
                LosingFocus();
        }
        #endregion

        /// <summary>
        /// Example: a 30-pixel-high box with text 24 pixels high puts the text at Y 3; with "abc"
        /// and the cursor at 2, cursorLocation is the pixel width of "ab".
        /// </summary>
        private void SetTextProperties()
        {
            // position du curseur
            
            textSize = fInput.SizeText(text);

            textLocation = new Point(1, (size.Height - textSize.Height) / 2);
            cursorLocation = fInput.SizeText(text.Substring(0, cursorPosition)).Width;

        }

        /// <summary>
        /// Editing keys run first, so Backspace, Delete, the arrows, Home and End still work when
        /// the text is full. Only character insertion comes after the length and control-character
        /// check.
        /// </summary>
        private void KeyPressed(object sender, KeyboardEventArgs e)
        {
            if (!bEnabled)
                return;

            // traitement des touches spéciales
            if (e.Key == Key.Return && bCausesValidation && validation != null)
                validation();
            else if (e.Key == Key.Backspace && cursorPosition > 0)
            {
                // Backspace removes the character before the cursor and moves the cursor back one.
                // Delete removes the character at the cursor and leaves the cursor where it is.
                text = text.Remove(cursorPosition-1, 1);
                cursorPosition--;
            }
            else if (e.Key == Key.Delete && cursorPosition < text.Length)
                text = text.Remove(cursorPosition, 1);
            else if (e.Key == Key.LeftArrow && cursorPosition > 0)
                cursorPosition--;
            else if (e.Key == Key.RightArrow && cursorPosition < text.Length)
                cursorPosition++;
            else if (e.Key == Key.Home)
                cursorPosition = 0;
            else if (e.Key == Key.End)
                cursorPosition = text.Length;
            

            // Input is refused once maxLength characters have been typed, and the control
            // characters of the keys above, of Return or of Escape are never inserted.
            if (text.Length >= maxLength || e.UnicodeCharacter == "" || char.IsControl(e.UnicodeCharacter, 0))
            {
                // The cursor pixel offset is still recomputed here, because an editing key above
                // may have changed the text or the cursor index.
                SetTextProperties();
                return;
            }

            // traitement des touches texte
            string newChar = "";
            // In numeric mode any character other than 0–9 is ignored. newChar stays empty, so the
            // cursor does not move.
            if (!bOnlyNumeric)
            {
                text = text.Insert(cursorPosition, e.UnicodeCharacter);
                newChar = e.UnicodeCharacter;
            }
            else if (e.UnicodeCharacter == "0" ||
                     e.UnicodeCharacter == "1" ||
                     e.UnicodeCharacter == "2" ||
                     e.UnicodeCharacter == "3" ||
                     e.UnicodeCharacter == "4" ||
                     e.UnicodeCharacter == "5" ||
                     e.UnicodeCharacter == "6" ||
                     e.UnicodeCharacter == "7" ||
                     e.UnicodeCharacter == "8" ||
                     e.UnicodeCharacter == "9")
            {
                text = text.Insert(cursorPosition, e.UnicodeCharacter);
                newChar = e.UnicodeCharacter;
            }
            cursorPosition += newChar.Length;

            SetTextProperties();
        }

        private void LosingFocus()
        {
            // Restores the key settings in force while no box has focus and stops receiving key
            // presses.
            Keyboard.KeyRepeat = true;
            Keyboard.UnicodeEnabled = false; // paramètres par défaut
            Events.KeyboardDown -= keyPressed;
        }

        private void GettingFocus()
        {
            // Unicode translation fills e.UnicodeCharacter, which insertion needs. Key repeat is
            // off, so a held key inserts once.
            Keyboard.KeyRepeat = false;
            Keyboard.UnicodeEnabled = true;
            Events.KeyboardDown += keyPressed;
        }

        #region Propriétés

        public bool Focused
        {
            get { return bFocused; }
            set
            {
                // The guard skips a repeated assignment, so the handler is never subscribed twice
                // and never removed when it was not added.
                if (value != bFocused)
                {
                    if (bFocused)
                        LosingFocus();
                    else
                    {
                        GettingFocus();
                        SetTextProperties();
                    }
                    bFocused = value;
                }
            }
        }

        public string Text
        {
            get { return text; }
            set 
            {
                // A longer value is cut to the first maxLength characters. The cursor stays within
                // the new text.
                if (value.Length > maxLength)
                    text = value.Substring(0, maxLength);
                else
                    text = value; 
                // Clamping keeps later Substring and Insert calls at cursorPosition within range.
                if (cursorPosition > text.Length)
                    cursorPosition = text.Length;
            }
        }

        public int MaxLength
        {
            get { return maxLength; }
            // Changing the limit does not shorten the current text. A lower limit only blocks
            // typing until the text is shorter than it.
            set { maxLength = value; }
        }

        public int FontSize
        {
            get { return fontSize; }
            set
            {
                fontSize = value;
                // The font is rebuilt from the current file and size, and the text and cursor are
                // re-measured with it.
                fInput = new Font(fontFile, fontSize);
                SetTextProperties();
            }
        }

        public string FontFile
        {
            get { return fontFile; }
            set
            {
                fontFile = value;
                // Keeps the current size when the file changes, then re-measures, as FontSize
                // does.
                fInput = new Font(fontFile, fontSize);
                SetTextProperties();
            }
        }

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; }
        }

        public Color FontColor
        {
            get { return fontColor; }
            set { fontColor = value; }
        }

        public bool CausesValidation
        {
            get { return bCausesValidation; }
            set { bCausesValidation = value; }
        }

        public Validation OnValidation
        {
            get { return validation; }
            set { validation = value; }
        }

        public bool OnlyNumeric
        {
            get { return bOnlyNumeric; }
            set { bOnlyNumeric = value; }
        }

        public bool Enabled
        {
            get { return bEnabled; }
            set { bEnabled = value; }
        }
        #endregion 
    }
}
