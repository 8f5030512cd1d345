// Stand-in for the Zero engine's component system (Zero.Games.Engine.Components): components and their tree,
// animations and timers on the UI loop, taps as the engine's input delivers them, scenes and the component
// container that moves between states.
using System;
using System.Collections.Generic;
using Zero.Core.Kernel;
using Zero.Games.Engine.Inputs;

namespace Zero.Games.Engine.Components
{
    public interface IComponent
    {
        bool Visible { get; set; }
    }

    public interface IController
    {
        void Init();
        void Active();
        void UnActive();
    }

    /// <summary>A running animation; its continuation runs on the UI loop when it ends.</summary>
    public class Animation
    {
        Action<Animation> _then;
        bool _done;

        internal void Finish()
        {
            _done = true;
            _then?.Invoke(this);
        }

        public void ContinueWith(Action<Animation> then)
        {
            _then = then;
            if (_done) then(this);
        }
    }

    public abstract class AbstractComponent : IComponent
    {
        internal bool Loaded;

        public bool Visible { get; set; } = true;
        public Vector2 Pos { get; set; }
        public Vector2 Size { get; set; }
        public byte Alpha { get; set; } = 255;
        public AbstractCompositeComponent Parent { get; internal set; }

        public event Action<IComponent, Vector2> Tap;

        public virtual GestureType ConsumableGestures => GestureType.Touch;

        public virtual void Load()
        {
            Loaded = true;
        }

        public virtual void Draw(ICanvas canvas)
        {
        }

        public void Invalidate(bool layout = true)
        {
        }

        /// <summary>Moves the component to the position once the duration has passed.</summary>
        public Animation MoveToEase(Vector2 to, int duration, Easing easing = Easing.Linear)
        {
            var animation = new Animation();
            UiLoop.Post(() =>
            {
                Pos = to;
                animation.Finish();
            }, duration);
            return animation;
        }

        /// <summary>
        /// Hands a tap at a point of the parent's space to the topmost visible component there that listens
        /// for taps.
        /// </summary>
        internal virtual bool HitTap(Vector2 at)
        {
            if (!Visible || Tap == null) return false;
            var local = at - Pos;
            if (local.X < 0 || local.Y < 0 || local.X >= Size.X || local.Y >= Size.Y) return false;
            Tap(this, local);
            return true;
        }
    }

    public abstract class AbstractCompositeComponent : AbstractComponent
    {
        readonly List<AbstractComponent> _children = new List<AbstractComponent>();

        /// <summary>A child added to a loaded component is loaded at once.</summary>
        public void Add(IComponent component)
        {
            var child = (AbstractComponent)component;
            child.Parent = this;
            _children.Add(child);
            if (Loaded && !child.Loaded) child.Load();
        }

        public void Remove(IComponent component)
        {
            _children.Remove((AbstractComponent)component);
        }

        public override void Load()
        {
            base.Load();
            foreach (var child in _children.ToArray())
                if (!child.Loaded) child.Load();
        }

        /// <summary>Draws the visible children, each at its place and with its alpha.</summary>
        public override void Draw(ICanvas canvas)
        {
            var recording = canvas as Canvas;
            foreach (var child in _children.ToArray())
            {
                if (!child.Visible) continue;
                if (recording == null)
                {
                    child.Draw(canvas);
                    continue;
                }
                var (offset, alpha) = (recording.Offset, recording.Alpha);
                (recording.Offset, recording.Alpha) = (offset + child.Pos, child.Alpha);
                child.Draw(canvas);
                (recording.Offset, recording.Alpha) = (offset, alpha);
            }
        }

        internal override bool HitTap(Vector2 at)
        {
            if (!Visible) return false;
            for (var i = _children.Count - 1; i >= 0; i--)
                if (_children[i].HitTap(at - Pos)) return true;
            return base.HitTap(at);
        }
    }

    /// <summary>Raises Tick every Interval milliseconds while enabled.</summary>
    public class Timer : AbstractComponent
    {
        bool _enable;
        int _generation;

        public int Interval { get; set; }

        public bool Enable
        {
            get { return _enable; }
            set
            {
                if (_enable == value) return;
                _enable = value;
                _generation++;
                if (value) Schedule(_generation);
            }
        }

        public event Action Tick;

        void Schedule(int generation)
        {
            UiLoop.Post(() =>
            {
                if (generation != _generation) return;
                Tick?.Invoke();
                Schedule(generation);
            }, Interval);
        }
    }

    /// <summary>A screen of the app: created once, then initialised, loaded, and activated on each entry.</summary>
    public abstract class Scene : AbstractCompositeComponent
    {
        public virtual void Init(IComponentContainer container)
        {
        }

        public virtual void Active()
        {
        }
    }

    public class Application
    {
        public virtual void Init(IComponentContainer c)
        {
        }
    }

    public interface IComponentContainer
    {
        string State { get; set; }
        event Action<string> PostEnterState;
        void Flow(string eventName, string state);
        void Register<TScene>(string state, bool cached, bool preload = false) where TScene : Scene;
        void Register<TScene, TController>(string state, bool cached) where TScene : Scene where TController : class;
    }

    /// <summary>
    /// Flows map an event to a state. Setting State enters the mapped state (or the state itself): its scene
    /// and controller are created through the kernel on the first entry, the scene is activated, the scene
    /// left is hidden, and PostEnterState is raised.
    /// </summary>
    public class ComponentContainer : IComponentContainer
    {
        readonly IKernel _kernel;
        readonly Dictionary<string, string> _flows = new Dictionary<string, string>();
        readonly Dictionary<string, Func<Scene>> _factories = new Dictionary<string, Func<Scene>>();
        readonly Dictionary<string, Scene> _scenes = new Dictionary<string, Scene>();
        string _state = "";
        Scene _scene;

        public ComponentContainer(IKernel kernel)
        {
            _kernel = kernel;
        }

        public event Action<string> PostEnterState;

        public string State
        {
            get { return _state; }
            set
            {
                var state = _flows.TryGetValue(value, out var mapped) ? mapped : value;
                Console.WriteLine("state {0} -> {1}", value, state);
                Enter(state);
            }
        }

        public void Flow(string eventName, string state)
        {
            _flows[eventName] = state;
        }

        public void Register<TScene>(string state, bool cached, bool preload = false) where TScene : Scene
        {
            _factories[state] = () => _kernel.New<TScene>();
        }

        public void Register<TScene, TController>(string state, bool cached) where TScene : Scene where TController : class
        {
            _factories[state] = () =>
            {
                _kernel.New<TController>();
                return _kernel.New<TScene>();
            };
        }

        void Enter(string state)
        {
            _state = state;
            if (_factories.TryGetValue(state, out var create))
            {
                if (!_scenes.TryGetValue(state, out var scene))
                {
                    scene = _scenes[state] = create();
                    Console.WriteLine("scene {0} created", scene.GetType().Name);
                    scene.Init(this);
                    scene.Load();
                }
                var left = _scene;
                _scene = scene;
                if (left != null && left != scene) left.Visible = false;
                scene.Visible = true;
                scene.Active();
            }
            PostEnterState?.Invoke(state);
        }

        /// <summary>The renderer's pass: draws the current scene.</summary>
        public void Draw(ICanvas canvas)
        {
            _scene?.Draw(canvas);
        }

        /// <summary>The engine's input: a tap on the screen at that point.</summary>
        public void Tap(Vector2 at)
        {
            _scene?.HitTap(at);
        }
    }
}
