/*
 * Objects that supply surfaces at a requested size for plain, hovered and selected display.
 */
using System.Drawing;
using SdlDotNet.Graphics;

namespace BlindShark.Widgets
{
    public interface IListObject
    {
        Surface GetSurface(Size size);

        Surface GetSurfaceHovered(Size size);

        Surface GetSurfaceSelected(Size size);
    }
}
