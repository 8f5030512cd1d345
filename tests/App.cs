/*
 * Boots the app the way the host does and gives tests access to its services, with a Table helper
 * that seats this user at a two-player chess table through bus messages. App.Start resets the
 * shared globals and UI loop, captures the console, then creates and resumes MainActivity.
 * Table.Start, Tap and At read the board, so they come after Table.Enter. Parallel tests are
 * turned off for the assembly, since every test shares the globals, UI loop and console.
 */
using System;
using System.IO;
using System.Linq;
using CoTuong.Messages;
using CoTuong.Parts;
using Games.Base.Data;
using Games.Base.Messages;
using Games.Base;
using Games.Base.Tutorial;
using Talvavik;
using Xunit;
using Zero.Bus;
using Zero.Games.Engine;
using Zero.Games.Engine.Components;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Talvavik.Tests
{
    /// <summary>Starts the app as the example host does, with the console captured.</summary>
    static class App
    {
        /// <summary>
        /// Replaced on every Start, so Output holds only what was written since the latest Start.
        /// </summary>
        static StringWriter _out;

        public static MainActivity Start()
        {
            // Statics are reset before MainActivity is created, so a session, slot, user or
            // running app left by an earlier test does not leak into this one.
            UiLoop.Clear();
            Tutorial.Collections.Clear();
            Global.OpenSession = null;
            Global.MySlot = -1;
            Global.UserId = 0;
            Global.Application = 0;
            _out = new StringWriter();
            // The console is redirected before the activity is created, so anything written during
            // create and resume also lands in Output.
            Console.SetOut(_out);
            var activity = new MainActivity();
            activity.PerformCreate(null);
            activity.PerformResume();
            UiLoop.Advance(200);
            return activity;
        }

        public static string Output => _out.ToString();
        public static T Get<T>() => Global.Kernel.Get<T>();
        public static IBus Bus => Get<IBus>();
        public static ComponentContainer Container => (ComponentContainer)Get<IComponentContainer>();
        public static Connection Connection => Get<Connection>();

        /// <summary>
        /// This is the last message of type T sent on the connection, or null if none was sent,
        /// which lets tests assert that nothing went out.
        /// </summary>
        public static T Sent<T>() => App.Connection.Sent.OfType<T>().LastOrDefault();

        public static Canvas Render()
        {
            var canvas = new Canvas();
            Container.Draw(canvas);
            return canvas;
        }
    }

    /// <summary>A chess table entered in the started app: this user is Me, the other player Opp.</summary>
    static class Table
    {
        public const long Me = 1, Opp = 2;

        public static User User(long id) => new User { Id = id, UserName = id == Me ? "me" : "opp" };

        /// <summary>
        /// The first user takes slot 0, and Opp owns every session made here, which is why Opp's
        /// card shows host.
        /// </summary>
        public static OpenSession Session(long first, long second) =>
            new OpenSession { Users = new[] { User(first), User(second) }, Owner = Opp };

        /// <summary>
        /// app.change is published before the session response because a response only enters the
        /// table while Global.Application names a chess variant.
        /// </summary>
        public static void Enter(int app = Games.Base.Games.CoTuong, int slot = 0)
        {
            App.Start();
            Global.UserId = Me;
            Global.Application = app;
            App.Bus.Publish("app.change", app);
            var session = slot == 0 ? Session(Me, Opp) : Session(Opp, Me);
            App.Bus.PublishMessage(new CreateSessionResponse { Session = session, Slot = slot });
            UiLoop.Advance(10);
        }

        public static void Start(int remainTime = 900)
        {
            App.Bus.PublishMessage(new YourPieces());
            App.Bus.PublishMessage(new YourCoTuongTurn { RemainTime = remainTime, TimePerTurn = 120, ShortTimePerTurn = 30 });
            UiLoop.Advance(10);
        }

        public static void Tap(int index)
        {
            // The tap lands at the stored position of the piece at index, shifted by (31, 31).
            // Advance(0) then runs the tap's queued work without moving time.
            App.Container.Tap(BanCo.Instance.PiecesPos()[index] + new Vector2(31, 31));
            UiLoop.Advance(0);
        }

        public static BlockType At(int index) => BanCo.Instance.Pieces[index].Type;
    }
}
