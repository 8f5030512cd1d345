/*
 * Tracks session state for the chess apps and maps users to colors, seats and slots. During
 * GamePlay, RegisterFlow hooks the server responses. Create, join and view responses switch the
 * container into a state that flows into gameplay and ask the players and board parts to refresh.
 * A view response also replays the stored actions, and YourPieces and GameEnd toggle
 * Session.IsPlaying. The static Current points at the instance constructed last.
 */
namespace CoTuong
{
    using System;
    using System.Collections.Generic;
    using Games.Base;
    using Games.Base.Data;
    using Games.Base.Messages;
    using CoTuong.Messages;
    using Games.Base.Flow;
    using Games.Base.UserPanel;

    public class CoTuongState : BaseState
    {
        public static CoTuongState Current;

        public CoTuongState(int app) : base(app)
        {
            Current = this;
        }

        /// <summary>
        /// True only when the running application is the CoUp app; it is read from Global on each
        /// access.
        /// </summary>
        public bool IsUp { get { return Global.Application == Games.CoUp; } }

        public User Opponent
        {
            get
            {
                // A negative MySlot means no seat and so no opponent. Otherwise the opponent is
                // the first non-null user whose id differs from ours.
                if (Global.MySlot < 0) return null;
                foreach (var user in Session.Users)
                {
                    if ((user != null) && (user.Id != Global.UserId))
                        return user;
                }
                return null;
            }
        }

        public CoTuongColor CurrentColor
        {
            get
            {
                // Slot 0 plays White and slot 1 plays Black. With no session, no users, or our id
                // in neither slot, the result falls back to White.
                if (Session != null && Session.Users != null)
                {
                    var users = Session.Users;
                    // ReSharper disable once SuspiciousTypeConversion.Global
                    if (users[0] != null && users[0].Id == Global.UserId) return CoTuongColor.White;
                    // ReSharper disable once SuspiciousTypeConversion.Global
                    if (users[1] != null && users[1].Id == Global.UserId) return CoTuongColor.Black;
                }

                return CoTuongColor.White;
            }
        }

        /// <summary>
        /// mau hien thi trang/den
        /// </summary>
        public CoTuongColor CurrentViewColor { get; set; }


        protected override void RegisterFlow()
        {
            base.RegisterFlow();

            During(GamePlay,
                When<CreateSessionResponse>().ThenUI(CreateSessionResponse),
                When<ViewSessionResponse>().ThenUI(ViewSessionResponse),
                When<JoinSessionResponse>().ThenUI(JoinSessionResponse),
                When<ViewerJoin>().ThenUI(ViewerJoin),
                When<StartGameResponse>().ThenUI(OnStartFail),
                When<YourPieces>().Then(OnStart),
                When<GameEnd>().Then(OnEnd));
        }

        private void OnStart(YourPieces obj)
        {
            if (Session != null)
            {
                Session.IsPlaying = true;
            }
        }

        private void OnEnd(GameEnd obj)
        {
            if (Session != null)
            {
                Session.IsPlaying = false;
            }
        }

        private void OnStartFail(StartGameResponse m)
        {

        }


        private void CreateSessionResponse(CreateSessionResponse m)
        {
            if (m.Error < 0) return;
            Container.State = "cotuong-created";
            Bus.Publish("players.update", null);
            Bus.Publish("banco.update", null);
        }

        private void JoinSessionResponse(JoinSessionResponse m)
        {
            if (m.Error < 0) return;
            // A join that arrives while already in gameplay keeps that state instead of stepping
            // back to cotuong-joined.
            if (Container.State.IsNot("cotuong-gameplay"))
            {
                Container.State = "cotuong-joined";
            }
            Bus.Publish("players.update", null);
            Bus.Publish("banco.update", null);
        }

        private void ViewerJoin(ViewerJoin m)
        {
            if (m.User.Id == Global.UserId)
            {
                Bus.Publish("tuna.player.changestate", PlayerState.Viewing);
            }
        }

        private void ViewSessionResponse(ViewSessionResponse m)
        {
            if (m.Error < 0) return;
            Container.State = "cotuong-view";
            Bus.Publish("players.update", null);
            Bus.Publish("banco.update", null);
            if (m.Actions != null && m.Actions.Count != 0)
            {
                this.RePlay(m.Actions);
            }
        }

        private void RePlay(List<GameAction> actions)
        {
            // GameStart and ChangeTurn messages are published as they are met, while moves are
            // gathered and published once as a batch after the loop; other types are skipped. For
            // [GameStart, Move, ChangeTurn, Move], YourPieces and CoTuongChangeTurn go out first,
            // then one replay.move carrying two moves.
            var moves = new List<ClientCoTuongMove>();
            for (int i = 0; i < actions.Count; i++)
            {
                var action = actions[i];
                var m = action.Message;
                switch (action.Type)
                {
                    case CoTuongActions.GameStart:
                        Bus.PublishMessage((YourPieces)m);
                        break;
                    case CoTuongActions.Move:
                        moves.Add(new ClientCoTuongMove((BaseCoTuongMove)m));
                        break;
                    case CoTuongActions.ChangeTurn:
                        Bus.PublishMessage((CoTuongChangeTurn)m);
                        break;
                }
                
            }
            if (moves.Count > 0) Bus.Publish("replay.move", moves);
        }

        public CoTuongColor GetColor(long id)
        {
            if (Session != null)
            {
                var users = Session.Users;
                // ReSharper disable once SuspiciousTypeConversion.Global
                if (users[0] != null && id == users[0].Id) return CoTuongColor.White;
                // ReSharper disable once SuspiciousTypeConversion.Global
                if (users[1] != null && id == users[1].Id) return CoTuongColor.Black;
            }

            // Unlike CurrentColor, an id in neither slot or a missing session gives None rather
            // than White.
            return CoTuongColor.None;
        }

        public int GetSeat(long userId)
        {
            // Our own seat is always 0. A seated player sees any other id at seat 1, while a
            // viewer (MySlot below 0) gets that user's slot among the open session's users.
            if (userId == Global.UserId) return 0;
            if (Global.MySlot < 0) return GetSlot(userId);
            return 1;
        }

        public int GetSlot(long userId)
        {
            var session = Global.OpenSession;
            if (session == null) return -1;
            // n counts only non-null users, so empty seats are skipped: with Users [null, A, B], A
            // gives 0 and B gives 1. An absent id or no open session gives -1.
            var n = 0;
            for (int i = 0; i < session.Users.Length; i++)
            {
                // ReSharper disable once SuspiciousTypeConversion.Global
                if (session.Users[i] != null)
                {
                    if (session.Users[i].Id == userId)
                    {
                        return n;
                    }
                    n++;
                }
            }
            return -1;
        }

        public int MoveTime(int idx1, int idx2)
        {
            var columns = Math.Abs(idx1 % 9 - idx2 % 9);
            var rows = Math.Abs(idx1 / 9 - idx2 / 9);
            // Indexes run nine per row, so index % 9 is the column and index / 9 is the row. The
            // straight-line distance is truncated to whole cells. For example, 0 to 40 spans 4
            // columns and 4 rows, sqrt(32) ≈ 5.66 → 5, which gives 250 + 5 * 30 = 400.
            var cells = (int)Math.Sqrt(columns * columns + rows * rows);
            return 250 + cells * 30;
        }
	}
}
