/*
 * Side of a square: None for empty, White or Black.
 */
#region using

using CoTuong.Parts;

#endregion

namespace CoTuong.Messages
{
    public enum CoTuongColor
    {
        None,
        White,
        Black
    }
}
