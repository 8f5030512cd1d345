/*
 * Lazily created shared layout values for the board screen: the player panel size and the panel
 * and clock positions, indexed by seat 0 and 1. Each array getter builds a new array on every
 * call.
 */
using Zero.Games.Engine;

namespace CoTuong.Parts
{
    public class CoTuongConstant
    {
        static CoTuongConstant _current;

        public static CoTuongConstant Current
        {
            get { return _current ?? (_current = new CoTuongConstant()); }
        }

        public Vector2 PlayerSize
        {
            get { return new Vector2(140,175); }
        }

        public Vector2[] PlayerPos
        {
            get { return new Vector2[] { new Vector2(6, 384), new Vector2(818, 80) }; }
        }

        public Vector2[] TimePos
        {
            get { return new[] { new Vector2(0, 336), new Vector2(809, 255) }; }
        }
    }
}
