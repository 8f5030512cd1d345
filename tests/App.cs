using System;
using System.IO;
using Games.Base;
using Games.Base.Tutorial;
using Talvavik;
using Xunit;
using Zero.Bus;
using Zero.Games.Engine;
using Zero.Games.Engine.Components;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Talvavik.Tests
{
    /// <summary>Starts the app as the example host does, with the console captured.</summary>
    static class App
    {
        static StringWriter _out;

        public static MainActivity Start()
        {
            UiLoop.Clear();
            Tutorial.Collections.Clear();
            Global.OpenSession = null;
            Global.MySlot = -1;
            Global.UserId = 0;
            Global.Application = 0;
            _out = new StringWriter();
            Console.SetOut(_out);
            var activity = new MainActivity();
            activity.PerformCreate(null);
            activity.PerformResume();
            UiLoop.Advance(200);
            return activity;
        }

        public static string Output => _out.ToString();
        public static T Get<T>() => Global.Kernel.Get<T>();
        public static IBus Bus => Get<IBus>();
        public static ComponentContainer Container => (ComponentContainer)Get<IComponentContainer>();
        public static Connection Connection => Get<Connection>();
    }
}
