// Small working replacement for the SdlDotNet library (stubs/SdlDotNet), written from the game's
// calls and doing the work through Tao.Sdl (SDL_ttf).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Tao.Sdl;

namespace SdlDotNet.Graphics
{
	/// <summary>
	/// A TrueType / OpenType font at one size. Empty text measures zero wide and renders as a
	/// transparent surface one pixel wide.
	/// </summary>
	public class Font
	{
		private IntPtr handle;
		private bool bold, italic, underline;

		public Font(string file, int size)
		{
			if (Sdl.SDL_WasInit(0) == 0)
				Sdl.SDL_Init(0);
			if (SdlTtf.TTF_WasInit() == 0 && SdlTtf.TTF_Init() != 0)
				throw new InvalidOperationException("SDL_ttf: " + SdlTtf.TTF_GetError());
			if (!File.Exists(file))
				throw new FileNotFoundException("Font not found", file);
			handle = SdlTtf.TTF_OpenFont(file, size);
			if (handle == IntPtr.Zero)
				throw new InvalidOperationException("SDL_ttf: " + SdlTtf.TTF_GetError());
		}

		~Font()
		{
			SdlTtf.TTF_CloseFont(handle);
		}

		public bool Bold { get { return bold; } set { bold = value; SetStyle(); } }
		public bool Italic { get { return italic; } set { italic = value; SetStyle(); } }
		public bool Underline { get { return underline; } set { underline = value; SetStyle(); } }

		private void SetStyle()
		{
			SdlTtf.TTF_SetFontStyle(handle, (bold ? SdlTtf.TTF_STYLE_BOLD : 0) | (italic ? SdlTtf.TTF_STYLE_ITALIC : 0)
				| (underline ? SdlTtf.TTF_STYLE_UNDERLINE : 0));
		}

		public Size SizeText(string text)
		{
			if (string.IsNullOrEmpty(text))
				return new Size(0, SdlTtf.TTF_FontHeight(handle));
			int width, height;
			SdlTtf.TTF_SizeUNICODE(handle, text, out width, out height);
			return new Size(width, height);
		}

		public Surface Render(string text, Color color)
		{
			if (string.IsNullOrEmpty(text))
			{
				return Surface.CreateTransparent(new Size(1, SdlTtf.TTF_FontHeight(handle)));
			}
			return new Surface(SdlTtf.TTF_RenderUNICODE_Blended(handle, text, new Sdl.SDL_Color(color.R, color.G, color.B)), true);
		}

		/// <summary>
		/// The text word-wrapped to the width, on at most maxLines lines, one under the other on a
		/// transparent surface.
		/// </summary>
		public Surface Render(string text, Color color, bool antiAlias, int width, int maxLines)
		{
			List<string> lines = new List<string>();
			foreach (string paragraph in (text ?? "").Split('\n'))
			{
				string line = "";
				foreach (string word in paragraph.Split(' '))
				{
					string longer = line == "" ? word : line + " " + word;
					if (line != "" && SizeText(longer).Width > width)
					{
						lines.Add(line);
						line = word;
					}
					else
						line = longer;
				}
				lines.Add(line);
			}
			if (lines.Count > maxLines)
				lines.RemoveRange(maxLines, lines.Count - maxLines);

			int lineSkip = SdlTtf.TTF_FontLineSkip(handle);
			Surface block = Surface.CreateTransparent(new Size(Math.Max(width, 1), Math.Max(lines.Count * lineSkip, 1)));
			for (int i = 0; i < lines.Count; i++)
			{
				if (lines[i] == "")
					continue;
				Surface rendered = antiAlias ? Render(lines[i], color)
					: new Surface(SdlTtf.TTF_RenderUNICODE_Solid(handle, lines[i], new Sdl.SDL_Color(color.R, color.G, color.B)), true);
				// Copied with its alpha values, so the block stays transparent between the letters.
				Sdl.SDL_SetAlpha(rendered.Handle, 0, 255);
				block.Blit(rendered, new Point(0, i * lineSkip));
			}
			return block;
		}
	}
}
