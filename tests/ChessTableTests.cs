/*
 * Checks how the chess table is wired and played: the serializer schemas, the module's state flow,
 * entering a session, replay for viewers, board layout, moves and move suggestions. The board read
 * through BanCo.Instance.Pieces is indexed row by row, 9 cells to a row and 10 rows, so index =
 * row * 9 + column. For example, 85 is row 9, column 4. Most tests start the app through App or
 * Table, publish server messages on the bus, advance the UI loop and then read the board, the
 * container state or the console output.
 */
using System.Collections.Generic;
using System.Linq;
using CoTuong;
using CoTuong.Components;
using CoTuong.Messages;
using CoTuong.Parts;
using Games.Base;
using Games.Base.Chat;
using Games.Base.Messages;
using Xunit;
using Zero.Bus;
using Zero.Core.Kernel;
using Zero.Core.Serialization;
using Zero.Games.Engine;
using Zero.Games.Engine.Components;

namespace Talvavik.Tests
{
    public class ChessTableTests
    {
        [Fact]
        public void Module_registers_the_message_schemas_at_their_ids_and_tags()
        {
            App.Start();
            var cs = App.Get<CompactSerializer>();
            // Schema 80 lists its field names in tag order, and the same Schema object is found by
            // its type and by its id.
            Assert.Equal(new[] { "Winner", "IsDraw", "RequestDraw", "Users", "Experiences", "Quitters", "Money" },
                cs.Get(80).Fields.Values);
            Assert.Same(cs.Get(typeof(ChineseChessGameResult)), cs.Get(80));
            Assert.Equal(new[] { "Error", "Text", "FromIndex", "ToIndex", "MovedPiece", "EatenPiece" }, cs.Get(802).Fields.Values);
            Assert.Equal("UserId", cs.Get(813).Fields[3]);
            Assert.Equal("Message", cs.Get(816).Fields[1]);
            // Each id from 800 to 816 has a schema.
            for (var id = 800; id <= 816; id++)
                Assert.NotNull(cs.Get(id));
        }

        [Fact]
        public void CoUp_module_registers_the_same_flows_and_scene()
        {
            // Start is still needed so that the console is captured for the scene log.
            App.Start();
            // This second kernel is configured by hand with the four singletons the modules rely
            // on, plus the chat and CoUp modules. The stub's Container.Instance now points to it.
            var k = new StandardKernel();
            k.Configure(new InlineModule(m =>
            {
                m.Bind<IBus, Bus>().InSingletonScope();
                m.Bind<IComponentContainer, ComponentContainer>().InSingletonScope();
                m.Bind<ITextureManager, TextureManager>().InSingletonScope();
                m.Bind<CompactSerializer, CompactSerializer>().InSingletonScope();
            }), new ChatModule(), new CoUpModule());
            var c = k.Get<IComponentContainer>();
            foreach (var evt in new[] { "cotuong-created", "cotuong-joined", "cotuong-view" })
            {
                // Setting the state to any of the three entry events leaves the container in
                // cotuong-gameplay.
                c.State = evt;
                Assert.Equal("cotuong-gameplay", c.State);
            }
            Assert.Contains("scene CoTuongScene created", App.Output);
        }

        [Fact]
        public void Session_responses_enter_the_table_only_for_the_running_variant()
        {
            App.Start();
            Global.UserId = Table.Me;
            var session = Table.Session(Table.Me, Table.Opp);
            // With no chess app running, a valid create response keeps the app at home.
            App.Bus.PublishMessage(new CreateSessionResponse { Session = session, Slot = 0 });
            UiLoop.Advance(10);
            Assert.Equal("home", App.Container.State);

            Global.Application = Games.Base.Games.CoTuong;
            // A response with an error changes no state and sets no session.
            App.Bus.PublishMessage(new CreateSessionResponse { Error = -1, Session = session, Slot = 0 });
            UiLoop.Advance(10);
            Assert.Equal("home", App.Container.State);
            Assert.Null(Global.OpenSession);

            App.Bus.PublishMessage(new CreateSessionResponse { Session = session, Slot = 0 });
            UiLoop.Advance(10);
            Assert.Equal("cotuong-gameplay", App.Container.State);
            Assert.Same(session, Global.OpenSession);
            // Splitting on the log line gives one more part than there are matches, so this
            // asserts that the scene was created exactly once.
            Assert.Equal(1, App.Output.Split("scene CoTuongScene created").Length - 1);
            // With Me in slot 0, Me's Tuong sits at index 85, row 9, column 4.
            Assert.Equal(BlockType.Tuong, Table.At(85));

            // A join response that arrives while already at the table does not go through
            // cotuong-joined again.
            App.Bus.PublishMessage(new JoinSessionResponse { Session = session, Slot = 0 });
            UiLoop.Advance(10);
            Assert.DoesNotContain("state cotuong-joined", App.Output);

            Table.Start();
            Assert.True(BaseState.Current.IsPlaying);
            App.Bus.PublishMessage(new GameEnd { Result = new ChineseChessGameResult { Winner = 0 } });
            // IsPlaying turns false as soon as GameEnd is published, without advancing the loop.
            Assert.False(BaseState.Current.IsPlaying);
        }

        [Fact]
        public void Join_from_home_enters_the_table()
        {
            App.Start();
            Global.UserId = Table.Me;
            Global.Application = Games.Base.Games.CoUp;
            App.Bus.PublishMessage(new JoinSessionResponse { Session = Table.Session(Table.Opp, Table.Me), Slot = 1 });
            UiLoop.Advance(10);
            // From home, a join response passes through cotuong-joined into gameplay and records
            // the slot that came with it.
            Assert.Contains("state cotuong-joined -> cotuong-gameplay", App.Output);
            Assert.Equal(1, Global.MySlot);
        }

        [Fact]
        public void Viewer_replays_the_recorded_game_and_cannot_move()
        {
            App.Start();
            // User 9 is not seated in the session, so the app opens it as a viewer.
            Global.UserId = 9;
            Global.Application = Games.Base.Games.CoTuong;
            object changed = null;
            App.Bus.Subcribe("tuna.player.changestate", o => changed = o);
            // These are the recorded actions that the view response replays, in order.
            var actions = new List<GameAction>
            {
                new CoTuongGameStartAction { Message = new YourPieces() },
                new CoTuongMoveAction { Message = new ServerCoTuongMove { SenderId = Table.Me, FromIndex = 64, ToIndex = 67, MovedPiece = 5, Error = CoTuongGameError.InvalidMove } },
                new CoTuongChangeTurnAction { Message = new CoTuongChangeTurn { UserId = Table.Opp } },
                new CoTuongMoveAction { Message = new ServerCoTuongMove { SenderId = Table.Opp, FromIndex = 19, ToIndex = 22, MovedPiece = 5 } },
            };
            App.Bus.PublishMessage(new ViewSessionResponse { Session = Table.Session(Table.Me, Table.Opp), Actions = actions });
            UiLoop.Advance(1000);
            Assert.Equal("cotuong-gameplay", App.Container.State);
            Assert.True(BaseState.Current.IsViewer);
            // The first recorded move carries InvalidMove, so the Phao stays at 64, and the replay
            // shows no toast for it. Opp's recorded move from 19 to 22 is applied without
            // mirroring.
            Assert.Equal(BlockType.Phao, Table.At(64));
            Assert.Equal(BlockType.Empty, Table.At(19));
            Assert.Equal(BlockType.PhaoDen, Table.At(22));
            Assert.DoesNotContain("toast", App.Output);

            App.Bus.PublishMessage(new ViewerJoin { User = Table.User(9) });
            UiLoop.Advance(0);
            Assert.Equal(PlayerState.Viewing, changed);

            // A viewer's tap does not select the piece.
            Table.Tap(70);
            Assert.Equal(PieceState.Normal, BanCo.Instance.Pieces[70].State);
        }

        [Fact]
        public void Pieces_are_laid_out_with_this_users_colour_at_the_bottom()
        {
            // Slot 1 puts this user's colour at the bottom, so TuongDen is at 85 and Tuong is at
            // 4. All 32 pieces are placed.
            Table.Enter(slot: 1);
            Table.Start();
            Assert.Equal(BlockType.TuongDen, Table.At(85));
            Assert.Equal(BlockType.Tuong, Table.At(4));
            Assert.Equal(BlockType.PhaoDen, Table.At(70));
            Assert.Equal(32, BanCo.Instance.Pieces.Count(p => p.Type != BlockType.Empty));

            Table.Enter(Games.Base.Games.CoUp);
            Table.Start();
            Assert.Equal(BlockType.Tuong, Table.At(85));
            var drawn = App.Render().Drawn;
            // Face takes the last drawing at a piece's position, so it returns the image drawn on
            // top.
            string Face(int i) => drawn.Last(d => d.At.Equals(BanCo.Instance.PiecesPos()[i])).What;
            string Image(BlockType t) => TextureHelper.Current.GetTextureByType(t).Name;
            Assert.Equal(Image(BlockType.Tuong), Face(85));
            Assert.Equal(Image(BlockType.TuongDen), Face(4));
            // In CoUp, only the two Tuong pieces show their own images. The other pieces sampled
            // here, from both sides, are drawn with the Up image.
            Assert.All(new[] { 0, 19, 27, 86, 70, 54 }, i => Assert.Equal(Image(BlockType.Up), Face(i)));
        }

        [Fact]
        public void Tapping_selects_then_moves_on_turn_and_the_response_moves_the_piece()
        {
            Table.Enter();
            App.Bus.PublishMessage(new YourPieces());
            UiLoop.Advance(10);
            // The first tap selects the piece at 70 and marks 67 as a Suggest cell.
            Table.Tap(70);
            Assert.Equal(PieceState.Selected, BanCo.Instance.Pieces[70].State);
            Assert.Equal(BlockType.Suggest, Table.At(67));
            // Tapping a suggested cell outside this user's turn only shows a toast and sends
            // nothing.
            Table.Tap(67);
            Assert.Contains("toast: Chưa đến lượt đánh của bạn", App.Output);
            Assert.Null(App.Sent<ClientCoTuongMove>());

            App.Bus.PublishMessage(new YourCoTuongTurn { RemainTime = 900, TimePerTurn = 120 });
            UiLoop.Advance(10);
            Table.Tap(67);
            var sent = App.Sent<ClientCoTuongMove>();
            Assert.Equal((70, 67), (sent.FromIndex, sent.ToIndex));

            App.Bus.PublishMessage(new CoTuongMoveResponse { FromIndex = 70, ToIndex = 67, MovedPiece = 5 });
            // While the move plays, both cells read Empty. Only after MoveTime for the 70 to 67
            // move does the Phao land at 67, marked Lastmove.
            UiLoop.Advance(0);
            Assert.Equal(BlockType.Empty, Table.At(70));
            Assert.Equal(BlockType.Empty, Table.At(67));
            UiLoop.Advance(CoTuongState.Current.MoveTime(70, 67));
            Assert.Equal(BlockType.Phao, Table.At(67));
            Assert.Equal(PieceState.Lastmove, BanCo.Instance.Pieces[67].State);
        }

        [Fact]
        public void Black_sends_mirrored_indices()
        {
            Table.Enter(slot: 1);
            Table.Start();
            Table.Tap(70);
            Table.Tap(67);
            var sent = App.Sent<ClientCoTuongMove>();
            // Black sends indices mirrored as 89 minus the index, so 70 becomes 19 and 67 becomes
            // 22.
            Assert.Equal((19, 22), (sent.FromIndex, sent.ToIndex));
        }

        [Fact]
        public void Move_errors_toast_and_check_shows_the_banner()
        {
            Table.Enter();
            Table.Start();
            // An InvalidMove response gives a toast and leaves the piece at 70.
            App.Bus.PublishMessage(new CoTuongMoveResponse { FromIndex = 70, ToIndex = 67, MovedPiece = 5, Error = CoTuongGameError.InvalidMove });
            UiLoop.Advance(1000);
            Assert.Contains("toast: Đi sai luật rồi! :|", App.Output);
            Assert.Equal(BlockType.Phao, Table.At(70));

            // A CheckMate response shows the check banner, and the move is still applied.
            App.Bus.PublishMessage(new CoTuongMoveResponse { FromIndex = 70, ToIndex = 67, MovedPiece = 5, Error = CoTuongGameError.CheckMate });
            UiLoop.Advance(1000);
            Assert.Contains("chieu shown", App.Output);
            Assert.Equal(BlockType.Phao, Table.At(67));

            foreach (var (code, text) in new[] { (CoTuongGameError.StillBeingCheckedMate, "Đang bị chiếu! :-ss"),
                         (CoTuongGameError.MoveToDie, "Đi vào chỗ chết! >:)"), (CoTuongGameError.GeneralCanNotFaceEachOther, "Không được lộ mặt tướng!") })
            {
                // Each of these three errors on a ClientCoTuongMove gives its own toast.
                App.Bus.PublishMessage(new ClientCoTuongMove { FromIndex = 0, ToIndex = 9, Error = code });
                UiLoop.Advance(10);
                Assert.Contains("toast: " + text, App.Output);
            }
        }

        [Fact]
        public void Opponent_moves_play_in_arrival_order()
        {
            Table.Enter();
            Table.Start();
            // The second move starts at 22, where the first move ends. The final board, with 19
            // and 22 empty and the piece at 49, holds only if the moves play one after the other
            // in the order they arrived.
            App.Bus.PublishMessage(new ClientCoTuongMove { SenderId = Table.Opp, FromIndex = 19, ToIndex = 22, MovedPiece = 5 });
            App.Bus.PublishMessage(new ClientCoTuongMove { SenderId = Table.Opp, FromIndex = 22, ToIndex = 49, MovedPiece = 5 });
            UiLoop.Advance(2000);
            Assert.Equal(BlockType.Empty, Table.At(19));
            Assert.Equal(BlockType.Empty, Table.At(22));
            Assert.Equal(BlockType.PhaoDen, Table.At(49));
        }

        /// <summary>
        /// Suggestions are sorted so that they can be compared with fixed lists.
        /// </summary>
        static List<int> Suggest(int pos, bool isUp = false) =>
            CotuongHelper.SuggestMoves(BanCo.Instance, pos, isUp).OrderBy(i => i).ToList();

        [Fact]
        public void Suggestions_follow_each_pieces_rules()
        {
            Table.Enter();
            Table.Start();
            Assert.Equal(new[] { 76 }, Suggest(85));                // king: one step, inside the palace
            Assert.Equal(new[] { 76 }, Suggest(86));                // mandarin: diagonal, inside the palace
            Assert.Equal(new[] { 76, 78 }, Suggest(86, true));      // CoUp mandarin: anywhere
            Assert.Equal(new[] { 67, 71 }, Suggest(87));            // elephant: two diagonal, eyes free
            Assert.Equal(new[] { 69, 71 }, Suggest(88));            // horse: the leg at 87 blocks 77
            Assert.Equal(new[] { 63, 72 }, Suggest(81));            // chariot: slides until its own soldier
            // From 64 the column is free up to 28. The PhaoDen at 19 is the screen, so 1 is the
            // capture.
            Assert.Equal(new[] { 1, 28, 37, 46, 55, 63, 65, 66, 67, 68, 69, 73 }, Suggest(64)); // cannon: captures over one screen
            Assert.Equal(new[] { 49 }, Suggest(58));                // soldier before the river: forward only

            var b = BanCo.Instance.Pieces;
            // b is the live board, so the pieces placed from here on are what SuggestMoves sees.
            foreach (var p in b) p.Type = BlockType.Empty;
            b[22].Type = BlockType.Tot;
            Assert.Equal(new[] { 13, 21, 23 }, Suggest(22));        // soldier across the river: sideways too
            b[49].Type = BlockType.Tinh;
            b[29].Type = BlockType.TotDen;
            b[41].Type = BlockType.Xe;
            // From 49 (row 5, column 4), the two-step diagonals downward are 65 and 69. The upward
            // ones are 33 and 29. In CoUp, the upward move to 29 captures the TotDen there, and 33
            // is cut off because its eye, 41, holds a Xe.
            Assert.Equal(new[] { 65, 69 }, Suggest(49));            // elephant stays home
            Assert.Equal(new[] { 29, 65, 69 }, Suggest(49, true));  // CoUp elephant crosses; 33 blocked at the eye
            b[45].Type = BlockType.Xe;
            b[0].Type = BlockType.XeDen;
            // The Xe at 45 (row 5, column 0) runs up the column to the XeDen at 0 and captures it,
            // and down to 81. To the right it stops at 48, in front of the Tinh at 49.
            Assert.Equal(new[] { 0, 9, 18, 27, 36, 46, 47, 48, 54, 63, 72, 81 }, Suggest(45)); // chariot: captures the first enemy
        }
    }
}
