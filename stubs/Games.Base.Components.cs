// Stand-in for Games.Base's shared components: game parts, the player card with its time bar, result pictures,
// buttons, and the plain services that the home set-up builds (caches, textures, pinger, connection checks).
using System;
using Games.Base.Data;
using Zero.Bus;
using Zero.Core.Kernel;
using Zero.Games.Engine;
using Zero.Games.Engine.Components;

namespace Games.Base.Components
{
    public abstract class BasePart : AbstractCompositeComponent
    {
    }

    /// <summary>
    /// Calls back once the time is nearly up (five seconds before its end), unless stopped or started again.
    /// </summary>
    public class TimeBar
    {
        const int WarnBefore = 5;
        readonly Action _beingUp;
        int _generation;

        internal TimeBar(Action beingUp)
        {
            _beingUp = beingUp;
        }

        public void Start(int seconds)
        {
            var generation = ++_generation;
            UiLoop.Post(() =>
            {
                if (generation == _generation) _beingUp();
            }, Math.Max(0, seconds - WarnBefore) * 1000L);
        }

        public void Stop()
        {
            _generation++;
        }

        public void Resume(int seconds)
        {
            Start(seconds);
        }
    }

    /// <summary>A player's card: the top and bottom lines and the host mark are drawn while it is shown.</summary>
    public abstract class PlayerComponent : AbstractComponent
    {
        readonly Texture _host;

        protected PlayerComponent(ITextureManager textureManager)
        {
            _host = textureManager.Load("host");
            TimeBar = new TimeBar(OnTimeIsBeingUp);
        }

        public string Id { get; set; }
        public bool Show { get; set; }
        public bool IsHost { get; set; }
        protected User User { get; set; }
        protected string Top { get; set; }
        protected string Bottom { get; set; }
        protected byte BgAlpha { get; set; }
        protected byte AvatarAlpha { get; set; }
        protected Vector2 BgPos { get; set; }
        protected TimeBar TimeBar { get; }

        protected virtual void OnTimeIsBeingUp()
        {
        }

        public override void Draw(ICanvas canvas)
        {
            if (!Show) return;
            var font = Global.Font(20);
            font.Draw(canvas, Vector2.Zero, Top, Color.White, Effect.Alpha);
            font.Draw(canvas, new Vector2(0, 150), Bottom, Color.White, Effect.Alpha);
            if (IsHost) canvas.Draw(new Quad(Vector2.Zero, _host.Size), _host, null, Color.White, Effect.Alpha);
        }
    }

    /// <summary>A picture that is shown by growing into place.</summary>
    public class TransactionReason : AbstractComponent
    {
        readonly Texture _texture;

        public TransactionReason(Texture texture)
        {
            _texture = texture;
        }

        public void SmallToBig(Vector2 pos, Vector2 size, int duration)
        {
            Visible = true;
            Pos = pos;
            Size = size;
            Console.WriteLine("{0} shown", _texture.Name);
        }

        public void ZeroToSize(Vector2 size, Vector2 screen)
        {
            Visible = true;
            Size = size;
            Pos = (screen - size) / 2;
            Console.WriteLine("{0} shown", _texture.Name);
        }

        public override void Draw(ICanvas canvas)
        {
            canvas.Draw(new Quad(Vector2.Zero, Size), _texture, null, Color.White, Effect.Alpha);
        }
    }

    public class TransparentButton : AbstractComponent
    {
        readonly Texture _texture;

        internal TransparentButton(Texture texture)
        {
            _texture = texture;
            Size = texture.Size;
        }

        public override void Draw(ICanvas canvas)
        {
            canvas.Draw(new Quad(Vector2.Zero, Size), _texture, null, Color.White, Effect.Alpha);
        }
    }

    public static class TransparentButtonExt
    {
        /// <summary>Adds a button showing the named picture at (x, y) that runs the action when tapped.</summary>
        public static void AddTransparentButton(this AbstractCompositeComponent parent, ref TransparentButton button,
            string name, int x, int y, Action action)
        {
            button = new TransparentButton(Global.Kernel.Get<ITextureManager>().Load(name)) { Pos = new Vector2(x, y) };
            button.Tap += (c, p) => action();
            parent.Add(button);
        }
    }

    public class TwoStateButton : AbstractComponent
    {
        readonly Texture _on;
        readonly Texture _off;

        public TwoStateButton(Texture on, Texture off)
        {
            _on = on;
            _off = off;
            Tap += (c, p) => Clicked?.Invoke(this);
        }

        public bool NoneClick { get; set; }
        public bool Enable { get; set; }

        public event Action<IComponent> Clicked;

        public override void Draw(ICanvas canvas)
        {
            canvas.Draw(new Quad(Vector2.Zero, Size), Enable ? _on : _off, null, Color.White, Effect.Alpha);
        }
    }

    public class ConnectionChecker
    {
        readonly int _checkingInterval;

        public ConnectionChecker(int checkingInterval)
        {
            _checkingInterval = checkingInterval;
        }

        public void Start()
        {
            Console.WriteLine("connection checker started, every {0} ms", _checkingInterval);
        }
    }

    public interface IConnectionFactory
    {
        void Setup();
    }

    /// <summary>Connection factory stand-in: the engine's connection is the only one.</summary>
    public class ConnectionFactory : IConnectionFactory
    {
        public void Setup()
        {
            Console.WriteLine("connection factory set up");
        }
    }

    public class Pinger
    {
        public void InitPart(IBus bus, IWorker worker)
        {
        }

        public void Start()
        {
            Console.WriteLine("pinger started");
        }
    }

    public interface IAvatarLoader
    {
    }

    public class AvatarLoader : IAvatarLoader
    {
        public void Init(int width, int height, int thumbWidth, int thumbHeight, int threads, string folder)
        {
            Console.WriteLine("avatar loader {0}x{1}, thumbs {2}x{3}, {4} threads, folder \"{5}\"", width, height,
                thumbWidth, thumbHeight, threads, folder);
        }
    }

    public interface IChicken
    {
    }

    public class ChickenPart : IChicken
    {
    }

    public class AvatarService
    {
    }

    public class NotificationPart
    {
        public NotificationPart(IBus bus)
        {
        }
    }

    public class SingleNotification
    {
    }

    public class VipTexture
    {
        public VipTexture(ITextureManager textureManager)
        {
        }
    }

    public class NumberTexture
    {
        public NumberTexture(ITextureManager textureManager)
        {
        }
    }

    public static class PromotionBoxTexture
    {
        public static void Load(ITextureManager textureManager)
        {
        }
    }
}
