/*
 * Configures the app's core bindings and scene flow on the kernel. Configure maps events to scene
 * states and registers the splash and home scenes at once. It defers the remaining scenes, message
 * sets, caches, textures, connection setup and pinger until the first entry into the home state,
 * guarded by a flag. It also subscribes to role name replies on the bus, then binds the avatar
 * loader, options, scene manager and other singletons.
 */
using Zero.Core.Kernel;
using Zero.Games.Engine.Components;
using Zero.Core.Serialization;
using Zero.Bus;
using Games.Base;
using Games.Base.Scenes;
using Games.Base.Scenes.Home;
using Zero.Games.Engine;
using Zero.Games.Engine.Tracking;
using Games.Base.Cache;
using Games.Base.Options;
using Games.Base.AuthenticationPart;
using Games.Base.New;
using Games.Base.Messages;
using Games.Base.Tracking;
using Games.Base.PlayerProfile;
using Games.Base.Components;
using Games.Base.Sicbo;
using Games.Base.QuestScene;
using Games.Base.OptionMenu;
using Xamarin;

namespace Talvavik
{
	public class BaseModule : AbstractModule
	{
		/// <summary>
		/// Set on the first entry to "home", so the deferred setup runs once per module instance.
		/// </summary>
		private bool _initExtScene;
		protected override void Configure ()
		{			
			var k = Container.Get<IKernel> ();
			var c = k.Get<IComponentContainer> ();
			var s = k.Get<CompactSerializer> ();			
			// Each Flow pairs an event name with a state name. The targets must match the names
			// passed to Register; login-scene, signup-scene, session-scene, chat-scene and topup
			// exist only after home has been entered once.
			c.Flow ("start", "splash");
			c.Flow ("splash-completed", "home");
			c.Flow ("show-left-menu", "left");
			c.Flow ("login", "login-scene");
			c.Flow ("game-selected", "session-scene");		
			c.Flow ("signup", "signup-scene");
			c.Flow ("show-chat-menu", "chat-scene");
			c.Flow ("add-money", "left/sub");
			c.Flow ("logout", "home");
			c.Flow ("logged", "home");
			c.Flow ("topup-scene", "topup");

			c.Register<SplashScene> ("splash", true);
			c.Register<HomeScene, HomeController> ("home", true);

			var bus = k.Get<IBus> ();
			bus.Subcribe<RoleNameResponse> (OnRoleNameResponse);

			// Runs after every state entry, but only the first arrival at home does the deferred
			// work.
			c.PostEnterState += state => {
				if (state == "home" && !_initExtScene) {
					_initExtScene = true;
					// The anonymous object keeps the state names in one place. sicbo_scene uses an
					// underscore, unlike the hyphenated -scene names.
					var scenes = new {
						login = "login-scene",						
						signup = "signup-scene",
						sessScene = "session-scene",
						quest = "quest-scene",
						sicbo = "sicbo_scene",
						menu = "option",
						chatscene = "chat-scene",
						topup = "topup",
						setaccount = "setting",
						myprofile = "myprofile",
						ticketchest = "ticketchest",
						tutscene = "tutscene",
						friends = "friends",
						inbox = "inbox",
						shopping = "shopping",
					};
					c.Register<Games.Base.Scenes.Login.LoginScene, Games.Base.Scenes.Login.LoginController> (scenes.login, true);					
					c.Register<Games.Base.Scenes.Login.SignUpScene, Games.Base.Scenes.Login.SignUpController> (scenes.signup, true);
					c.Register< Games.Base.Scenes.Lobby.LobbyScene, Games.Base.Scenes.Lobby.LobbyController> (scenes.sessScene, true);
					c.Register< Games.Base.QuestScene.QuestScene, QuestController> (scenes.quest, true);
					c.Register< Games.Base.Sicbo.SicboScene> (scenes.sicbo, true);
					c.Register< Games.Base.OptionMenu.OptionMenu,OptionMenuController> (scenes.menu, true);					
					c.Register<Games.Base.Scenes.ChatScene> (scenes.chatscene, true);
					c.Register<Games.Base.Scenes.Naptien.NaptienScene> (scenes.topup, true);		
					c.Register<Games.Base.Setting.SettingScene> (scenes.setaccount, true);
					c.Register<Games.Base.MyProfile.MyProfileScene> (scenes.myprofile, true);
					c.Register<Games.Base.TicketList.TicketChestScene> (scenes.ticketchest, true);
					c.Register<Games.Base.Tutorial.HandRankScene> (scenes.tutscene, true);
					c.Register<Games.Base.Friends.FriendsScene> (scenes.friends, true);
					c.Register<Games.Base.Inbox.InboxScene> (scenes.inbox, true);
					c.Register<Games.Base.Scenes.ShopScene.ShopScene> (scenes.shopping, true);
					// Both message sets take the shared CompactSerializer resolved at the top of
					// Configure.
					new CoreMessages(s);
					new BaseMessages (s);
					var gfx = k.Get<ITextureManager>();
					new AvatarService ();
					new UserTypeCache (bus);
					new VipInfoCache (bus);
					new LevelInfoCache (bus);
					new NewsPart (bus);
					new NotificationPart (bus);
					new BaseMessageController (bus);
					new VipTexture (gfx);										
					new NumberTexture (gfx);
					PromotionBoxTexture.Load (gfx);
					// The connection factory is set up only after the message sets and bus
					// listeners above exist.
					var factory = k.Get<IConnectionFactory>();
					factory.Setup ();
					k.New<SicboSounds> ();
					// InitPart hands the pinger the bus and worker, and it is called before Start.
					var p = new Pinger ();					
					p.InitPart (bus, k.Get<IWorker> ());
					p.Start ();
				}
			};
			new TrackingSystem (k.Get<IGoogleAnalytic> (), k.Get<IBus>());

			// One AvatarLoader is built and initialised here. The provider returns this same
			// instance, so every IAvatarLoader resolution shares it.
			var avatarLoader = k.New<AvatarLoader> ();
			avatarLoader.Init (1024, 1024, 150, 150, 5, "");
			Bind<IAvatarLoader>().ToProvider (() => avatarLoader).InSingletonScope ();
			Bind<IOptions, Options> ();
			Bind<IOpenIdLoginHandlerProvider, OpenIdLoginHandlerProvider> ().InSingletonScope ();
			Bind<ISettingModule, DynamicSettingModule> ().InSingletonScope ();
			Bind<IApplicationTracking, ApplicationTracking>().InSingletonScope();
			Bind<SingleNotification, SingleNotification> ().InSingletonScope ();
			Bind<ISceneManager, SceneManager> ().InSingletonScope ();
		}

		/// <summary>
		/// Only a successful reply updates the crash-reporting identity, replacing the guest
		/// identity set in MainActivity with the user id and role name.
		/// </summary>
		void OnRoleNameResponse (RoleNameResponse m)
		{
			if (GameError.IsOk (m.Error)) {
				Insights.Identify(Global.UserId.ToString(), "Name",  m.RoleName);
			}
		}
	}
}
