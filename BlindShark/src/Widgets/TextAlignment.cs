/*
 * Nine anchor points: top, center and bottom rows, each with left, middle and right.
 */
namespace BlindShark.Widgets
{
    public enum TextAlignment
    {
        TopLeft,
        TopMiddle,
        TopRight,
        CenterLeft,
        CenterMiddle,
        CenterRight,
        BottomLeft,
        BottomMiddle,
        BottomRight
    }
}
