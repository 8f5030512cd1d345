/*
 * Starts the app through the test host and checks its shell: how the container's state moves on
 * events, which classes the modules bind and whether those bindings are shared, how the message
 * bus and scene manager react to published messages, and how push broadcasts become notifications.
 * Every test calls App.Start first, so no test relies on state left by another. The checks read
 * App.Output, the accumulated log, rather than inspecting internals.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Games.Base;
using Games.Base.AuthenticationPart;
using Games.Base.Chat;
using Games.Base.Components;
using Games.Base.Messages;
using Games.Base.Module;
using Games.Base.Options;
using Games.Base.Tracking;
using Xunit;
using Zero.Core.Kernel;
using Zero.Games.Engine.Components;
using Zero.Games.Engine.Platform;

namespace Talvavik.Tests
{
    public class ShellTests
    {
        /// <summary>
        /// Counts non-overlapping occurrences of part by splitting on it: "a,b,a" split on "a"
        /// gives three pieces, so 2. Empty text gives a single piece, so 0.
        /// </summary>
        static int Count(string text, string part) => text.Split(part).Length - 1;

        [Fact]
        public void Home_setup_runs_once_and_its_flows_lead_where_they_say()
        {
            // The startup log must show the connection factory set up before the pinger starts, so
            // the pinger runs on a connection that already exists.
            App.Start();
            var c = App.Container;
            var output = App.Output;
            Assert.True(output.IndexOf("connection factory set up") < output.IndexOf("pinger started"));
            // Assigning State acts as an event: the container maps the name it receives to a
            // target state, so reading it back gives "login-scene", not "login".
            c.State = "login";
            Assert.Equal("login-scene", c.State);
            Assert.Contains("scene LoginScene created", App.Output);
            c.State = "logout";
            Assert.Equal("home", c.State);
            // After returning home through logout, "pinger started" still appears once, which
            // shows that home setup is not repeated on re-entry.
            Assert.Equal(1, Count(App.Output, "pinger started"));

            // Each pair is an event name and the state the container should land in. The loop
            // resets to home through "logged" before each event, so every event is tested from the
            // home state.
            var flows = new[]
            {
                ("game-selected", "session-scene"), ("signup", "signup-scene"), ("show-chat-menu", "chat-scene"),
                ("add-money", "left/sub"), ("topup-scene", "topup"), ("show-left-menu", "left")
            };
            foreach (var (evt, state) in flows)
            {
                c.State = "logged";
                Assert.Equal("home", c.State);
                c.State = evt;
                Assert.Equal(state, c.State);
            }
        }

        [Fact]
        public void Base_module_bindings_give_their_classes()
        {
            App.Start();
            Assert.Contains("tracking through GoogleAnalytic", App.Output);
            Assert.Contains("avatar loader 1024x1024, thumbs 150x150, 5 threads, folder \"\"", App.Output);
            // Same on two lookups means the binding is a single shared instance. IsType then
            // checks the concrete class behind the interface.
            Assert.Same(App.Get<IAvatarLoader>(), App.Get<IAvatarLoader>());
            Assert.IsType<AvatarLoader>(App.Get<IAvatarLoader>());
            Assert.IsType<Options>(App.Get<IOptions>());
            // NotSame means IOptions is bound per request: each Get builds a new Options.
            Assert.NotSame(App.Get<IOptions>(), App.Get<IOptions>());
            Assert.Same(App.Get<ISettingModule>(), App.Get<ISettingModule>());
            Assert.IsType<DynamicSettingModule>(App.Get<ISettingModule>());
            Assert.IsType<OpenIdLoginHandlerProvider>(App.Get<IOpenIdLoginHandlerProvider>());
            Assert.Same(App.Get<IApplicationTracking>(), App.Get<IApplicationTracking>());
            Assert.Same(App.Get<SingleNotification>(), App.Get<SingleNotification>());
            Assert.IsType<SceneManager>(App.Get<ISceneManager>());
            Assert.Same(App.Get<ISceneManager>(), App.Get<ISceneManager>());
        }

        [Fact]
        public void Role_name_is_identified_only_without_error()
        {
            App.Start();
            Global.UserId = 42;
            // A response with a non-zero Error is ignored, so no identify line with the name is
            // written.
            App.Bus.PublishMessage(new RoleNameResponse { Error = -1, RoleName = "Lan" });
            Assert.DoesNotContain("Name=Lan", App.Output);
            App.Bus.PublishMessage(new RoleNameResponse { Error = 0, RoleName = "Lan" });
            // With Error 0 the identify line pairs the current Global.UserId, 42, with the role
            // name.
            Assert.Contains("Insights identify: 42 Name=Lan", App.Output);
        }

        /// <summary>
        /// Passes only when the service resolves to TImpl and two lookups return the same object,
        /// that is, a single instance of that class.
        /// </summary>
        static void AssertSingle<TService, TImpl>(IKernel k) where TService : class
        {
            Assert.IsType<TImpl>(k.Get<TService>());
            Assert.Same(k.Get<TService>(), k.Get<TService>());
        }

        /// <summary>
        /// Gives each module its own fresh kernel, so bindings from one module cannot hide those of
        /// another.
        /// </summary>
        static IKernel Configured(AbstractModule module)
        {
            var k = new StandardKernel();
            k.Configure(module);
            return k;
        }

        [Fact]
        public void Modules_bind_single_instances_of_their_classes()
        {
            App.Start();
            var k = Configured(new ChatModule());
            // The other three modules are added to the same kernel as ChatModule, so their
            // bindings must coexist with the chat bindings.
            k.Configure(new ChickenModule(), new ConnectionModule(), new DefaultModule());
            AssertSingle<IMessageService, MessageService>(k);
            AssertSingle<IChicken, ChickenPart>(k);
            AssertSingle<ConnectionChecker, ConnectionChecker>(k);
            // Starting the shared checker logs its interval, which the next assertion expects to
            // be 15000 ms.
            k.Get<ConnectionChecker>().Start();
            Assert.Contains("every 15000 ms", App.Output);
            AssertSingle<IForumAdapter, ForumAdapter>(k);
            AssertSingle<IConfig, DefaultConfig>(k);
            AssertSingle<ISmsCode, DefaultSmsCode>(k);

            k = Configured(new MWorkModule());
            AssertSingle<IForumAdapter, ForumAdapter>(k);
            AssertSingle<IConfig, MWorkConfig>(k);
            AssertSingle<ISmsCode, MWorkSmsCode>(k);

            // The preference is preset to a different value, so the next assertion shows that
            // configuring MWorkLunarModule itself overwrites the partner reference.
            Preferences.Set(Strings.PartnerRef, "other");
            k = Configured(new MWorkLunarModule());
            Assert.Equal("mworkwplunar", Preferences.Get(Strings.PartnerRef, ""));
            AssertSingle<IConfig, MWorkConfig>(k);
            AssertSingle<ISmsCode, MWorkSmsCode>(k);

            k = Configured(new BaiLaModule());
            AssertSingle<IForumAdapter, BaiLaForumAdapter>(k);
            AssertSingle<IConfig, BaiLaConfig>(k);
            AssertSingle<ISmsCode, DefaultSmsCode>(k);

            k = Configured(new GameBaiModule());
            AssertSingle<IForumAdapter, GameBaiForumAdapter>(k);
            AssertSingle<IConfig, GameBaiConfig>(k);
        }

        [Fact]
        public void Typed_named_subscription_hands_the_payload_as_its_type()
        {
            App.Start();
            var got = 0;
            // The generic parameter makes the handler receive the payload as an int, not as an
            // object to be cast.
            App.Bus.Subcribe<int>("count", n => got = n);
            App.Bus.Publish("count", 7);
            Assert.Equal(7, got);
        }

        /// <summary>
        /// A minimal component whose Visible flag the scene manager sets, so the test can observe
        /// which scene is active.
        /// </summary>
        class Part : IComponent
        {
            public bool Visible { get; set; }
        }

        [Fact]
        public void Scene_manager_switches_scenes_on_state_change()
        {
            App.Start();
            var manager = App.Get<ISceneManager>();
            var a = new LogicScene();
            var partA = new Part();
            a.Add(partA);
            manager.Register("a", a);
            // Scene "a" is registered as an existing instance and "b" only by type, so both ways
            // of registering are exercised.
            manager.Register<LogicScene>("b");

            App.Bus.Publish("state.change", "a");
            Assert.True(partA.Visible);
            App.Bus.Publish("state.change", "b");
            Assert.False(partA.Visible);

            // A state with no registered scene makes the publish throw a plain Exception carrying
            // this message.
            var e = Assert.Throws<Exception>(() => App.Bus.Publish("state.change", "x"));
            Assert.Equal("No scene registed for x", e.Message);
        }

        [Fact]
        public void Push_intents_reach_the_service_by_action()
        {
            var activity = App.Start();
            var notifications = (NotificationManager)activity.GetSystemService(Context.NotificationService);
            var power = (PowerManager)activity.GetSystemService(Context.PowerService);
            // Cleared first so that notifications posted during startup do not count.
            notifications.Posted.Clear();

            activity.SendBroadcast(new Intent("com.google.android.c2dm.intent.RECEIVE"));
            Assert.Empty(notifications.Posted);
            // A message with only a title still posts a notification, and its text is empty.
            activity.SendBroadcast(new Intent("com.google.android.c2dm.intent.RECEIVE").PutExtra("title", "x"));
            Assert.Equal("", Assert.Single(notifications.Posted).Value.Text.Trim());

            activity.SendBroadcast(new Intent("com.google.android.c2dm.intent.RECEIVE").PutExtra("message", "first"));
            activity.SendBroadcast(new Intent("com.google.android.c2dm.intent.RECEIVE").PutExtra("message", "Ván mới"));
            // After two more messages there is still only one notification, under id 1, so each
            // new message replaces the previous one.
            var n = Assert.Single(notifications.Posted).Value;
            Assert.Equal(1, notifications.Posted.Keys.Single());
            Assert.Equal("Sảnh Rồng", n.Title);
            Assert.Equal("Ván mới", n.Text.Trim());
            Assert.Equal(Resource.Drawable.NotificationIcon, n.Icon);
            Assert.Equal(NotificationFlags.AutoCancel, n.Flags);
            Assert.Equal(NotificationDefaults.All, n.Defaults);
            Assert.Equal(typeof(MainActivity), n.ContentIntent.Intent.Component);
            // Each message also takes a full wake lock that is released after 15000 ms.
            var wakeLock = power.WakeLocks.Last();
            Assert.True(wakeLock.Flags.HasFlag(WakeLockFlags.Full));
            Assert.Equal(15000, wakeLock.Timeout);

            // A registration broadcast logs the received id, and a retry broadcast makes the
            // service register again.
            activity.SendBroadcast(new Intent("com.google.android.c2dm.intent.REGISTRATION").PutExtra("registration_id", "reg-1"));
            Assert.Contains("IDDDDDDDD: reg-1", App.Output);
            activity.SendBroadcast(new Intent("com.google.android.gcm.intent.RETRY"));
            Assert.Contains("registering again for YOUR_GCM_SENDER_ID", App.Output);
        }
    }
}
