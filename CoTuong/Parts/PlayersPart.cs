/*
 * Manages the two seat panels and their countdown clocks for both Chinese-chess applications. A
 * user's seat comes from CoTuongState.GetSeat; Update rebuilds both panels from the open session's
 * user list and asks the server for those users' money, and the money reply stores the amounts and
 * redraws the panels. Turn messages stop every timer and then start the bar and clock of the
 * player to move, while leaving, standing up and game end stop timers or empty seats. The session,
 * money and game-end handlers run only while the CoTuong or CoUp application is active.
 */
using System;
using System.Collections.Generic;
using CoTuong.Components;
using CoTuong.Messages;
using Games.Base;
using Games.Base.Components;
using Games.Base.Extensions;
using Games.Base.Messages;
using Zero.Bus;
using Zero.Core.Kernel;
using Zero.Games.Engine;
using Zero.Games.Engine.Components;
using Zero.Games.Engine.Transforms;


namespace CoTuong.Parts
{
    public class PlayersPart : BasePart
    {
        readonly IBus _bus;
        readonly List<CountDownClock> _clocks;
        readonly CoTuongConstant _const;
        readonly List<BasePlayer> _players;
        readonly ITextureManager _textureManager;

        /// <summary>
        /// Seats 0 and 1; also the bound used in money updates.
        /// </summary>
        const int MaxPlayer = 2;

        public PlayersPart(ITextureManager textureManager, IBus bus)
        {
            _textureManager = textureManager;
            _const = CoTuongConstant.Current;
            _players = new List<BasePlayer>();
            _clocks = new List<CountDownClock>();
            _bus = bus;

            _bus.SubcribeUI<YourCoTuongTurn>(OnYourTurn);
            _bus.SubcribeUI<CoTuongChangeTurn>(OnChangeTurn);
            _bus.SubcribeUI<YourPieces>(OnYourPieces);
            Func<bool> filter = () => Global.Application == Games.Base.Games.CoTuong ||
                                      Global.Application == Games.Base.Games.CoUp;
            _bus.SubcribeUIWithFilter<GameEnd>(OnGameEnd, filter);
            _bus.SubcribeUIWithFilter<PlayerJoinOpenSession>(OnPlayerJoinOpenSession, filter);
            _bus.SubcribeUIWithFilter<ClientLeaveOpenSession>(OnClientLeaveOpenSession, filter);
            _bus.SubcribeUIWithFilter<ClientLeavePlaySession>(OnClientLeavePlaySession, filter);
            _bus.SubcribeUIWithFilter<ClientStandUp>(OnClientStandUp, filter);
            _bus.SubcribeUIWithFilter<UsersMoneyResponse>(OnUpdateMoney, filter);
            _bus.SubcribeUI("players.update", Update);
        }

        public override void Load()
        {
            base.Load();

            var tex1 = _textureManager.Load("clock1");
            var tex2 = _textureManager.Load("clock2");

            // Seat 0 uses clock1 and seat 1 clock2, and both clocks take clock1's size.
            for (var i = 0; i < MaxPlayer; i++)
            {
                var p = new BasePlayer(_textureManager)
                            {
                                Pos = _const.PlayerPos[i],
                                Size = _const.PlayerSize,
                                Id = "player" + i,
                                Seat = i
                            };
               
                var clock = new CountDownClock(i == 0 ? tex1 : tex2)
                                {
                                    Size = tex1.Size,
                                    Pos = CoTuongConstant.Current.TimePos[i],
                                    Seat = i
                                };

                Add(p);
                Add(clock);

                _players.Add(p);
                _clocks.Add(clock);
            }
        }

        /// <summary>
        /// A new game's pieces message rebuilds the panels like any session change.
        /// </summary>
        void OnYourPieces(YourPieces m)
        {
            Update(m);
        }

        /// <summary>
        /// Empties both panels and stops and resets every clock before Update refills them.
        /// </summary>
        void Clear()
        {
            _players.For(c => c.Clear());
            StopAll(true);
        }

        void OnGameEnd(GameEnd obj)
        {
            StopAll();
            Update(obj);
        }

        /// <summary>
        /// With reset, each clock is also set back to 900; only Clear passes it.
        /// </summary>
        void StopAll(bool reset = false)
        {
            _players.For(c => c.StopTimebar());
            _clocks.For(c =>
                            {
                                c.Stop();
                                if (reset)
                                    c.Reset(900);
                            });
        }

        /// <summary>
        /// The local player's turn always drives the seat 0 bar and clock.
        /// </summary>
        void OnYourTurn(YourCoTuongTurn m)
        {
            // With clock time left the full TimePerTurn bar runs, at 0 or below the short one.
            // Example: RemainTime 0, TimePerTurn 60, ShortTimePerTurn 30 gives a bar of 30 and a
            // clock started at 0.
            var time = m.RemainTime > 0 ? m.TimePerTurn : m.ShortTimePerTurn;
            StopAll();
            _players[0].StartTimebar(time);
            _clocks[0].Start(m.RemainTime);
        }

        void OnChangeTurn(CoTuongChangeTurn m)
        {
            StopAll();

            var time = m.RemainTime > 0 ? m.TimePerTurn : m.ShortTimePerTurn;

            var seat = CoTuongState.Current.GetSeat(m.UserId);
            // Unseated users leave all timers stopped.
            if (seat < 0) return;
            _players[seat].StartTimebar(time);
            _clocks[seat].Start(m.RemainTime);
        }

        /// <summary>
        /// Clears only the first shown panel whose user has this id; hidden or empty panels are
        /// skipped.
        /// </summary>
        void HidePlayer(long id)
        {
            foreach (var p in _players)
            {
                if (!p.Show || p.Data == null || p.Data.Id != id)
                    continue;
                p.Clear();
                return;
            }
        }

        void OnClientLeaveOpenSession(ClientLeaveOpenSession m)
        {
            HidePlayer(m.SenderId);
        }

        void OnClientLeavePlaySession(ClientLeavePlaySession m)
        {
            HidePlayer(m.SenderId);
        }

        void OnClientStandUp(ClientStandUp m)
        {
            HidePlayer(m.SenderId);
        }

        /// <summary>
        /// The message is only a trigger and is not read. Users outside seats 0 and 1 get no panel
        /// and no money request, and when nobody is seated no request is sent.
        /// </summary>
        void Update(object obj)
        {
            Clear();
            if (Global.OpenSession == null)
                return;
            var users = Global.OpenSession.Users;
            if (users == null)
                return;

            var userIds = new List<long>();
            foreach (var m in users)
            {
                if (m == null) continue;
                //chọn đúng vị trí
                var seat = CoTuongState.Current.GetSeat(m.Id);
                if (seat < 0 || seat > 1) continue;

                var player = _players[seat];
                player.Visible = true;
                player.Data = m;
                // IsHost marks the open session's owner.
                player.IsHost = m.Id == Global.OpenSession.Owner;
                player.Show = true;
                
                userIds.Add(m.Id);
            }
            if (userIds.Count > 0)
                _bus.Send(new UsersMoneyRequest {UserIds = userIds});
        }

        /// <summary>
        /// Puts the new user in the first empty slot of the session's user array and then
        /// refreshes; if the array is full the user is not stored, but the panels are still
        /// rebuilt.
        /// </summary>
        void OnPlayerJoinOpenSession(PlayerJoinOpenSession m)
        {
            var user = m.User;
            var os = Global.OpenSession;
            if (user == null || os == null) return;
            //add player
            for (var i = 0; i < os.Users.Length; i++)
            {
                if (os.Users[i] != null) continue;
                os.Users[i] = user;
                break;
            }
            Update(m);
        }

        /// <summary>
        /// The amount at position i belongs to UserIds[i], and a missing amount counts as 0.
        /// Example: ids [7, 9] with Money [500] stores 500 for user 7 and 0 for user 9.
        /// </summary>
        void OnUpdateMoney(UsersMoneyResponse m)
        {
            if (Global.OpenSession == null) return;
            //update money
            var users = Global.OpenSession.Users;
            var ids = m.UserIds;
            for (var i = 0; i < ids.Count; i++)
            {
                var money = i < m.Money.Count ? m.Money[i] : 0;
                for (var j = 0; j < users.Length; j++)
                {
                    var user = users[j];
                    if (user == null || user.Id != ids[i]) continue;
                    if (user.Statistic == null)
                        user.Statistic = new UserStatistic();
                    user.Statistic.Money = money;

                    // update player
                    var seat = CoTuongState.Current.GetSeat(user.Id);
                    // Unseated users get their statistic updated but no panel redraw.
                    if (seat < 0 || seat >= MaxPlayer)
                        break;
                    // Reassigning Data runs ShowInfo, so the new money is drawn.
                    _players[seat].Data = user;
                    break;
                }
            }
        }
    }
}
