// Small working replacement for the SdlDotNet library (stubs/SdlDotNet), written from the game's
// calls and doing the work through Tao.Sdl (SDL 1.2, SDL_image, SDL_gfx).
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using Tao.Sdl;

// The game has using lines for these two namespaces, which hold nothing it calls; a namespace
// exists in an assembly only through a type.
namespace SdlDotNet
{
	internal static class NamespaceMarker
	{
	}
}

namespace SdlDotNet.Graphics.Sprites
{
	internal static class NamespaceMarker
	{
	}
}

namespace SdlDotNet.Graphics
{
	/// <summary>
	/// An SDL surface. Surfaces made here are freed when collected; the screen surface is SDL's.
	/// </summary>
	public class Surface
	{
		internal IntPtr Handle;
		private bool owned;

		internal Surface(IntPtr handle, bool owned)
		{
			if (handle == IntPtr.Zero)
				throw new InvalidOperationException("SDL: " + Sdl.SDL_GetError());
			Handle = handle;
			this.owned = owned;
		}

		/// <summary>A PNG or JPEG image.</summary>
		public Surface(string file)
			: this(Load(file), true)
		{
		}

		/// <summary>A black 32-bit surface, without alpha channel.</summary>
		public Surface(Size size)
			: this(Sdl.SDL_CreateRGBSurface(Sdl.SDL_SWSURFACE, size.Width, size.Height, 32, 0xFF0000, 0xFF00, 0xFF, 0), true)
		{
		}

		/// <summary>A black surface of the other surface's size.</summary>
		public Surface(Surface surface)
			: this(surface.Size)
		{
		}

		~Surface()
		{
			if (owned)
				Sdl.SDL_FreeSurface(Handle);
		}

		private static IntPtr Load(string file)
		{
			if (!File.Exists(file))
				throw new FileNotFoundException("Image not found", file);
			return SdlImage.IMG_Load(file);
		}

		// Read from the SDL_Surface fields directly (flags, format, w, h): Tao's struct is packed
		// for 32-bit pointers.
		private int Flags { get { return Marshal.ReadInt32(Handle, 0); } }
		private IntPtr Format { get { return Marshal.ReadIntPtr(Handle, IntPtr.Size); } }
		public int Width { get { return Marshal.ReadInt32(Handle, 2 * IntPtr.Size); } }
		public int Height { get { return Marshal.ReadInt32(Handle, 2 * IntPtr.Size + 4); } }
		public Size Size { get { return new Size(Width, Height); } }

		internal int Map(Color color)
		{
			return Sdl.SDL_MapRGB(Format, color.R, color.G, color.B);
		}

		private static Sdl.SDL_Rect Rect(Rectangle r)
		{
			return new Sdl.SDL_Rect((short)r.X, (short)r.Y, (short)r.Width, (short)r.Height);
		}

		public void Blit(Surface source)
		{
			Blit(source, Point.Empty);
		}

		public void Blit(Surface source, Point destination)
		{
			Sdl.SDL_Rect from = Rect(new Rectangle(Point.Empty, source.Size));
			Sdl.SDL_Rect to = Rect(new Rectangle(destination, source.Size));
			Sdl.SDL_BlitSurface(source.Handle, ref from, Handle, ref to);
			GC.KeepAlive(source);
		}

		public void Fill(Color color)
		{
			Fill(new Rectangle(Point.Empty, Size), color);
		}

		public void Fill(Rectangle rectangle, Color color)
		{
			Sdl.SDL_Rect r = Rect(rectangle);
			Sdl.SDL_FillRect(Handle, ref r, Map(color));
		}

		public Surface CreateStretchedSurface(Size size)
		{
			return new Surface(SdlGfx.zoomSurface(Handle, (double)size.Width / Width, (double)size.Height / Height, SdlGfx.SMOOTHING_ON), true);
		}

		/// <summary>A 32-bit copy of the part of this surface in the rectangle, alpha channel included.</summary>
		public Surface CreateSurfaceFromClipRectangle(Rectangle rectangle)
		{
			Surface part = CreateTransparent(rectangle.Size);

			// Without SDL_SRCALPHA on the source, the blit copies its alpha values (opaque when it
			// has none).
			int alphaFlags = Flags & Sdl.SDL_SRCALPHA;
			Sdl.SDL_SetAlpha(Handle, 0, 255);
			Sdl.SDL_Rect from = Rect(rectangle);
			Sdl.SDL_Rect to = Rect(new Rectangle(Point.Empty, rectangle.Size));
			Sdl.SDL_BlitSurface(Handle, ref from, part.Handle, ref to);
			Sdl.SDL_SetAlpha(Handle, alphaFlags, 255);
			return part;
		}

		/// <summary>A fully transparent 32-bit surface with an alpha channel, blended when blitted.</summary>
		internal static Surface CreateTransparent(Size size)
		{
			Surface surface = new Surface(Sdl.SDL_CreateRGBSurface(Sdl.SDL_SWSURFACE, size.Width, size.Height,
				32, 0xFF0000, 0xFF00, 0xFF, unchecked((int)0xFF000000)), true);
			Sdl.SDL_SetAlpha(surface.Handle, Sdl.SDL_SRCALPHA, 255);
			return surface;
		}

		private bool transparent;
		private Color transparentColor = Color.Black;

		/// <summary>Whether pixels of TransparentColor are left out when this surface is blitted.</summary>
		public bool Transparent
		{
			get { return transparent; }
			set { transparent = value; SetColorKey(); }
		}

		public Color TransparentColor
		{
			get { return transparentColor; }
			set { transparentColor = value; SetColorKey(); }
		}

		private void SetColorKey()
		{
			Sdl.SDL_SetColorKey(Handle, transparent ? Sdl.SDL_SRCCOLORKEY : 0, transparent ? Map(transparentColor) : 0);
		}

		/// <summary>Puts the screen surface on the window.</summary>
		public void Update()
		{
			Sdl.SDL_Flip(Handle);
		}

		public void Draw(Primitives.Line line, Color color)
		{
			SdlGfx.lineRGBA(Handle, (short)line.Start.X, (short)line.Start.Y, (short)line.End.X, (short)line.End.Y,
				color.R, color.G, color.B, color.A);
		}
	}
}

namespace SdlDotNet.Graphics.Primitives
{
	public struct Line
	{
		public Point Start;
		public Point End;

		public Line(Point start, Point end)
		{
			Start = start;
			End = end;
		}
	}
}
