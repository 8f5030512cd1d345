/*
 * Binds IChicken to a single shared ChickenPart instance.
 */
using Games.Base.Components;
using Zero.Core.Kernel;

namespace Talvavik
{
    public class ChickenModule : AbstractModule
    {
        protected override void Configure()
        {
            Bind<IChicken, ChickenPart> ().InSingletonScope ();
        }
    }
}
