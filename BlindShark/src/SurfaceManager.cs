/*
 * Caches surfaces by file name. The first request loads the file and later ones return the same
 * shared instance, so callers copy a surface before drawing onto it.
 */
using System.Collections.Generic;
using SdlDotNet.Graphics;

namespace BlindShark
{
    public sealed class SurfaceManager
    {
        private static SurfaceManager instance = new SurfaceManager();

        Dictionary<string, Surface> dSurfaces;

        public static Surface GetSurface(string surfaceName)
        {
            return instance.LoadSurface(surfaceName);
        }

        private SurfaceManager()
        {
            dSurfaces = new Dictionary<string, Surface>();
        }

        private Surface LoadSurface(string surfaceName)
        {
            if (!(dSurfaces.ContainsKey(surfaceName)))
            {
                // Loaded once and kept; no member of this class removes entries.
                dSurfaces.Add(surfaceName, new Surface(surfaceName));
            }
            return dSurfaces[surfaceName];
        }
    }
}
