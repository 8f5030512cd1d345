/*
 * Drives the board view from bus messages: it resets the pieces when a game starts, turns moving
 * on or off with the turn, and applies moves the server confirms for this player or reports for
 * the other side. Square indexes run from 0 to 89 and are mirrored as 89 minus the index when the
 * local player is black, so each player's own side is drawn the same way; a piece code offset by
 * 10 selects the other side's pieces. Replayed moves arrive as one list on "replay.move", are
 * applied without toasts, and set a flag so the next start message keeps the replayed board.
 */
using System.Collections.Generic;
using CoTuong.Components;
using CoTuong.Messages;
using Games.Base;
using Games.Base.Data;
using Games.Base.Messages;
using Zero.Bus;
using Zero.Core.Kernel;
using Zero.Games.Engine;
using Zero.Games.Engine.Components;
using Zero.Games.Engine.Transforms;

namespace CoTuong.Parts
{
    public class BanCoController : IController
    {
        readonly IBus _bus;
        readonly BanCo _view;
        /// <summary>
        /// Set once a replay has been applied; OnStart reads it and clears it, so the replayed
        /// position is not wiped.
        /// </summary>
        bool _isReplay;

        public BanCoController(BanCo view, IBus bus)
        {
            _view = view;
            _bus = bus;

            _bus.SubcribeUI<YourPieces>(OnStart);
            _bus.SubcribeUI<CoTuongMoveResponse>(OnMyMove);
            _bus.SubcribeUI<ClientCoTuongMove>(c => OnClientMove(c));
            _bus.SubcribeUI<YourCoTuongTurn>(OnYourTurn);
            _bus.SubcribeUI<CoTuongChangeTurn>(OnChangeTurn);
            
            _bus.SubcribeUI("replay.move", ReplayMove);
        }

        /// <summary>
        /// Expects a List&lt;ClientCoTuongMove&gt; and applies the moves in list order, each
        /// flagged as a replay so ShowError is skipped.
        /// </summary>
        void ReplayMove(object obj)
        {
            var ms = (List<ClientCoTuongMove>) obj;
            _isReplay = true;
            foreach (var m in ms)
                OnClientMove(m, true);
        }


        void OnStart(object o)
        {
            if (!_isReplay)
                _view.ResetPieces();
            // Cleared after one start, so later games reset the board normally.
            _isReplay = false;
        }

        void OnYourTurn(object o)
        {
            _view.ActiveMove = true;
        }

        void OnChangeTurn(object o)
        {
            _view.ActiveMove = false;
        }

        /// <summary>
        /// Handles the server's answer to this player's own move. Example for black: from index 0
        /// becomes 89 and moved piece 3 becomes 13, while an eaten piece 3 keeps its code; for
        /// white the eaten piece gets the +10 instead.
        /// </summary>
        void OnMyMove(object o)
        {
            var m = (CoTuongMoveResponse) o;

            if (GameError.IsOk(m.Error))
            {
                var isWhite = CoTuongState.Current.CurrentColor == CoTuongColor.White;
                var fIndex = isWhite ? m.FromIndex : 89 - m.FromIndex;
                var tIndex = isWhite ? m.ToIndex : 89 - m.ToIndex;
                var movedPiece = isWhite ? m.MovedPiece : m.MovedPiece + 10;
                var eatenPiece = isWhite ? m.EatenPiece + 10 : m.EatenPiece;
                // The captured piece reaches the view only when IsUp is set; otherwise Empty is
                // passed.
                if (CoTuongState.Current.IsUp)
                {
                    _view.MovePiece(fIndex, tIndex, (BlockType) movedPiece, (BlockType) eatenPiece);
                }
                else
                {
                    _view.MovePiece(fIndex, tIndex, (BlockType) movedPiece, BlockType.Empty);
                }
            }
            // Runs for both successful and failed moves.
            ShowError(m.Error);
        }

        /// <summary>
        /// Applies a move made by the other side, or by either player when watching; replay is true
        /// only when ReplayMove calls this.
        /// </summary>
        void OnClientMove(object o, bool replay = false)
        {
            var m = (ClientCoTuongMove) o;
            if (GameError.IsOk(m.Error))
            {
                var isWhite = CoTuongState.Current.CurrentColor == CoTuongColor.White;
                var fIndex = isWhite ? m.FromIndex : 89 - m.FromIndex;
                var tIndex = isWhite ? m.ToIndex : 89 - m.ToIndex;
                // A viewer has no color of its own, so the offset depends on the sender instead: a
                // black sender's piece gets +10. The square mirroring above still follows
                // CurrentColor.
                if (Games.Base.BaseState.Current.IsViewer)
                    isWhite = CoTuongState.Current.GetColor(m.SenderId) == CoTuongColor.Black;

                // Example: for a white local player, the opponent's moved piece 2 is drawn as 12.
                var movedPiece = isWhite ? m.MovedPiece + 10 : m.MovedPiece;
                _view.MovePiece(fIndex, tIndex, (BlockType)movedPiece, BlockType.Empty, replay);
            }

            if (!replay)
                ShowError(m.Error);
        }

        void ShowError(int error)
        {

            // Unlisted codes, and CheckMate, which draws its own effect, leave the message empty,
            // so no toast is shown.
            string message = "";
            switch (error)
            {
                case CoTuongGameError.InvalidMove:
                    message = "Đi sai luật rồi! :|";
                    break;
                case CoTuongGameError.NotYourTurn:
                    message = "Chưa đến lượt!";
                    break;
                case CoTuongGameError.CheckMate:
                    _view.ShowChieuTuong();
                    break;
                case CoTuongGameError.StillBeingCheckedMate:
                    message = "Đang bị chiếu! :-ss";
                    break;
                case CoTuongGameError.MoveToDie:
                    message = "Đi vào chỗ chết! >:)";
                    break;
                case CoTuongGameError.GeneralCanNotFaceEachOther:
                    message = "Không được lộ mặt tướng!";
                    break;
                default:
                    break;
            }
            if (message != "")
                Platform.Toast(message, false);
        }

        #region IController Members

        public void Init()
        {
        }

        public void Active()
        {
        }

        public void UnActive()
        {
        }

        #endregion
    }
}
