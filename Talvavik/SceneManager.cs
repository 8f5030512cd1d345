/*
 * Switches between logic scenes in response to "state.change" messages on the bus; each scene is a
 * group of components shown or hidden together. The manager subscribes in its constructor, so it
 * listens as soon as it is built. Register maps a state name to a scene, and ChangeState hides the
 * current scene, looks up the next one and shows it.
 */
using System;
using System.Collections.Generic;
using Zero.Games.Engine;
using Zero.Core.Kernel;
using Zero.Bus;

namespace Talvavik
{
    class LogicScene : ILogicScene
    {
        IList<Zero.Games.Engine.Components.IComponent> _components = new List<Zero.Games.Engine.Components.IComponent> ();
        public void Add (Zero.Games.Engine.Components.IComponent c)
        {
            _components.Add (c);
        }

        /// <summary>
        /// Shows every added component; InActive hides the same set.
        /// </summary>
        public void Active ()
        {
            foreach (var c in _components) {
                c.Visible = true;
            }
        }

        public void InActive ()
        {
            foreach (var c in _components) {
                c.Visible = false;
            }

        }
    }

    class SceneManager : ISceneManager
    {
        public SceneManager (IBus bus, IKernel kernel)
        {
            _bus = bus;
            _kernel = kernel;
            Init ();
        }

        void Init ()
        {
            _bus.Subcribe<string> ("state.change", ChangeState);
        }

        ILogicScene CurrentScene { get; set; }
        ILogicScene ShaceScene { get; set; }

        /// <summary>
        /// The first change has no current scene to hide. An unknown state throws in NextScene after
        /// the old scene is already hidden.
        /// </summary>
        void ChangeState (string nextState)
        {
            CurrentScene?.InActive ();
            CurrentScene = NextScene (nextState);
            CurrentScene.Active ();
        }

        ILogicScene NextScene (string nextState)
        {
            ILogicScene next;
            if (!_map.TryGetValue (nextState, out next)) {
                throw new Exception ("No scene registed for " + nextState);
            }
            return next;
        }


        IBus _bus;
        IKernel _kernel;
        private IDictionary<string,ILogicScene> _map = new Dictionary<string, ILogicScene> ();

        /// <summary>
        /// The kernel creates the scene instance at registration time, not on first use.
        /// </summary>
        public void Register<T> (string state) where T:class,ILogicScene
        {
            Register (state, _kernel.New<T> ());
        }

        public void Register (string state, ILogicScene scene)
        {
            // Registering a state again replaces its earlier scene without deactivating it.
            _map [state] = scene;
        }

    }
}
