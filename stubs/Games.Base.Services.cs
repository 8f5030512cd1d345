// Stand-in for Games.Base's services and modules that the app binds (chat, caches, options and user settings,
// tracking, partner config, sign-in, Facebook) and for the other games' modules: plain placeholders.
using System;
using Android.App;
using Android.Content;
using Zero.Bus;
using Zero.Core.Kernel;
using Zero.Games.Engine.Platform;
using Zero.Games.Engine.Tracking;

namespace Games.Base.Chat
{
    public interface IMessageService { }
    public class MessageService : IMessageService { }
}

namespace Games.Base.Cache
{
    public class UserTypeCache { public UserTypeCache(IBus bus) { } }
    public class VipInfoCache { public VipInfoCache(IBus bus) { } }
    public class LevelInfoCache { public LevelInfoCache(IBus bus) { } }
}

namespace Games.Base.New
{
    public class NewsPart { public NewsPart(IBus bus) { } }
}

namespace Games.Base.Options
{
    public static class BaseOptions
    {
        public static bool ActiveSound { get; set; }
        public static bool ActiveVibrator { get; set; }
        public static bool AutoLogin { get; set; }
        public static bool ShowBubbleChat { get; set; }
    }

    /// <summary>The user's settings, kept in the preferences; each is on until the user turns it off.</summary>
    public static class UserSettings
    {
        public static bool Get(string key)
        {
            return Preferences.Get(key, true);
        }
    }

    public interface IOptions { }
    public class Options : IOptions { }
    public interface ISettingModule { }
    public class DynamicSettingModule : ISettingModule { }
}

namespace Games.Base.Tracking
{
    public interface IApplicationTracking { }
    public class ApplicationTracking : IApplicationTracking { }

    public class TrackingSystem
    {
        public TrackingSystem(IGoogleAnalytic analytic, IBus bus)
        {
            Console.WriteLine("tracking through {0}", analytic.GetType().Name);
        }
    }
}

namespace Games.Base.AuthenticationPart
{
    public static class PartnerInfo
    {
        public const string MWork = "mwork";
    }

    /// <summary>Sign-in stand-in: no OpenID provider is reachable.</summary>
    public interface IOpenIdLoginHandlerProvider { }
    public class OpenIdLoginHandlerProvider : IOpenIdLoginHandlerProvider { }
}

namespace Games.Base.Module
{
    public interface IForumAdapter { }
    public class ForumAdapter : IForumAdapter { }
    public class BaiLaForumAdapter : IForumAdapter { }
    public class GameBaiForumAdapter : IForumAdapter { }
    public interface IConfig { }
    public class DefaultConfig : IConfig { }
    public class MWorkConfig : IConfig { }
    public class BaiLaConfig : IConfig { }
    public class GameBaiConfig : IConfig { }
    public interface ISmsCode { }
    public class DefaultSmsCode : ISmsCode { }
    public class MWorkSmsCode : ISmsCode { }
}

namespace Games.Base.FacebookLogin
{
    /// <summary>Facebook login stand-in: it signs nobody in.</summary>
    public static class FacebookActivity
    {
        public static void Init(Context context)
        {
            Console.WriteLine("Facebook initialised");
        }

        public static void OnActiveResult(int requestCode, Result resultCode, Intent data)
        {
        }
    }

    public static class UploadableChromeClient
    {
        public static void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }
    }
}

namespace Games.SouthTuna { public class SouthTunaModule : AbstractModule { } }
namespace Games.Binh { public class BinhModule : AbstractModule { } }
namespace Games.Poker { public class PokerModule : AbstractModule { } }
namespace Games.DevilFish { public class DevilFishModule : AbstractModule { } }
namespace Games.Loc { public class LocModule : AbstractModule { } }
namespace Games.Chan { public class ChanModule : AbstractModule { } }
