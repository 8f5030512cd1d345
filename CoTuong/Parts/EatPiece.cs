/*
 * One slot of the captured-pieces tray: a 49x49 piece image with a 20x25 count badge at its top
 * right. Load must run before SetType or Clear, since Load creates both children.
 */
using System;
using CoTuong.Components;
using CoTuong.Messages;
using Zero.Games.Engine;
using Zero.Games.Engine.Components;

namespace CoTuong.Parts
{
    public class EatPiece : AbstractCompositeComponent
    {
        readonly ITextureManager _textureManager;

        public PieceCount Count;
        public Piece Piece;

        public EatPiece(ITextureManager textureManager)
        {
            _textureManager = textureManager;
        }

        public override void Load()
        {
            base.Load();
            var countTex = _textureManager.Load("eat_piece_count");
            Piece = new Piece
                        {
                            Pos = new Vector2(1,13),
                            Size = new Vector2(49,49),
                            Type = BlockType.Empty
                        };

            Count = new PieceCount(countTex)
                        {
                            Pos = new Vector2(29,0),
                            Size = new Vector2(20,25)                       
                        };

            Add(Piece);
            Add(Count);
        }

        public void SetType(BlockType type)
        {
            // Each call counts one more capture in this slot; PieceCount draws the badge only once
            // Count reaches 2.
            Piece.Type = type;
            Count.Count += 1;
            Invalidate();
        }

        /// <summary>
        /// Returns the slot to Empty with a count of 0.
        /// </summary>
        public void Clear()
        {
            Piece.Type = BlockType.Empty;
            Count.Count = 0;
            Invalidate();
        }
    }
}
