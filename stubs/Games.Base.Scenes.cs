// Stand-in for Games.Base's scenes: the game play scene base, the splash (which completes at once), the other
// scenes as plain placeholders, and the tutorial runner (queue of hands, taps, delayed messages).
using System;
using System.Collections.Generic;
using Games.Base.Chat;
using Games.Base.Data;
using Zero.Bus;
using Zero.Games.Engine;
using Zero.Games.Engine.Components;

namespace Games.Base.Scenes
{
    using global::Games.Base.Tutorial;

    /// <summary>
    /// A game's table: the game view holds the game's parts, with the footers, start button and signal view
    /// beside it and the tutorial layout above everything.
    /// </summary>
    public abstract class GamePlayScene : Scene
    {
        protected readonly IBus _bus;
        protected readonly ITextureManager _textureManager;

        protected GamePlayScene(EngineContext context, ITextureManager textureManager, IBus bus, IMessageService messageService)
        {
            _textureManager = textureManager;
            _bus = bus;
        }

        protected bool ConfirmNeeded { get; set; }
        protected TutorialLayout TutLayout { get; } = new TutorialLayout();
        protected AbstractCompositeComponent GameView { get; } = new Panel();
        protected AbstractComponent StartButton { get; } = new Panel();
        protected AbstractComponent SignalView { get; } = new Panel();
        protected AbstractComponent UserFooter { get; } = new Panel();
        protected AbstractComponent LoginFooter { get; } = new Panel();
        protected AbstractComponent BaseUnit { get; } = new Panel();

        public override void Load()
        {
            base.Load();
            Add(GameView);
            Add(StartButton);
            Add(SignalView);
            Add(UserFooter);
            Add(LoginFooter);
            Add(BaseUnit);
            Add(TutLayout);
        }

        protected void SetBubbleChatAppId(int app)
        {
            Console.WriteLine("bubble chat for app {0}", app);
        }

        protected void AddBubbleMessageComponent(Vector2[] positions)
        {
        }

        class Panel : AbstractCompositeComponent
        {
        }
    }

    /// <summary>The splash stand-in: it completes as soon as it is shown.</summary>
    public class SplashScene : Scene
    {
        IComponentContainer _container;

        public override void Init(IComponentContainer container)
        {
            _container = container;
        }

        public override void Active()
        {
            _container.State = "splash-completed";
        }
    }

    public class ChatScene : Scene { }
}

namespace Games.Base.Scenes.Home
{
    public class HomeScene : Scene { }
    public class HomeController { }
}

namespace Games.Base.Scenes.Login
{
    public class LoginScene : Scene { }
    public class LoginController { }
    public class SignUpScene : Scene { }
    public class SignUpController { }
}

namespace Games.Base.Scenes.Lobby
{
    public class LobbyScene : Scene { }
    public class LobbyController { }
}

namespace Games.Base.Scenes.Naptien
{
    public class NaptienScene : Scene { }
}

namespace Games.Base.Scenes.ShopScene
{
    public class ShopScene : Scene { }
}

namespace Games.Base.QuestScene
{
    public class QuestScene : Scene { }
    public class QuestController { }
}

namespace Games.Base.Sicbo
{
    public class SicboScene : Scene { }
    public class SicboSounds { }
}

namespace Games.Base.OptionMenu
{
    public class OptionMenu : Scene { }
    public class OptionMenuController { }
}

namespace Games.Base.Setting
{
    public class SettingScene : Scene { }
}

namespace Games.Base.MyProfile
{
    public class MyProfileScene : Scene { }
}

namespace Games.Base.TicketList
{
    public class TicketChestScene : Scene { }
}

namespace Games.Base.Friends
{
    public class FriendsScene : Scene { }
}

namespace Games.Base.Inbox
{
    public class InboxScene : Scene { }
    public class InboxModule : Zero.Core.Kernel.AbstractModule { }
}

namespace Games.Base.TopupIOS
{
    public class InAppPurchaseModule : Zero.Core.Kernel.AbstractModule { }
}

namespace Games.Base.Tutorial
{

    public enum TutorialType
    {
        CoTuongCoBan
    }

    public class HandRankScene : Scene { }

    public static class Tutorial
    {
        public static List<TutorialController> Collections { get; } = new List<TutorialController>();

        /// <summary>Shows a tutorial: each controller is handed the type and takes the ones it knows.</summary>
        public static void Show(TutorialType type)
        {
            foreach (var controller in Collections.ToArray())
                controller.Show(type);
        }
    }

    /// <summary>One step of a tutorial: a hand with its text at a point, shown after the delay.</summary>
    public class HandData
    {
        internal readonly string Name;
        internal readonly string Text;
        internal readonly Vector2 Pos;
        internal readonly Action Action;
        internal readonly int Delay;

        public HandData(string name, string text, Vector2 pos, Action action, int delay = 0)
        {
            Name = name;
            Text = text;
            Pos = pos;
            Action = action;
            Delay = delay;
        }
    }

    /// <summary>The layer over the table where the tutorial's hand is shown.</summary>
    public class TutorialLayout : AbstractCompositeComponent
    {
        Hand _hand;

        internal void ShowHand(HandData step, Action tapped)
        {
            HideHand();
            _hand = new Hand { Pos = step.Pos, Size = new Vector2(62, 62) };
            _hand.Tap += (c, p) =>
            {
                HideHand();
                tapped();
            };
            Add(_hand);
            Console.WriteLine("hand {0} at {1}: {2}", step.Name, step.Pos, step.Text);
        }

        internal void HideHand()
        {
            if (_hand != null) Remove(_hand);
            _hand = null;
        }

        class Hand : AbstractComponent
        {
        }
    }

    /// <summary>
    /// Runs a tutorial's queue of steps: each shows its hand after its delay, and a tap on the hand runs the
    /// step's action and moves on. The tutorial plays against its own user.
    /// </summary>
    public abstract class TutorialController
    {
        readonly TutorialLayout _view;

        protected TutorialController(TutorialLayout view, IBus bus)
        {
            _view = view;
            Bus = bus;
        }

        IBus Bus { get; }
        protected Queue<HandData> Queue { get; } = new Queue<HandData>();
        protected User User { get; } = new User { Id = -2, UserName = "Bot" };

        internal void Show(TutorialType type)
        {
            OnShow(type);
        }

        protected virtual void OnShow(object m)
        {
            Console.WriteLine("tutorial {0}", m);
        }

        protected virtual void Enqueue()
        {
            Queue.Clear();
        }

        protected void OnBegin()
        {
            Enqueue();
            Next();
        }

        void Next()
        {
            if (Queue.Count == 0) return;
            var step = Queue.Dequeue();
            UiLoop.Post(() => _view.ShowHand(step, () =>
            {
                step.Action();
                Next();
            }), step.Delay);
        }

        /// <summary>Seats this user at the tutorial's table, across from the tutorial's own user.</summary>
        protected void OnJoin()
        {
            Global.OpenSession = new OpenSession { Users = new[] { new User { Id = Global.UserId }, User }, Owner = Global.UserId };
            Global.MySlot = 0;
            Bus.Publish("players.update", null);
        }

        protected void OnExit()
        {
            Queue.Clear();
            _view.HideHand();
            Console.WriteLine("tutorial closed");
        }

        protected void PublishMessage(object message, int delay = 0)
        {
            Bus.PublishMessage(message, delay);
        }
    }
}
