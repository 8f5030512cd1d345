/*
 * Contract for binding state names to logic scenes, given as an instance or as a reference type.
 */
using Zero;

namespace Talvavik
{
    interface ISceneManager
    {
        void Register(string state, ILogicScene scene);
        void Register<T>(string state) where T : class, ILogicScene;
    }
}
