/*
 * Board square component that draws a piece image with a state overlay on top, both stretched to
 * its Size. Both images are looked up through TextureHelper.Current, so that instance must exist
 * before any Piece is built or assigned. Setting Type hides the square when it is Empty and picks
 * the piece image; setting State picks the overlay. Lock sets a flag that UnLock clears while
 * applying the latest queued type.
 */
#region using

using System;
using System.Collections.Generic;
using CoTuong.Messages;
using Zero.Games.Engine;
using Zero.Games.Engine.Components;
using Zero.Games.Engine.Inputs;
using Zero.Games.Engine.Interpolations;

#endregion

namespace CoTuong.Components
{
    #region state enum

    public enum PieceState
    {
        Normal,
        Selected,
        Eatable,
        Lastmove
    }

    #endregion

    public class Piece : AbstractComponent
    {
        public int Index;
        public bool IsUp;
        private readonly List<BlockType> _queuedTypes = new List<BlockType>();
        public bool _lock;
        private Texture _pieceImg;
        private PieceState _state;
        private Texture _stateImg;
        private BlockType _type;

        /// <summary>
        /// This State assignment does nothing, because _state already defaults to Normal; _stateImg
        /// stays null until a different state is set.
        /// </summary>
        public Piece()
        {
            Type = BlockType.Empty;
            State = PieceState.Normal;
        }

        public PieceState State
        {
            get { return _state; }
            set
            {
                // Equal values return early, so no texture lookup or redraw happens.
                if (_state == value) return;
                _state = value;
                _stateImg = TextureHelper.Current.GetStateTexture(_state);
                Invalidate(false);
            }
        }

        public BlockType Type
        {
            get { return _type; }
            set
            {
                _type = value;
                Visible = _type != BlockType.Empty;
                // Generals keep their own image; every other type uses the Up image when IsUp is
                // set. The image is chosen at assignment, so IsUp must be set before Type for it
                // to take effect.
                var type = (_type == BlockType.Tuong || _type == BlockType.TuongDen)
                    ? _type
                    : (IsUp ? BlockType.Up : _type);
                _pieceImg = TextureHelper.Current.GetTextureByType(type);
                Invalidate(false);
            }
        }

        public override GestureType ConsumableGestures
        {
            get { return GestureType.Hover | GestureType.Touch | GestureType.Scroll; }
        }

        public void Lock()
        {
            _lock = true;
        }


        /// <summary>
        /// Applies only the last type queued in _queuedTypes while locked, then clears the queue.
        /// </summary>
        private void UnLock()
        {
            _lock = false;
            if (_queuedTypes == null || _queuedTypes.Count == 0) return;
            var type = _queuedTypes[_queuedTypes.Count - 1];
            _queuedTypes.Clear();
            Type = type;
        }

        public void ToNormalState()
        {
            State = PieceState.Normal;
        }

        public void ToEmpty()
        {
            Type = BlockType.Empty;
            State = PieceState.Normal;
        }

        public Piece GetCopy()
        {
            return new Piece
            {
                Pos = Pos,
                Size = Size,
                Type = Type,
                State = State,
                Index = Index,
                IsUp = IsUp
            };
        }

        public override void Draw(ICanvas canvas)
        {
            if (_pieceImg != null)
                canvas.Draw(new Quad(Vector2.Zero, Size), _pieceImg, null, Color.White, Effect.Alpha);
            if (_stateImg != null)
                canvas.Draw(new Quad(Vector2.Zero, Size), _stateImg, null, Color.White, Effect.Alpha);
        }
    }
}
