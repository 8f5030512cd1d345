/*
 * Scripts the basic xiangqi tutorial. Enqueue builds hand steps for joining, starting, selecting
 * and moving pieces. Each scripted player move taps the shared board, publishes move and turn
 * messages built from the board's current piece types, and then replays the next opponent move.
 * Five player moves and four opponent moves are scripted, so the last player move gets only a turn
 * change with no opponent reply.
 */
using System.Collections.Generic;
using Games.Base;
using Games.Base.Messages;
using Games.Base.Tutorial;
using Zero.Bus;
using Zero.Core.Kernel;
using Zero.Games.Engine;
using CoTuong.Messages;
namespace CoTuong.Tutorial
{
public class CoTutCoBan : TutorialController
{
    /// <summary>
    /// Opponent moves, replayed one per player move by OpponentMove; when empty, turn still passes
    /// with a fixed remaining time.
    /// </summary>
    Queue<MoveDt> _opponentMoves = new Queue<MoveDt>();
    /// <summary>
    /// Player moves, dequeued one per SelectMove call while the steps are built.
    /// </summary>
    Queue<MoveDt> _yourMoves = new Queue<MoveDt>();
    List<Vector2> _piecesPos = new List<Vector2>();
    public CoTutCoBan(TutorialLayout view, IBus bus) : base(view, bus)
    {
        // BanCo.Instance must already be set by the board's constructor; otherwise this line
        // throws.
        _piecesPos = Parts.BanCo.Instance.PiecesPos();
    }
    /// <summary>
    /// Refills both queues from scratch, so every run of the tutorial starts from the same script.
    /// </summary>
    void EnqueueMoves()
    {
        _yourMoves = new Queue<MoveDt>();
        _opponentMoves = new Queue<MoveDt>();
        _yourMoves.Enqueue(new MoveDt(64, 67, 600 ));
        _yourMoves.Enqueue(new MoveDt(82, 65, 600 ));
        _yourMoves.Enqueue(new MoveDt(67, 31, 600,true));
        _yourMoves.Enqueue(new MoveDt(83, 67, 600));
        _yourMoves.Enqueue(new MoveDt(81, 72, 600));
        _opponentMoves.Enqueue(new MoveDt(19, 22, 900));
        _opponentMoves.Enqueue(new MoveDt(1, 20, 897));
        _opponentMoves.Enqueue(new MoveDt(20, 31, 894));
        _opponentMoves.Enqueue(new MoveDt(0, 1, 891));
    }

    protected override void OnShow(object m)
    {
            // Other tutorial types are ignored.
            if ((TutorialType) m == TutorialType.CoTuongCoBan)
            {
                base.OnShow(m);
                OnBegin();
            }
        }

    protected override void Enqueue()
    {
		EnqueueMoves ();
        base.Enqueue();
        // Steps added by the base call are discarded; only the steps below run, in this order.
        Queue.Clear();
        Queue.Enqueue(new HandData("Join", "Nhấn vào đây để ngồi vào bàn chơi",new Vector2(850,130),() =>
        {
            OnJoin();
        }));
        Queue.Enqueue(new HandData("Start", "Nhấn vào đây để bắt đầu ván chơi", new Vector2(450, 150), OnStart));
        Queue.Enqueue(new HandData("Select", "Chạm vào quân cờ để chọn quân đó", _piecesPos[81],()=> OnSelect(81),1000));
        // Five calls match the five scripted player moves; the third one gets the capture hint
        // text.
        SelectMove(700);
        SelectMove();
        SelectMove(4000,true);
        SelectMove();
        SelectMove();
        Queue.Enqueue(new HandData("Draw", "Chọn 'Xin Hòa' nếu muốn hòa cờ với đối thủ",  new Vector2(850,500), OnDraw, 1000));
    }

    /// <summary>
    /// Adds a Select step then a Move step for the next scripted move. The Move step captures move,
    /// so the closure sends the dequeued move even if the queue changes later.
    /// </summary>
    void SelectMove(int delay = 4000,bool eat=false)
    {
        if (_yourMoves.Count == 0)
        {
            return;
        }

        var move = _yourMoves.Dequeue();
        var guide = eat ? "Chạm vào quân của đối thủ để ăn" : "Chạm vào nơi được gợi ý để đánh quân đã chọn";
        Queue.Enqueue(new HandData("Select", "Chạm vào quân cờ để chọn quân đó", _piecesPos[move.F], () => OnSelect(move.F),delay));
        Queue.Enqueue(new HandData("Move", guide, _piecesPos[move.T], () => OnMove(move),500));
    }
    void OnStart()
    {
        PublishMessage(new YourPieces());
        // The player moves first, with 900 as the remaining time.
        OnYourTurn(900);
    }
    void OnYourTurn(int time)
    {
        PublishMessage(new YourCoTuongTurn
        {
            TimePerTurn = 120,
            RemainTime = time
        });
    }
    void OnSelect(int idx)
    {
        Parts.BanCo.Instance.PieceTap(idx);
    }
    /// <summary>
    /// Taps the target, then reports the move with both types read from the board at that moment.
    /// The next opponent move follows, using this move's time.
    /// </summary>
    void OnMove(MoveDt p)
    {
        Parts.BanCo.Instance.PieceTap(p.T);
        PublishMessage(new CoTuongMoveResponse
        {
            FromIndex = p.F,
            ToIndex=p.T,
            EatenPiece=(int)Parts.BanCo.Instance.Pieces[p.T].Type,
            MovedPiece = (int)Parts.BanCo.Instance.Pieces[p.F].Type,
            Error= p.Chieu?CoTuongGameError.CheckMate:0
        }
			);
        OpponentMove(p.Time);
    }
    void OpponentMove(int time)
    {
        // Example: after the fourth player move this queue is empty, so the fifth move only
        // changes turn with 891 left and sends no new turn message to the player.
        if (_opponentMoves.Count == 0)
        {
            PublishMessage(new CoTuongChangeTurn
            {
                UserId = User.Id,
                TimePerTurn = 120,
                RemainTime = 891
            });
            return;
        }
        var move = _opponentMoves.Dequeue();
        PublishMessage(new CoTuongChangeTurn
        {
            UserId = User.Id,
            TimePerTurn = 120,
            RemainTime = move.Time
        });
        // Subtracting 10 maps a type onto the other side, as in ResetPieces.
        var eatenPiece = (int)Parts.BanCo.Instance.Pieces[move.T].Type - 10;
        var movedPiece = (int)Parts.BanCo.Instance.Pieces[move.F].Type - 10;
        PublishMessage(new ClientCoTuongMove
        {
            FromIndex=move.F,
            ToIndex = move.T,
            EatenPiece=eatenPiece,
            MovedPiece=movedPiece
        },3000);
        // The player's turn message carries the time of the player move that triggered this call.
        OnYourTurn(time);
    }
    void OnDraw()
    {
        Platform.Confirm("Xin Hòa", "Bạn có chắc muốn hòa cờ với đối thủ",OnDrawResponse);
    }
    /// <summary>
    /// Declining does nothing. Accepting publishes a drawn GameEnd and then runs OnExit through the
    /// worker.
    /// </summary>
    void OnDrawResponse(bool b)
    {
        if (!b) return;
        var result = new ChineseChessGameResult { IsDraw = true };
        PublishMessage(new GameEnd{Result = result},500);
        Global.Kernel.Get<IWorker>().Run(()=>OnExit(),3500);
    }
}
}
