/*
 * Draws a capture count badge: nothing for counts of one or less, otherwise the badge texture when
 * there is one and the number centered in the component.
 */
using Games.Base;
using Zero.Games.Engine;
using Zero.Games.Engine.Components;

namespace CoTuong.Parts
{
    public class PieceCount : AbstractComponent
    {
        readonly Texture _countTex;
        readonly IFont _font;
        public int Count = 0;

        public PieceCount(Texture countTex)
        {
            _countTex = countTex;
            _font = Global.Font(22);
        }

        public override void Draw(ICanvas canvas)
        {
            if (Count <= 1) return;
            if (_countTex != null)
                canvas.Draw(new Quad(Vector2.Zero, Size), _countTex, null, Color.White, Effect.Straight);
            var countStr = Count.ToString();
            var fontSize = _font.MeasureSize(countStr);
            // Example: a 20x25 box and text measuring 12x20 start the text at (4, 2.5).
            var p = (Size - fontSize)/2;
            _font.Draw(canvas, p, countStr, Color.White, Effect.Straight);
        }
    }
}
