/*
 * Test screen that shows one TextBox on a black screen for trying keyboard input. The box starts
 * unfocused, so a click inside it comes before typing.
 */
using System.Collections.Generic;

using System.Drawing;

using SdlDotNet;

using Obvaro.Widgets;

namespace BlindShark.GameStates
{
    public class gsTestInput : GameState
    {
        #region Boite de texte
        TextBox textBox;
        #endregion

        public gsTestInput()
        {
            // The surface offset is (0,0), so the click region and the drawn box match, at
            // (10,10).
            textBox = new TextBox(new Point(0, 0), new Point(10, 10), new Size(250, 50));
        }

        public void Draw()
        {
            ScreenManager.MainScreen.Fill(Color.Black);
            textBox.Draw(ScreenManager.MainScreen);
        }

        public void CleanUp()
        {
            Events.Remove();
        }

        public void HandleEvents()
        {
            if (Events.Poll())
                textBox.HandleEvents();
        }

        public void Update()
        {

        }

        public void Init()
        {

        }
    }
}
