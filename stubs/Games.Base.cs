// Stand-in for the Games.Base game library's core: the app's globals, platform dialogs and toasts, the game
// state base with its message flows, and the shared data and message types.
using System;
using System.Collections.Generic;
using System.Globalization;
using Games.Base.Data;
using Games.Base.Flow;
using Games.Base.Messages;
using Zero.Bus;
using Zero.Core.Kernel;
using Zero.Games.Engine;
using Zero.Games.Engine.Components;

namespace Games.Base
{
    public static class Global
    {
        /// <summary>The game server's host name: the TALVAVIK_SERVER setting, or this machine.</summary>
        public static string IpAddress => Environment.GetEnvironmentVariable("TALVAVIK_SERVER") ?? "localhost";
        public static string IpAddressRaw { get; set; } = IpAddress;
        public static string PackageName { get; set; }
        public static long UserScreenTimeOut { get; set; }
        public static long AppScreenTimeOut => 600000;
        public static long UserId { get; set; }
        public static int Application { get; set; }
        public static int MySlot { get; set; } = -1;
        public static OpenSession OpenSession { get; set; }
        public static IKernel Kernel => Container.Instance.Get<IKernel>();

        public static IFont Font(int size, bool bold = false)
        {
            return new Font(size);
        }
    }

    public static class Games
    {
        public const int CoUp = 112;
        public const int CoTuong = 114;
    }

    public static class Strings
    {
        public const string PartnerRef = "partner_ref";
        public const string ClientId = "client_id";
        public const string Sound = "sound";
        public const string Vibrator = "vibrator";
        public const string AutoLogin = "auto_login";
        public const string ShowBubbleChat = "show_bubble_chat";
    }

    public static class GameError
    {
        public static bool IsOk(int error)
        {
            return error >= 0;
        }
    }

    public static class Format
    {
        public static string ToCurrency(long money, bool shortForm)
        {
            return money.ToString("#,0", CultureInfo.InvariantCulture);
        }
    }

    public static class StringExt
    {
        public static bool IsNot(this string s, string other)
        {
            return s != other;
        }
    }

    /// <summary>
    /// Platform stand-in: a toast prints its text; a confirm dialog prints and waits for the host's Answer,
    /// which calls its callback.
    /// </summary>
    public static class Platform
    {
        static Action<bool> _confirm;

        public static void Toast(string text, bool longTime = true)
        {
            Console.WriteLine("toast: {0}", text);
        }

        public static void Confirm(string title, string text, Action<bool> callback)
        {
            _confirm = callback;
            Console.WriteLine("confirm: {0} - {1}", title, text);
        }

        public static void Answer(bool yes)
        {
            var callback = _confirm;
            _confirm = null;
            callback?.Invoke(yes);
        }

        public static void RunByWorker(Action action, int delay)
        {
            Global.Kernel.Get<IWorker>().Run(action, delay);
        }
    }

    public abstract class AbsGameModule : AbstractModule
    {
        protected AbsGameModule(int[] ids)
        {
        }

        protected override void Configure()
        {
            InternalConfigure();
        }

        protected abstract void InternalConfigure();
    }

    public interface IBaseState
    {
    }

    /// <summary>
    /// The state of one game. It takes the table that the session responses carry (the session, and this
    /// user's slot, -1 for a viewer), and its flows handle messages only while its game is the running app.
    /// </summary>
    public class BaseState : IBaseState
    {
        readonly int _app;

        protected BaseState(int app)
        {
            _app = app;
            Current = this;
            Bus = Global.Kernel.Get<IBus>();
            Container = Global.Kernel.Get<IComponentContainer>();
            Bus.Subcribe<CreateSessionResponse>(m => Seat(m.Error, m.Session, m.Slot));
            Bus.Subcribe<JoinSessionResponse>(m => Seat(m.Error, m.Session, m.Slot));
            Bus.Subcribe<ViewSessionResponse>(m => Seat(m.Error, m.Session, -1));
            RegisterFlow();
        }

        public static BaseState Current { get; private set; }
        public bool IsViewer => Global.MySlot < 0;
        public bool IsPlaying => Session != null && Session.IsPlaying;
        protected OpenSession Session => Global.OpenSession;
        protected IComponentContainer Container { get; }
        protected IBus Bus { get; }
        protected FlowState GamePlay { get; } = new FlowState();

        bool IsRunning()
        {
            return Global.Application == _app;
        }

        void Seat(int error, OpenSession session, int slot)
        {
            if (!IsRunning() || error < 0) return;
            Global.OpenSession = session;
            Global.MySlot = slot;
        }

        protected virtual void RegisterFlow()
        {
        }

        protected void During(FlowState state, params FlowRule[] rules)
        {
            foreach (var rule in rules)
                rule.Subscribe(Bus, IsRunning);
        }

        protected FlowWhen<T> When<T>()
        {
            return new FlowWhen<T>();
        }
    }
}

namespace Games.Base.Flow
{
    public class FlowState
    {
    }

    public class FlowRule
    {
        internal Action<IBus, Func<bool>> Subscribe;
    }

    public class FlowWhen<T>
    {
        public FlowRule Then(Action<T> handler)
        {
            return new FlowRule { Subscribe = (bus, active) => bus.Subcribe<T>(m => { if (active()) handler(m); }) };
        }

        public FlowRule ThenUI(Action<T> handler)
        {
            return new FlowRule { Subscribe = (bus, active) => bus.SubcribeUIWithFilter(handler, active) };
        }
    }
}

namespace Games.Base.Data
{
    public class User
    {
        public long Id { get; set; }
        public string UserName { get; set; }
        public UserStatistic Statistic { get; set; }
    }

    public class OpenSession
    {
        public User[] Users { get; set; } = new User[2];
        public long Owner { get; set; }
        public bool IsPlaying { get; set; }
    }

    public class GameResult
    {
        public List<bool> Quitters { get; set; }
        public List<long> Money { get; set; }
        public List<int> Users { get; set; }
        public List<int> Experiences { get; set; }
    }
}

namespace Games.Base.Messages
{
    using Zero.Core.Serialization;

    public class BaseGameMessage
    {
        public long SenderId { get; set; }
    }

    public class GameAction
    {
        public int Type { get; set; }
        public object Message { get; set; }
    }

    public class UserStatistic
    {
        public long Money { get; set; }
    }

    public class GameEnd : BaseGameMessage
    {
        public GameResult Result { get; set; }
    }

    public class CreateSessionResponse
    {
        public int Error { get; set; }
        public OpenSession Session { get; set; }
        public int Slot { get; set; }
    }

    public class JoinSessionResponse
    {
        public int Error { get; set; }
        public OpenSession Session { get; set; }
        public int Slot { get; set; }
    }

    public class ViewSessionResponse
    {
        public int Error { get; set; }
        public OpenSession Session { get; set; }
        public List<GameAction> Actions { get; set; }
    }

    public class ViewerJoin : BaseGameMessage
    {
        public User User { get; set; }
    }

    public class StartGameResponse
    {
    }

    public class RoleNameResponse
    {
        public int Error { get; set; }
        public string RoleName { get; set; }
    }

    public class PlayerJoinOpenSession : BaseGameMessage
    {
        public User User { get; set; }
    }

    public class ClientLeaveOpenSession : BaseGameMessage
    {
    }

    public class ClientLeavePlaySession : BaseGameMessage
    {
    }

    public class ClientStandUp : BaseGameMessage
    {
    }

    public class UsersMoneyRequest : BaseGameMessage
    {
        public List<long> UserIds { get; set; }
    }

    public class UsersMoneyResponse : BaseGameMessage
    {
        public List<long> UserIds { get; set; }
        public List<long> Money { get; set; }
    }

    /// <summary>The library's own message schemas (plain stand-in: it adds none).</summary>
    public class CoreMessages
    {
        public CoreMessages(CompactSerializer serializer)
        {
        }
    }

    /// <summary>The library's shared message schemas (plain stand-in: it adds none).</summary>
    public class BaseMessages
    {
        public BaseMessages(CompactSerializer serializer)
        {
        }
    }

    public class BaseMessageController
    {
        public BaseMessageController(IBus bus)
        {
        }
    }
}

namespace Games.Base.Client { }
namespace Games.Base.Extensions { }
namespace Games.Base.Model { }
namespace Games.Base.PlayerProfile { }
namespace Games.Base.UserPanel { }
namespace Games.Base.Utils { }
