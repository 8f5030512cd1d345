// Stand-in for the Zero game engine and its renderer (Zero.Games.Engine): the UI loop that the host pumps,
// blank textures, a canvas that records what is drawn, layout helpers, and the game activity that starts the app.
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Games.Base.Components;
using Zero.Bus;
using Zero.Core.Kernel;
using Zero.Core.Serialization;
using Zero.Games.Engine.Components;
using Zero.Games.Engine.Tracking;

namespace Zero.Games.Engine
{
    /// <summary>
    /// The UI thread's queue. The host pumps it with Advance, which runs what falls due in time order and moves
    /// the clock, so nothing waits on the wall clock.
    /// </summary>
    public static class UiLoop
    {
        class Item
        {
            public long Due;
            public long Seq;
            public Action Action;
        }

        static readonly List<Item> Items = new List<Item>();
        static long _seq;

        public static long Now { get; private set; }

        public static void Post(Action action, long delay = 0)
        {
            Items.Add(new Item { Due = Now + Math.Max(0, delay), Seq = _seq++, Action = action });
        }

        public static void Remove(Action action)
        {
            Items.RemoveAll(i => i.Action == action);
        }

        public static void Advance(long milliseconds)
        {
            var end = Now + milliseconds;
            while (true)
            {
                Item next = null;
                foreach (var i in Items)
                    if (i.Due <= end && (next == null || i.Due < next.Due || (i.Due == next.Due && i.Seq < next.Seq)))
                        next = i;
                if (next == null) break;
                Items.Remove(next);
                Now = Math.Max(Now, next.Due);
                next.Action();
            }
            Now = end;
        }

        /// <summary>Drops everything queued, as a new process of the app starts with an empty queue.</summary>
        public static void Clear()
        {
            Items.Clear();
        }
    }

    public struct Vector2
    {
        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; }
        public float Y { get; }
        public static Vector2 Zero => new Vector2(0, 0);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.X + b.X, a.Y + b.Y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.X - b.X, a.Y - b.Y);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.X / d, a.Y / d);

        public override string ToString() => "(" + X + ", " + Y + ")";
    }

    public struct Color
    {
        public static Color White => new Color();
    }

    public enum Effect
    {
        Straight,
        Alpha,
        Tiling
    }

    public enum Easing
    {
        Linear,
        Cubic
    }

    public struct Quad
    {
        public Quad(Vector2 pos, Vector2 size)
        {
        }
    }

    /// <summary>A blank texture that knows its name and size.</summary>
    public class Texture
    {
        internal Texture(string name, Vector2 size)
        {
            Name = name;
            Size = size;
        }

        internal string Name { get; }
        public Vector2 Size { get; }

        public Texture CreateSub(float x, float y, float width, float height)
        {
            return new Texture(Name + "[" + x + "," + y + "]", new Vector2(width, height));
        }
    }

    public interface ITextureManager
    {
        Texture Load(string name);
    }

    /// <summary>Gives a blank 60x60 placeholder for each piece of art.</summary>
    public class TextureManager : ITextureManager
    {
        public Texture Load(string name)
        {
            return new Texture(name, new Vector2(60, 60));
        }
    }

    public interface ICanvas
    {
        void Draw(Quad quad, Texture texture, object source, Color color, Effect effect);
        void DrawFullScreen(Texture texture, Color color, Effect effect);
    }

    /// <summary>
    /// The renderer's stand-in: it records what is drawn, in order: the texture's name or the text, where the
    /// drawing component sits on the screen, and that component's alpha.
    /// </summary>
    public class Canvas : ICanvas
    {
        public List<(string What, Vector2 At, byte Alpha)> Drawn { get; } = new List<(string, Vector2, byte)>();
        internal Vector2 Offset;
        internal byte Alpha = 255;

        internal void Add(string what)
        {
            Drawn.Add((what, Offset, Alpha));
        }

        public void Draw(Quad quad, Texture texture, object source, Color color, Effect effect)
        {
            if (texture != null) Add(texture.Name);
        }

        public void DrawFullScreen(Texture texture, Color color, Effect effect)
        {
            if (texture != null) Add(texture.Name);
        }
    }

    public interface IFont
    {
        void Draw(ICanvas canvas, Vector2 pos, string text, Color color, Effect effect);
        Vector2 MeasureSize(string text);
    }

    public class Font : IFont
    {
        readonly int _size;

        public Font(int size)
        {
            _size = size;
        }

        public void Draw(ICanvas canvas, Vector2 pos, string text, Color color, Effect effect)
        {
            (canvas as Canvas)?.Add(text);
        }

        public Vector2 MeasureSize(string text)
        {
            return new Vector2(text.Length * _size / 2f, _size);
        }
    }

    public static class Layout
    {
        /// <summary>
        /// Top-left corners of a grid of columns by rows cells, row by row; a direction with a Y part fills
        /// column by column instead. The area is where the grid is laid.
        /// </summary>
        public static List<Vector2> Grid(int columns, int rows, Vector2 cell, Vector2 direction, Vector2 area)
        {
            var list = new List<Vector2>();
            for (var i = 0; i < columns * rows; i++)
            {
                var col = direction.Y > 0 ? i / rows : i % columns;
                var row = direction.Y > 0 ? i % rows : i / columns;
                list.Add(new Vector2(col * cell.X, row * cell.Y));
            }
            return list;
        }
    }

    public static class EnumerableExt
    {
        public static void For<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }
    }

    public class EngineContext
    {
    }

    /// <summary>Runs work on the UI loop after a delay.</summary>
    public class Worker : IWorker
    {
        public void Run(Action action, int delay)
        {
            UiLoop.Post(action, delay);
        }
    }

    /// <summary>
    /// The engine's activity: it builds the kernel with the engine's services, then lets the splash decide when
    /// the engine loads the application, connects to the balancer and enters "start".
    /// </summary>
    public class GameActivity<T> : Activity where T : Application, new()
    {
        StandardKernel _kernel;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _kernel = new StandardKernel();
            _kernel.Configure(new InlineModule(m =>
            {
                m.Bind<Connection, Connection>().InSingletonScope();
                m.Bind<IBus, Bus.Bus>().InSingletonScope();
                m.Bind<IComponentContainer, ComponentContainer>().InSingletonScope();
                m.Bind<CompactSerializer, CompactSerializer>().InSingletonScope();
                m.Bind<ITextureManager, TextureManager>().InSingletonScope();
                m.Bind<IWorker, Worker>().InSingletonScope();
                m.Bind<IGoogleAnalytic, GoogleAnalytic>().InSingletonScope();
                m.Bind<IConnectionFactory, ConnectionFactory>().InSingletonScope();
            }));
            SplashScene(LoadEngine);
        }

        void LoadEngine()
        {
            var container = _kernel.Get<IComponentContainer>();
            new T().Init(container);
            _kernel.Get<Connection>().Connect(BalancerAddress);
            container.State = "start";
        }

        protected virtual void SplashScene(Action action)
        {
            action();
        }

        protected virtual string BalancerAddress => "localhost";
    }
}

namespace Zero.Games.Engine.Inputs
{
    [Flags]
    public enum GestureType
    {
        None = 0,
        Hover = 1,
        Touch = 2,
        Scroll = 4
    }
}

namespace Zero.Games.Engine.Platform
{
    /// <summary>The app's stored preferences.</summary>
    public static class Preferences
    {
        static readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public static T Get<T>(string key, T defaultValue)
        {
            return Values.TryGetValue(key, out var value) ? (T)value : defaultValue;
        }

        public static void Set<T>(string key, T value)
        {
            Values[key] = value;
        }
    }
}

namespace Zero.Games.Engine.Tracking
{
    public interface IGoogleAnalytic
    {
    }

    /// <summary>Analytics stand-in: it sends nothing.</summary>
    public class GoogleAnalytic : IGoogleAnalytic
    {
    }
}

namespace Zero.Games.Engine.Audio { }
namespace Zero.Games.Engine.Interpolations { }
namespace Zero.Games.Engine.Resource { }
namespace Zero.Games.Engine.Transforms { }
