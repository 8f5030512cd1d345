/*
 * Builds and drives the xiangqi board view: 90 tappable squares are laid out from two 45-cell
 * grids, filled with the starting position by ResetPieces and updated by queued move animations. A
 * tap selects one of the current color's pieces and shades the squares that
 * CotuongHelper.SuggestMoves returns. A later tap on another square, while a piece is selected and
 * ActiveMove is set, sends a ClientCoTuongMove over the bus. Moves that come back go through
 * MovePiece, which queues them so MaybeMove plays one animation at a time, and each finished
 * animation starts the next. Board indices sent out are flipped to 89 minus the index when the
 * player is not white.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CoTuong.Components;
using Games.Base;
using Games.Base.Components;
using Zero.Bus;
using Zero.Games.Engine;
using Zero.Games.Engine.Audio;
using Zero.Games.Engine.Components;

namespace CoTuong.Parts
{
    using Games.Base.Messages;
    using Messages;
    public class BanCo : BasePart
    {
        readonly IBus _bus;
        readonly List<Vector2> _piecesPos;
        readonly ITextureManager _textureManager;
        /// <summary>
        /// Gates sending moves: when false, a tap that would move only shows a turn toast, and only
        /// while playing. It is volatile so the tap handlers see a write made on another thread.
        /// </summary>
        public volatile bool ActiveMove;
        /// <summary>
        /// Check banner. It is hidden on load and on every tap or move, and shown only by
        /// ShowChieuTuong.
        /// </summary>
        TransactionReason _chieu;
        /// <summary>
        /// Indexed 0..89 in the order AddBanCo creates the squares; the screen position of each
        /// square is the entry at the same index in _piecesPos.
        /// </summary>
        readonly Piece[] _pieces = new Piece[90];
        /// <summary>
        /// Square that last received a move, kept so its last-move mark can be cleared when the
        /// next move lands.
        /// </summary>
        Piece _lastPiece;
        volatile bool _lock;
        /// <summary>
        /// Pending move animations. MovePiece adds to it and MaybeMove takes one at a time;
        /// ResetPieces replaces it, which drops anything still waiting.
        /// </summary>
        Queue<Action> _listAction = new Queue<Action>();
        Piece _selected;
        TwoStateButton _setColor;
        /// <summary>
        /// 1 while a queued animation is playing and 0 when idle. It changes only through
        /// Interlocked, so just one caller at a time starts the queue.
        /// </summary>
        int _running;

        public BanCo(ITextureManager textureManager, IBus bus)
        {
            // Static handle for code that needs the board without a reference, such as the
            // tutorial; the last board constructed replaces any earlier one.
            Instance = this;
            _bus = bus;
            _textureManager = textureManager;
            _piecesPos = PiecesPos();
            // Any "banco.update" message on the bus rebuilds the starting position.
            _bus.SubcribeUI("banco.update", c =>
            {
                ResetPieces();
            });
        }

        public Piece[] Pieces => _pieces;

        /// <summary>
        /// Squares holding the upper side's 16 pieces. ResetPieces mirrors each one to 89 minus it
        /// for the other side, for example 19 to 70 and 4 to 85.
        /// </summary>
        public int[] PiecePos = {0, 1, 2, 3, 4, 5, 6, 7, 8, 19, 25, 27, 29, 31, 33, 35};

        /// <summary>
        /// Piece type for the PiecePos entry at the same position. Both arrays must stay the same
        /// length, because ResetPieces walks PiecePos and uses the same index here.
        /// </summary>
        public BlockType[] PiecesType =
        {
            BlockType.XeDen, BlockType.MaDen, BlockType.TinhDen, BlockType.SyDen, BlockType.TuongDen, BlockType.SyDen, BlockType.TinhDen, BlockType.MaDen, BlockType.XeDen, BlockType.PhaoDen,
            BlockType.PhaoDen, BlockType.TotDen, BlockType.TotDen, BlockType.TotDen, BlockType.TotDen, BlockType.TotDen
        };

        public static BanCo Instance;

        public override void Load()
        {
            base.Load();
            AddBanCo();
            AddChieuTuong();
            // The controller is created only after the board and banner exist, and it is given
            // this board and the bus; no reference to it is kept here.
            new BanCoController(this, _bus);
        }

        void AddChieuTuong()
        {
            var texture = _textureManager.Load("chieu");
            _chieu = new TransactionReason(texture)
            {
                Pos = new Vector2(480, 320),
                Size = texture.Size,
                Visible = false
            };
            Add(_chieu);
        }
        /// <summary>
        /// Restarts the banner from a 10x10 size at (480,320) every time, then animates it larger
        /// through SmallToBig.
        /// </summary>
        public void ShowChieuTuong()
        {
            _chieu.Pos = new Vector2(480,320);
            _chieu.Size = new Vector2(10,10);
            _chieu.Visible = true;
            _chieu.SmallToBig(new Vector2(303,276),new Vector2(354,88),10000);
        }

        /// <summary>
        /// The nested loops only count to 90 and give each square its running index; the square's
        /// place on screen comes from _piecesPos at that index.
        /// </summary>
        void AddBanCo()
        {
            var idx = 0;
            for (var i = 0; i < 10; i++)
            {
                for (var j = 0; j < 9; j++)
                {
                    var piece = new Piece
                    {
                        Size = new Vector2(62, 62),
                        Pos = _piecesPos[idx],
                        Index = idx
                    };
                    _pieces[idx] = piece;
                    idx++;
                    // Every square shares OnPieceTap, which tells them apart by the sender.
                    piece.Tap += OnPieceTap;
                    Add(piece);
                }
            }
            ResetPieces();
        }

        /// <summary>
        /// Returns 90 top-left corners. The same 45-point grid is walked twice, first shifted by
        /// (200,30) for the upper half and then by (200,350) for the lower half. Each point is
        /// moved back by 31 so that a 62-pixel square is centred on it.
        /// </summary>
        public List<Vector2> PiecesPos()
        {
            var location = new List<Vector2>();

            var size = new Vector2(70, 65);
            var halfPieceSize = new Vector2(31, 31);
            var vPadding = new Vector2(0, 0);
            var parent = new Vector2(630, 325);

            var layout = Layout.Grid(9, 5, size, vPadding, parent);
            layout.For(p =>
            {
                location.Add(p + new Vector2(200, 30) - halfPieceSize);
            });
            layout.For(p =>
            {
                location.Add(p + new Vector2(200, 350) - halfPieceSize);
            });
            return location;
        }

        /// <summary>
        /// Selects the piece at idx as if it were tapped, but never sends a move; indices outside
        /// 0..89 are ignored.
        /// </summary>
        public void PieceTap(int idx)
        {
            if (idx < 0 || idx >= _pieces.Length) return;
            OnTap(_pieces[idx]);
        }

        void OnTap(Piece piece)
        {
            // Viewers and a locked board ignore taps.
            if (BaseState.Current.IsViewer || _lock) return;
            _chieu.Visible = false;
            // Only the current color's pieces can be selected; any other tap does nothing here.
            if (CotuongHelper.GetColor(piece.Type) == CoTuongState.Current.CurrentColor)
            {
                _selected?.ToNormalState();
                _selected = piece;
                _selected.State = PieceState.Selected;
                // Old hints are cleared before the new piece's moves are shown, so hints for two
                // pieces never mix.
                ClearSuggest();
                var isUp = CoTuongState.Current.IsUp;
                var sug = CotuongHelper.SuggestMoves(this, piece.Index,isUp);
                ShowSuggest(sug);
            }
        }
        void OnPieceTap(IComponent component, Vector2 arg2)
        {
            if (BaseState.Current.IsViewer || _lock) return;
            _chieu.Visible = false;
            var piece = (Piece)component;

            if (CotuongHelper.GetColor(piece.Type) == CoTuongState.Current.CurrentColor)
            {
                _selected?.ToNormalState();
                _selected = piece;
                _selected.State = PieceState.Selected;
                ClearSuggest();
                var isUp = CoTuongState.Current.IsUp;
                var sug = CotuongHelper.SuggestMoves(this, piece.Index,isUp);
                ShowSuggest(sug);
            }
            else if (_selected != null)
            {
                if (!ActiveMove)
                {
                    if (BaseState.Current.IsPlaying)
                    {
                        Platform.Toast("Chưa đến lượt đánh của bạn");
                    }
                    return;
                }

                var isWhite = CoTuongState.Current.CurrentColor == CoTuongColor.White;
                // Sent indices are in white's orientation, so a non-white player's indices are
                // both flipped. Example: selecting 64 and tapping 67 as black sends 25 to 22.
                var fromIdx = isWhite ? _selected.Index : 89 - _selected.Index;
                var toIdx = isWhite ? piece.Index : 89 - piece.Index;
                // Nothing on the board changes here; the move is drawn only when it is passed to
                // MovePiece.
                _bus.Send(new ClientCoTuongMove
                {
                    FromIndex = fromIdx,
                    ToIndex = toIdx
                });
            }
        }

        /// <summary>
        /// Plays one queued move. A copy of the source square slides to the target while the source
        /// is emptied at once. When the slide ends, the target takes movedPiece, gets the last-move
        /// mark, and MaybeMove(true) starts the next queued move.
        /// </summary>
        void AnimateMove(int fromIdx, int toIdx, BlockType movedPiece,
            BlockType eatenPiece = BlockType.Empty, bool replay = false)
        {
            _chieu.Visible = false;
            var from = _pieces[fromIdx];
            var to = _pieces[toIdx];
            // IsUp is cleared on both ends before copying, so both copies start with it off.
            from.IsUp = false;
            to.IsUp = false;
            var move = from.GetCopy();
            var eat = to.GetCopy();
            move.Type = movedPiece;
            eat.Type = eatenPiece;
            Add(move);

            var time = CoTuongState.Current.MoveTime(fromIdx, toIdx);
            // Replays use a fixed 50 in place of the state's move time.
            var t = replay ? 50 : time;
            move.MoveToEase(to.Pos, t)
                .ContinueWith(c =>
                {
                    // Only a real capture is announced, and it carries the eaten copy; types at or
                    // below zero and the hint type are not announced.
                    if (eatenPiece > 0 && eatenPiece != BlockType.Suggest)
                    {
                        _bus.Publish("eat.piece.move", eat);
                    }
                    Remove(move);
                    to.Type = movedPiece;
                    _lastPiece?.ToNormalState();
                    to.State = PieceState.Lastmove;
                    _lastPiece = to;
                    // Passing true lets this finished animation go straight to the next action
                    // without claiming _running again.
                    MaybeMove(true);
                });
            // This runs as soon as the slide is started, before it ends; the selection and hints
            // are cleared at the same time.
            from.ToEmpty();
            _selected = null;
            ClearSuggest();
        }
        /// <summary>
        /// Queues the animation, then tries to start the queue. Example: two moves arrive together;
        /// the first call claims _running and starts its slide, the second only queues, and it
        /// plays when the first slide's completion calls MaybeMove(true).
        /// </summary>
        public void MovePiece(int fromIdx, int toIdx, BlockType movedPiece,
            BlockType eatenPiece = BlockType.Empty, bool replay = false)
        {
            _chieu.Visible = false;
            lock (_listAction)
            {
                _listAction.Enqueue(() =>
                {
                    AnimateMove(fromIdx, toIdx,movedPiece,eatenPiece,replay);
                });
            }
            MaybeMove(false);
        }

        /// <summary>
        /// Runs the next queued action only if this caller owns the queue, either because it
        /// already holds it (lockTaken, from a finished animation) or because it just changed
        /// _running from 0 to 1. With nothing queued it releases _running, so the next MovePiece
        /// can start again.
        /// </summary>
        void MaybeMove(bool lockTaken)
        {
            if (lockTaken || Interlocked.CompareExchange(ref _running, 1, 0) == 0)
            {
                Action a = null;
                lock (_listAction)
                {
                    if (_listAction.Count > 0)
                    {
                        a = _listAction.Dequeue();
                    }
                    else
                    {
                        Interlocked.Exchange(ref _running, 0);
                    }
                }

                // The action is invoked after the lock is released, so the animation setup never
                // runs while the queue is locked.
                a?.Invoke();
            }
        }

        /// <summary>
        /// Empty squares become hint squares and occupied ones are marked eatable; squares already
        /// typed Suggest or Notfound are left alone.
        /// </summary>
        void ShowSuggest(List<int> sug)
        {
            foreach (var s in sug)
            {
                var o = _pieces[s];
                if (o.Type == BlockType.Empty)
                {
                    o.Type = BlockType.Suggest;
                }
                else if(o.Type != BlockType.Suggest && o.Type!=BlockType.Notfound)
                {
                    o.State = PieceState.Eatable;
                }
            }
        }

        /// <summary>
        /// Undoes ShowSuggest over all 90 squares.
        /// </summary>
        void ClearSuggest()
        {
            foreach (var piece in _pieces)
            {
                if (piece.Type == BlockType.Suggest)
                {
                    piece.Type = BlockType.Empty;
                }

                if (piece.State == PieceState.Eatable)
                {
                    piece.ToNormalState();
                }
            }
        }

        /// <summary>
        /// Pending animations are dropped and _running is cleared before the board is emptied and
        /// refilled for the current color.
        /// </summary>
        public void ResetPieces()
        {
            Interlocked.Exchange(ref _running, 0);
            _listAction = new Queue<Action>();
            foreach (var piece in _pieces)
            {
                piece.Type = BlockType.Empty;
                piece.State = PieceState.Normal;
            }

            var isWhiteColor = CoTuongState.Current.CurrentColor == CoTuongColor.White;
            if (_setColor != null)
            {
                _setColor.Enable = isWhiteColor;
            }
            // The view color follows the player's color on every reset, which undoes any change
            // made with the color button.
            CoTuongState.Current.CurrentViewColor = isWhiteColor ? CoTuongColor.White : CoTuongColor.Black;
            for (var i = 0; i < PiecePos.Length; i++)
            {
                var posUp = PiecePos[i];
                var posDown = 89 - posUp;
                var pieceUp = PiecesType[i];
                // The opposite side's type is the BlockType value 10 lower, and the current color
                // decides which of the pair sits on the upper squares. Example: entry 9 puts
                // PhaoDen on 19 and its pair on 70 for white, and the other way round otherwise.
                var pieceDown = (BlockType)(pieceUp - 10);
                var up = _pieces[posUp];
                var down = _pieces[posDown];
                up.IsUp = CoTuongState.Current.IsUp;
                down.IsUp = up.IsUp;
                up.Type = isWhiteColor ? pieceUp : pieceDown;
                down.Type = isWhiteColor ? pieceDown : pieceUp;

            }
        }

        bool IsWhiteColor => CoTuongState.Current.CurrentColor == CoTuongColor.White;

        void AddSetColor()
        {
            var whiteTexture = _textureManager.Load("set_white");
            var blackTexture = _textureManager.Load("set_black");

            _setColor = new TwoStateButton(whiteTexture,blackTexture)
            {
                Pos = new Vector2(78,567),
                Size = whiteTexture.Size,
                NoneClick = true
            };
            Add(_setColor);
            _setColor.Clicked += OnChangeColor;
        }

        /// <summary>
        /// Flips the button and the view color, then gives each occupied square its own type again
        /// so that the Type setter runs under the new view color; hint squares are skipped.
        /// </summary>
        void OnChangeColor(IComponent obj)
        {
            var com = (TwoStateButton)obj;

            var isOn = com.Enable;
            com.Enable = !isOn;
            CoTuongState.Current.CurrentViewColor = com.Enable ? CoTuongColor.White : CoTuongColor.Black;

            foreach (var piece in _pieces)
            {
                var t = piece.Type;
                if (t > 0 && t != BlockType.Suggest)
                {
                    piece.Type = t;
                }
            }
        }

        /// <summary>
        /// There is no range check, so an index outside 0..89 throws from the array access.
        /// </summary>
        public BlockType GetTypeByPos(int idx)
        {
            return _pieces[idx].Type;
        }

    }
}
