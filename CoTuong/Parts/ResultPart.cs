/*
 * Shows the end-of-game banner: a win, lose or draw image centered on a 960x640 screen, or for a
 * viewer a toast naming the winner. The three banners are created in Load and added to the parent
 * rather than to this part, they grow from zero to full size when shown, and the YourPieces
 * message at the next game start hides them again. It reacts to GameEnd only while the CoTuong or
 * CoUp application runs, and expects the result to be a ChineseChessGameResult.
 */
using Games.Base;
using Games.Base.Components;
using Games.Base.Messages;
using Zero.Bus;
using Zero.Core.Kernel;
using Zero.Games.Engine;
using Zero.Games.Engine.Components;
using Zero.Games.Engine.Resource;
using CoTuong.Messages;

namespace CoTuong.Parts
{
    public class ResultPart : BasePart
    {
        readonly IBus _bus;
        readonly ITextureManager _textureManager;
        TransactionReason _draw;
        Vector2 _drawSize;
        TransactionReason _lose;
        Vector2 _loseSize;
        TransactionReason _win;
        Vector2 _winSize;

        public ResultPart(ITextureManager textureManager, IBus bus)
        {
            _textureManager = textureManager;
            _bus = bus;

            _bus.SubcribeUI<GameEnd>(OnGameEnd);
            _bus.SubcribeUI<YourPieces>(OnClear);
        }

        void OnClear(YourPieces obj)
        {
            HideAll();
        }

        public override void Load()
        {
            base.Load();
            AddTransactionReason("win", out _win, out _winSize);
            AddTransactionReason("lose", out _lose, out _loseSize);
            AddTransactionReason("draw", out _draw, out _drawSize);
        }

        /// <summary>
        /// Centers the texture: a 400x200 image is placed at (280, 220). Parent must exist when
        /// Load runs, since the banner is added to it.
        /// </summary>
        void AddTransactionReason(string textureName, out TransactionReason bt, out Vector2 size)
        {
            var texture = _textureManager.Load(textureName);
            size = texture.Size;
            var pos = (new Vector2(960, 640) - size)/2;

            bt = new TransactionReason(texture)
                     {
                         Pos = pos,
                         Size = texture.Size
                     };
            Parent.Add(bt);
        }

        void OnGameEnd(GameEnd obj)
        {
            if (Global.Application != Games.Base.Games.CoTuong &&
                Global.Application != Games.Base.Games.CoUp)
                return;
            ShowResult((ChineseChessGameResult) obj.Result);
        }

        void ShowResult(ChineseChessGameResult result)
        {
            // Winner is used as a slot index into the session users and compared with this
            // client's slot.
            var winner = result.Winner;
            if (result.IsDraw)
            {
                _draw.ZeroToSize(_drawSize, new Vector2(960, 640));
            }
            else
            {
                // The name stays empty when there is no session or the winner's slot is empty.
                if (BaseState.Current.IsViewer)
                {
                    var userNameWin = "";
                    if (Global.OpenSession != null)
                    {
                        var users = Global.OpenSession.Users;
                        if (users[winner] != null)
                            userNameWin = users[winner].UserName;
                    }
                    Platform.Toast(userNameWin + " đã thắng", false);
                }else if (Global.MySlot == winner)
                {
                    _win.ZeroToSize(_winSize, new Vector2(960, 640));
                }
                else
                {
                    _lose.ZeroToSize(_loseSize, new Vector2(960, 640));
                }
            }
        }

        /// <summary>
        /// Load must have run, since it creates the three banners.
        /// </summary>
        public void HideAll()
        {
            _win.Visible = false;
            _lose.Visible = false;
            _draw.Visible = false;
        }
    }
}
