/*
 * Application object that resolves the server host once, then configures the kernel with the app's
 * modules and starts connection checking. Init looks up Global.IpAddress through DNS and stores
 * the first address as text in Global.IpAddressRaw, which MainActivity returns as its balancer
 * address. A failed lookup is logged and leaves IpAddressRaw as it was. After the base Init,
 * modules are applied in a fixed sequence, ending with the game modules.
 */
using System;
using Zero.Games.Engine;
using Zero.Games.Engine.Components;
using Zero.Core;
using Zero.Core.Impl;
using Games.Base.MyProfile;
using Games.Base;
using Games.Base.Utils;
using Games.Base.Options;
using Zero.Core.Kernel;
using Games.Base.Components;
using Games.Base.Scenes.ShopScene;
using System.Net;
using Talvavik;

namespace Talvavik
{
    public class HelloWorld : Zero.Games.Engine.Components.Application {
        public override void Init (IComponentContainer c)
        {
            try {
                // Taking index 0 throws if no address comes back, and that exception lands in the
                // same catch.
                var address = Dns.GetHostAddresses (Games.Base.Global.IpAddress) [0];
                Games.Base.Global.IpAddressRaw = address.ToString ();
                Console.WriteLine ("got address: {0} - mapto: {1}", address, Games.Base.Global.IpAddressRaw);
            } catch (Exception) {
                Console.WriteLine ("use default ip, god help us");
            }
            
            base.Init (c);
            var k = Container.Instance.Get<IKernel>();           
            k.Configure(new InlineModule(b => {
                b.Bind<IBaseState, BaseState>().InSingletonScope();
            }));     
            k.Configure(new ChatModule(), new BaseModule(), new ConnectionModule(), new ChickenModule(), new Games.Base.Inbox.InboxModule(), new Games.Base.TopupIOS.InAppPurchaseModule());
            k.Configure (new DefaultModule ());
            k.Configure(new Games.SouthTuna.SouthTunaModule());
            k.Configure(new Games.Binh.BinhModule());
            k.Configure(new Games.Poker.PokerModule());
            k.Configure(new Games.DevilFish.DevilFishModule());
            k.Configure(new Games.Loc.LocModule());
            k.Configure(new Games.Chan.ChanModule());
            k.Configure(new CoTuong.CoTuongModule());

            // Resolved only after ConnectionModule has been configured, since that module binds
            // ConnectionChecker.
            k.Get<Games.Base.Components.ConnectionChecker> ().Start ();
        }

    }
}
