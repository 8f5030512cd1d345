/*
 * Binds default forum adapter, config and SMS code singletons, the same three interfaces that the
 * partner modules bind to other types.
 */
using Zero.Core.Kernel;
using Games.Base.Module;
using Zero.Games.Engine.Platform;

namespace Talvavik
{
    class DefaultModule : AbstractModule
    {
        protected override void Configure() {
            Bind<IForumAdapter, ForumAdapter>().InSingletonScope();
            Bind<IConfig, DefaultConfig>().InSingletonScope();
            Bind<ISmsCode, DefaultSmsCode>().InSingletonScope();
        }
    }
}
