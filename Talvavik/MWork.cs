/*
 * Holds partner variants of the forum adapter, config and SMS code bindings. Each module binds
 * those three interfaces as singletons to its partner's types. The MWork lunar module also stores
 * its partner reference in preferences while configuring.
 */
using Zero.Core.Kernel;
using Games.Base.Module;
using Zero.Games.Engine.Platform;

namespace Talvavik
{
    class MWorkModule : AbstractModule
    {
        protected override void Configure() {
            Preferences.Get (Games.Base.Strings.PartnerRef, Games.Base.AuthenticationPart.PartnerInfo.MWork);
            Bind<IForumAdapter, ForumAdapter>().InSingletonScope();
            Bind<IConfig, MWorkConfig>().InSingletonScope();
            Bind<ISmsCode, MWorkSmsCode>().InSingletonScope();
        }
    }

    /// <summary>
    /// Same bindings as MWorkModule; only the stored partner reference differs.
    /// </summary>
    class MWorkLunarModule : AbstractModule
    {
        protected override void Configure() {
            Preferences.Set<string> (Games.Base.Strings.PartnerRef, "mworkwplunar");			
            Bind<IForumAdapter, ForumAdapter>().InSingletonScope();
            Bind<IConfig, MWorkConfig>().InSingletonScope();
            Bind<ISmsCode, MWorkSmsCode>().InSingletonScope();
        }
    }
    class BaiLaModule : AbstractModule
    {
        protected override void Configure() {
            // BaiLa and GameBai keep DefaultSmsCode and differ only in forum adapter and config.
            Bind<IForumAdapter, BaiLaForumAdapter>().InSingletonScope();
            Bind<IConfig, BaiLaConfig>().InSingletonScope();
            Bind<ISmsCode, DefaultSmsCode>().InSingletonScope();
        }
    }

    class GameBaiModule : AbstractModule
    {
        protected override void Configure() {
            Bind<IForumAdapter, GameBaiForumAdapter>().InSingletonScope();
            Bind<IConfig, GameBaiConfig>().InSingletonScope();
            Bind<ISmsCode, DefaultSmsCode>().InSingletonScope();
        }
    }

}
