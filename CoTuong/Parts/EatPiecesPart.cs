/*
 * Shows captured pieces in a grid of slots: a piece sent on "eat.piece.move" is animated to the
 * slot for its type, and when it arrives that slot takes the type and raises its count. Slot
 * positions are worked out once in the constructor, the slots are created in Load, and each
 * YourPieces message empties them all for a new game.
 */
using System;
using System.Collections.Generic;
using CoTuong.Components;
using CoTuong.Messages;
using Games.Base;
using Games.Base.Components;
using Zero.Bus;
using Zero.Core.Kernel;
using Zero.Games.Engine;
using Zero.Games.Engine.Components;
using Zero.Games.Engine.Resource;

namespace CoTuong.Parts
{
    public class EatPiecesPart : BasePart
    {
        readonly List<EatPiece> _eatPieces = new List<EatPiece>();
        readonly IBus _bus;
        readonly List<Vector2> _pos = new List<Vector2>();
        readonly ITextureManager _textureManager;

        public EatPiecesPart(ITextureManager textureManager, IBus bus)
        {
            _textureManager = textureManager;
            _bus = bus;
            _bus.SubcribeUI("eat.piece.move", OnEatPieceMove);
            _bus.SubcribeUI<YourPieces>(OnClear);
            SetPos();
        }

        void SetPos()
        {
            // 3 rows by 2 columns of 50x62 cells; every position from the grid is then moved 207
            // pixels down.
            var rows = 3;
            var columns = 2;
            var paddings = new Vector2(150,125);
            var size = new Vector2(50,62);
            var direction = new Vector2(0,1); //dọc xuống
            var pos = Layout.Grid(rows, columns, size, direction, paddings);
            pos.For(x => _pos.Add(x + new Vector2(0,207)));
        }

        void OnClear(object obj)
        {
            foreach (var ep in _eatPieces)
                ep.Clear();
        }

        /// <summary>
        /// The piece is added to this part for the 350 ms animation and removed when it reaches the
        /// slot; the slot is picked before the animation starts.
        /// </summary>
        void OnEatPieceMove(object obj)
        {
            var p = (Piece) obj;
            var index = CheckPieceIndex(p.Type);
            var ep = _eatPieces[index];

            Add(p);
            p.MoveToEase(ep.Pos, 350, Easing.Cubic)
                .ContinueWith(x =>
                                  {
                                      ep.SetType(p.Type);
                                      Remove(p);
                                  });
        }

        /// <summary>
        /// Returns the first slot that is empty (type code 0 or below) or already holds this type,
        /// and falls back to slot 0 when every slot holds another type. Example: with slots holding
        /// 3 and 5 and the rest empty, a captured 5 gives index 1 and a captured 7 gives index 2.
        /// </summary>
        int CheckPieceIndex(BlockType type)
        {
            for (var i = 0; i < _eatPieces.Count; i ++)
            {
                var ep = _eatPieces[i];
                if ((int) ep.Piece.Type <= 0 || ep.Piece.Type == type)
                {
                    return i;
                }
            }
            return 0;
        }

        public override void Load()
        {
            base.Load();
            for (var i = 0; i < _pos.Count; i++)
            {
                var ep = new EatPiece(_textureManager)
                             {
                                 Pos = _pos[i],
                                 Size = new Vector2(50,62)                                 
                             };
                Add(ep);
                _eatPieces.Add(ep);
            }
        }
    }
}
