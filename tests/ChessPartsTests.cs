/*
 * Checks the parts drawn around the chess board: player cards, clocks and time bars,
 * captured-piece slots, result banners, the draw and surrender buttons, and the scene. Each test
 * starts a fresh app through App or Table, publishes server messages on the bus and advances the
 * UI loop in milliseconds. It then checks what a fresh render drew at fixed screen points, what
 * went out on the connection, or the toasts and confirms written to the captured console.
 * Platform.Answer answers the confirm that a button tap opened, and only an accepted confirm sends
 * a request.
 */
using System.Collections.Generic;
using System.Linq;
using CoTuong.Components;
using CoTuong.Messages;
using Games.Base;
using Games.Base.Data;
using Games.Base.Messages;
using Xunit;
using Zero.Games.Engine;

namespace Talvavik.Tests
{
    public class ChessPartsTests
    {
        /// <summary>
        /// These are the screen points where the seat 0 and seat 1 player cards and clocks are
        /// drawn.
        /// </summary>
        static readonly Vector2 Seat0 = new Vector2(6, 384), Seat1 = new Vector2(818, 80);
        static readonly Vector2 Clock0 = new Vector2(0, 336), Clock1 = new Vector2(809, 255);

        /// <summary>
        /// Every call renders anew and keeps only drawings placed exactly at that point, in draw
        /// order, with their alpha so that dimmed items can be told apart.
        /// </summary>
        static List<(string What, byte Alpha)> At(Vector2 at) =>
            App.Render().Drawn.Where(d => d.At.Equals(at)).Select(d => (d.What, d.Alpha)).ToList();

        static List<string> Names() => App.Render().Drawn.Select(d => d.What).ToList();

        /// <summary>
        /// Buttons are hit at x 820, three units below the y given. XinHoa and XinThua are the y
        /// values of the buttons drawn as xinhoa and xinthua.
        /// </summary>
        static void TapButton(int y) => App.Container.Tap(new Vector2(820, y + 3));
        const int XinHoa = 497, XinThua = 569;

        [Fact]
        public void Player_cards_show_the_table_and_its_money()
        {
            Table.Enter();
            UiLoop.Advance(10);
            // Entering the table asks the server for the money of both seated users, in slot
            // order.
            Assert.Equal(new long[] { Table.Me, Table.Opp }, App.Sent<UsersMoneyRequest>().UserIds);
            // Only one amount comes back. Me's 1500 is shown grouped as 1,500, and Opp, with no
            // matching amount, shows 0.
            App.Bus.PublishMessage(new UsersMoneyResponse { UserIds = new List<long> { Table.Me, Table.Opp }, Money = new List<long> { 1500 } });
            UiLoop.Advance(10);
            Assert.Equal(new[] { "me", "1,500" }, At(Seat0).Select(d => d.What));
            Assert.Equal(new[] { "opp", "0", "host" }, At(Seat1).Select(d => d.What));

            App.Bus.PublishMessage(new ClientLeaveOpenSession { SenderId = Table.Opp });
            UiLoop.Advance(10);
            Assert.Empty(At(Seat1));
            // The test empties slot 1 itself, and the join then fills it. User 7 is named opp
            // because Table.User names every id other than Me that way.
            Global.OpenSession.Users[1] = null;
            App.Bus.PublishMessage(new PlayerJoinOpenSession { User = Table.User(7) });
            UiLoop.Advance(10);
            Assert.Equal(7, Global.OpenSession.Users[1].Id);
            Assert.Equal("opp", At(Seat1)[0].What);

            // With no chess app running, the stand-up is not acted on and the card at seat 1
            // stays.
            Global.Application = 0;
            App.Bus.PublishMessage(new ClientStandUp { SenderId = 7 });
            UiLoop.Advance(10);
            Assert.NotEmpty(At(Seat1));
        }

        [Fact]
        public void A_viewer_sees_the_players_in_slot_order()
        {
            App.Start();
            Global.UserId = 9;
            Global.Application = Games.Base.Games.CoTuong;
            // Slot 0 is empty here, so Opp, in the first filled slot, gets Seat0 and Me gets
            // Seat1.
            var session = new OpenSession { Users = new[] { null, Table.User(Table.Opp), Table.User(Table.Me) } };
            App.Bus.PublishMessage(new ViewSessionResponse { Session = session });
            UiLoop.Advance(10);
            Assert.Equal("opp", At(Seat0)[0].What);
            Assert.Equal("me", At(Seat1)[0].What);
        }

        [Fact]
        public void Turns_run_the_clocks_and_time_bars_until_the_game_ends()
        {
            Table.Enter();
            var warned = 0;
            App.Bus.Subcribe("sound.warn.timeout", o => warned++);
            // With RemainTime 65, the clock shows 01:05 at once and 01:04 a second later.
            App.Bus.PublishMessage(new YourCoTuongTurn { RemainTime = 65, TimePerTurn = 20, ShortTimePerTurn = 10 });
            UiLoop.Advance(0);
            Assert.Contains(("01:05", (byte)255), At(Clock0));
            UiLoop.Advance(1000);
            Assert.Contains(("01:04", (byte)255), At(Clock0));
            UiLoop.Advance(13000);
            // The asserts put the timeout warning between 14 s and 15 s into this 20 s turn, when
            // about 5 s of the turn are left.
            Assert.Equal(0, warned);
            UiLoop.Advance(1000);
            Assert.Equal(1, warned);

            // This is now Opp's turn, with 2 s left, and the clock assertions after 5 s are worked
            // below.
            App.Bus.PublishMessage(new CoTuongChangeTurn { UserId = Table.Opp, RemainTime = 2, TimePerTurn = 6 });
            UiLoop.Advance(5000);
            // Opp's clock stops at 00:00 instead of going below zero after 5 s. Me's clock is
            // dimmed to alpha 150 and frozen at 00:50, which is 65 s less the 15 s Me's turn ran.
            // The opponent's turn raised no warning.
            Assert.Contains(("00:00", (byte)255), At(Clock1));
            Assert.Contains(("00:50", (byte)150), At(Clock0));
            Assert.Equal(1, warned);

            // RemainTime 0 with ShortTimePerTurn 8 warns within 3 s, which again leaves 5 s of the
            // turn.
            App.Bus.PublishMessage(new YourCoTuongTurn { RemainTime = 0, TimePerTurn = 20, ShortTimePerTurn = 8 });
            UiLoop.Advance(3000);
            Assert.Equal(2, warned);

            App.Bus.PublishMessage(new YourCoTuongTurn { RemainTime = 30, TimePerTurn = 20 });
            // The game ends in the same frame in which the 30 s turn starts. Twenty seconds later
            // no warning has come, and the clock reads 15:00, dimmed.
            App.Bus.PublishMessage(new GameEnd { Result = new ChineseChessGameResult() });
            UiLoop.Advance(20000);
            Assert.Equal(2, warned);
            Assert.Contains(("15:00", (byte)150), At(Clock0));
        }

        [Fact]
        public void Captured_pieces_fill_the_slots_by_type_in_CoUp()
        {
            Table.Enter(Games.Base.Games.CoUp);
            Table.Start();
            void Capture(int from, int to, int eaten)
            {
                App.Bus.PublishMessage(new CoTuongMoveResponse { FromIndex = from, ToIndex = to, MovedPiece = 5, EatenPiece = eaten });
                UiLoop.Advance(1000);
            }
            string Image(BlockType t) => TextureHelper.Current.GetTextureByType(t).Name;
            // The first two captures both have EatenPiece 5 and share one slot: the PhaoDen image
            // at (1, 220) with a count badge of 2 beside it. The single TotDen capture at (1, 282)
            // has no badge.
            Capture(70, 25, 5);
            Capture(64, 19, 5);
            Capture(25, 33, 7);
            Assert.Equal(new[] { Image(BlockType.PhaoDen) }, At(new Vector2(1, 220)).Select(d => d.What));
            Assert.Equal(new[] { "eat_piece_count", "2" }, At(new Vector2(29, 207)).Select(d => d.What));
            Assert.Equal(new[] { Image(BlockType.TotDen) }, At(new Vector2(1, 282)).Select(d => d.What));
            Assert.Empty(At(new Vector2(29, 269)));

            // A new YourPieces starts a new game and empties the capture slots.
            App.Bus.PublishMessage(new YourPieces());
            UiLoop.Advance(10);
            Assert.Empty(At(new Vector2(1, 220)));
        }

        [Fact]
        public void Results_show_win_lose_or_draw_and_a_viewer_gets_a_toast()
        {
            Table.Enter();
            Table.Start();
            // Me sits in slot 0, so Winner 0 shows the win banner. The next YourPieces removes it.
            App.Bus.PublishMessage(new GameEnd { Result = new ChineseChessGameResult { Winner = 0 } });
            UiLoop.Advance(10);
            Assert.Contains("win", Names());
            App.Bus.PublishMessage(new YourPieces());
            UiLoop.Advance(10);
            Assert.DoesNotContain("win", Names());
            // Both results are published before the loop advances, and both banners are then
            // drawn.
            App.Bus.PublishMessage(new GameEnd { Result = new ChineseChessGameResult { Winner = 1 } });
            App.Bus.PublishMessage(new GameEnd { Result = new ChineseChessGameResult { IsDraw = true } });
            UiLoop.Advance(10);
            Assert.Contains("lose", Names());
            Assert.Contains("draw", Names());

            // With no slot of its own, the app shows a toast naming the winner, here the slot 1
            // user opp.
            Global.MySlot = -1;
            App.Bus.PublishMessage(new GameEnd { Result = new ChineseChessGameResult { Winner = 1 } });
            UiLoop.Advance(10);
            Assert.Contains("toast: opp đã thắng", App.Output);
        }

        [Fact]
        public void Draw_offers_are_confirmed_and_limited_to_three_a_game()
        {
            Table.Enter();
            Table.Start();
            Assert.Contains("xinhoa", Names());
            // A declined confirm sends nothing and does not count toward the limit. The three
            // accepted offers that follow all go to Opp, and a fourth accepted offer sends
            // nothing.
            TapButton(XinHoa);
            Platform.Answer(false);
            for (var i = 0; i < 3; i++)
            {
                TapButton(XinHoa);
                Platform.Answer(true);
            }
            Assert.Equal(3, App.Connection.Sent.OfType<ClientCoTuongDrawRequest>().Count());
            Assert.Equal(Table.Opp, App.Sent<ClientCoTuongDrawRequest>().OpponentId);
            TapButton(XinHoa);
            Platform.Answer(true);
            Assert.Equal(3, App.Connection.Sent.OfType<ClientCoTuongDrawRequest>().Count());

            // Surrender is also confirmed first, then sent to the opponent.
            TapButton(XinThua);
            Platform.Answer(true);
            Assert.Equal(Table.Opp, App.Sent<ClientCoTuongSurrenderRequest>().OpponentId);

            // When the game ends, both buttons are removed.
            App.Bus.PublishMessage(new GameEnd { Result = new ChineseChessGameResult() });
            UiLoop.Advance(10);
            Assert.DoesNotContain("xinhoa", Names());
            Assert.DoesNotContain("xinthua", Names());
        }

        [Fact]
        public void Without_an_opponent_or_as_a_viewer_there_is_nothing_to_offer()
        {
            Table.Enter();
            // With slot 1 emptied before the game starts, taps on either button open no confirm at
            // all.
            Global.OpenSession.Users[1] = null;
            Table.Start();
            TapButton(XinHoa);
            TapButton(XinThua);
            Assert.DoesNotContain("confirm:", App.Output);

            // A viewer starting a new game gets no draw button.
            Global.MySlot = -1;
            App.Bus.PublishMessage(new YourPieces());
            UiLoop.Advance(10);
            Assert.DoesNotContain("xinhoa", Names());
        }

        [Fact]
        public void The_opponents_requests_and_the_responses()
        {
            Table.Enter();
            // A draw request from the opponent opens a confirm. Accepting it sends an agreeing
            // CoTuongDrawRequestConfirm to Opp, and a surrender request is answered the same way.
            App.Bus.PublishMessage(new ClientCoTuongDrawRequest());
            UiLoop.Advance(10);
            Platform.Answer(true);
            var confirm = App.Sent<CoTuongDrawRequestConfirm>();
            Assert.True(confirm.Agree);
            Assert.Equal(Table.Opp, confirm.OpponentId);
            App.Bus.PublishMessage(new ClientCoTuongSurrenderRequest { OpponentId = Table.Me });
            UiLoop.Advance(10);
            Platform.Answer(true);
            Assert.True(App.Sent<CoTuongSurrenderConfirm>().Agree);
            Assert.Equal(Table.Opp, App.Sent<CoTuongSurrenderConfirm>().OpponentId);

            App.Bus.PublishMessage(new CoTuongDrawResponse { Error = -1, Agree = true });
            App.Bus.PublishMessage(new CoTuongDrawResponse { Agree = true });
            App.Bus.PublishMessage(new CoTuongDrawResponse { Agree = false });
            App.Bus.PublishMessage(new CoTuongDrawRequestConfirmResponse { Error = -1 });
            App.Bus.PublishMessage(new CoTuongSurrenderConfirmResponse { Error = -1 });
            // Each of the three draw responses, including the failed one with Agree set, gives one
            // toast. The two confirm responses with Error -1 give none.
            UiLoop.Advance(10);
            var toasts = App.Output.Split('\n').Where(l => l.StartsWith("toast: ")).ToList();
            Assert.Equal(new[] { "toast: Lỗi", "toast: Hòa cờ", "toast: Đối thủ không đồng ý hòa cờ" }, toasts);
            // Confirm responses without an error add one toast each, which brings the count from 3
            // to 5.
            App.Bus.PublishMessage(new CoTuongDrawRequestConfirmResponse());
            App.Bus.PublishMessage(new CoTuongSurrenderConfirmResponse());
            UiLoop.Advance(10);
            Assert.Equal(5, App.Output.Split('\n').Count(l => l.StartsWith("toast: ")));
        }

        [Fact]
        public void Scene_draws_its_background_first_and_follows_the_running_chess_app()
        {
            Table.Enter();
            // The first item of a render is the background.
            Assert.Equal("cotuong_bg", App.Render().Drawn[0].What);
            // Switching to the other chess variant logs a bubble chat for app 112. Switching to
            // app 5, which is not a chess app, logs none.
            App.Bus.Publish("app.change", Games.Base.Games.CoUp);
            App.Bus.Publish("app.change", 5);
            UiLoop.Advance(10);
            Assert.Contains("bubble chat for app 112", App.Output);
            Assert.DoesNotContain("bubble chat for app 5", App.Output);
        }
    }
}
