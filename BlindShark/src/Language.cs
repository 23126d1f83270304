/*
 * List item for one .lng language file. The constructor switches LanguageManager to the file's ID
 * to read its description and no-ask text. The three GetSurface methods draw the description
 * centred in a box with a 1-pixel black border, and differ only in fill colour.
 */
using System;

using SdlDotNet.Graphics;
using System.Drawing;

using BlindShark.Widgets;

namespace BlindShark
{
    public class Language : IListObject
    {
        private string _sFilename;
        private string _sDescription;
		private string _sNotAskAnymore;

        public string Filename
        {
            get
            {
                return _sFilename;
            }
        }

        public string Description
        {
            get
            {
                return _sDescription;
            }
        }

		public string NotAskAnymoreText
		{
			get
			{
				return _sNotAskAnymore;
			}
		}

        /// <summary>
        /// The file name without its last extension, so "fr.lng" gives "fr". The name must contain
        /// a dot, which every *.lng name from LoadLanguages does.
        /// </summary>
        public string ID
        {
            get
            {
                return _sFilename.Substring(0, _sFilename.LastIndexOf('.'));
            }
        }



        public Language(string filename)
        {
            _sFilename = filename;

            // The current language stays switched to this one after construction, so building
            // several Language objects leaves the last one's language active.
            LanguageManager.Language = ID;

            _sDescription = LanguageManager.Get("DESC");
			_sNotAskAnymore = LanguageManager.Get("NO_ASK");
        }


        public Surface GetSurface(Size size)
        {
            Surface sf = new Surface(size);
            sf.Fill(Color.Black);
            // Filling the whole surface black and then everything but a 1-pixel edge in colour
            // leaves the border.
            sf.Fill(new Rectangle(1, 1,
                size.Width - 2, size.Height - 2),
                Color.Goldenrod);

            // The label covers the whole surface, so CenterMiddle centres the text in the box.
            Label lbl = new Label(_sDescription, 14, Color.Black,
                TextAlignment.CenterMiddle);
            lbl.Size = sf.Size;
            lbl.Location = new Point(0, 0);
            lbl.Init();

            sf.Blit(lbl.Surface, lbl.Location);

            return sf;
        }


        public Surface GetSurfaceSelected(Size size)
        {
            Surface sf = new Surface(size);
            sf.Fill(Color.Black);
            sf.Fill(new Rectangle(1, 1,
                size.Width - 2, size.Height - 2),
                Color.Sienna);

            Label lbl = new Label(_sDescription, 14, Color.Black,
                TextAlignment.CenterMiddle);
            lbl.Size = sf.Size;
            lbl.Location = new Point(0, 0);
            lbl.Init();

            sf.Blit(lbl.Surface, lbl.Location);

            return sf;
        }


        public Surface GetSurfaceHovered(Size size)
        {
            Surface sf = new Surface(size);
            sf.Fill(Color.Black);
            sf.Fill(new Rectangle(1, 1,
                size.Width - 2, size.Height - 2),
                Color.Chocolate);

            Label lbl = new Label(_sDescription, 14, Color.Black,
                TextAlignment.CenterMiddle);
            lbl.Size = sf.Size;
            lbl.Location = new Point(0, 0);
            lbl.Init();

            sf.Blit(lbl.Surface, lbl.Location);

            return sf;
        }
    }
}
