/*
 * Common widget shape: lifecycle calls, input handling, and a surface drawn at Location.
 */
using System.Drawing;
using SdlDotNet.Graphics;

namespace BlindShark.Widgets
{
    public interface IWidget
    {
        void Init();
        void CleanUp();
        void HandleEvents();
        Surface Surface { get; }
        Point Location { get; }
    }
}
