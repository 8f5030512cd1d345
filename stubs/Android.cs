// Stand-in for the Android platform (Mono.Android): activity lifecycle with host-side calls, intents and their
// delivery, Handler, system settings, and the notification and power managers as device stand-ins.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.OS;
using Zero.Games.Engine;

namespace Android.Content
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BroadcastReceiverAttribute : Attribute
    {
        public string Permission { get; set; }
    }

    /// <summary>Base of the app's receivers; Android creates one for each intent it delivers.</summary>
    public abstract class BroadcastReceiver
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    /// <summary>Reads the files that the app package holds, from the folder the program runs in.</summary>
    public class ClassLoader
    {
        public Stream GetResourceAsStream(string name)
        {
            var path = Path.Combine(AppContext.BaseDirectory, name);
            // Looks only in the folder the program runs from, not on the class path as Java's
            // ClassLoader does; a missing file gives null in both.
            return File.Exists(path) ? File.OpenRead(path) : null;
        }
    }

    public class ContentResolver
    {
    }

    public abstract class Context
    {
        public const string NotificationService = "notification";
        public const string PowerService = "power";
        static readonly Dictionary<string, object> Services = new Dictionary<string, object>
        {
            { NotificationService, new NotificationManager() },
            { PowerService, new PowerManager() }
        };

        public object GetSystemService(string name)
        {
            Services.TryGetValue(name, out var service);
            return service;
        }

        /// <summary>
        /// Android's intent delivery: every receiver of the app whose intent filter names the action
        /// gets the intent.
        /// </summary>
        public void SendBroadcast(Intent intent)
        {
            // Delivery is synchronous here: each matching receiver runs before SendBroadcast
            // returns, unlike Android, where the call returns at once. Only receiver types in the
            // assembly that defines Context are found.
            var receivers = typeof(Context).Assembly.GetTypes()
                .Where(t => typeof(BroadcastReceiver).IsAssignableFrom(t) && !t.IsAbstract)
                .Where(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)));
            foreach (var type in receivers)
                ((BroadcastReceiver)Activator.CreateInstance(type)).OnReceive(this, intent);
        }
    }

    public class Intent
    {
        public Intent(Context context, Type type)
        {
            Component = type;
        }

        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; }
        public Type Component { get; }
        public Bundle Extras { get; private set; }

        public Intent PutExtra(string key, string value)
        {
            Extras = Extras ?? new Bundle();
            Extras.PutString(key, value);
            return this;
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Landscape = 0
    }
}

namespace Android.App
{
    using Android.Content;
    using Android.Content.PM;

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
        public string Process { get; set; }
    }

    public enum Result
    {
    }

    public enum StartCommandFlags
    {
        None
    }

    public enum StartCommandResult
    {
        NotSticky = 2,
        Sticky = 1
    }

    [Flags]
    public enum NotificationFlags
    {
        AutoCancel = 16
    }

    [Flags]
    public enum NotificationDefaults
    {
        All = -1
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 134217728
    }

    public class PendingIntent
    {
        public Intent Intent { get; private set; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            // The request code and flags are ignored, and each call gives a new object. On
            // Android, UpdateCurrent instead updates the extras of a matching pending intent.
            return new PendingIntent { Intent = intent };
        }
    }

    public class Notification
    {
        public Notification(int icon, string tickerText)
        {
            Icon = icon;
            TickerText = tickerText;
        }

        public int Icon { get; }
        public string TickerText { get; }
        public string Title { get; private set; }
        public string Text { get; private set; }
        public PendingIntent ContentIntent { get; private set; }
        public NotificationFlags Flags { get; set; }
        public NotificationDefaults Defaults { get; set; }

        public void SetLatestEventInfo(Context context, string title, string text, PendingIntent intent)
        {
            Title = title;
            Text = text;
            ContentIntent = intent;
        }
    }

    /// <summary>Device stand-in: keeps the posted notifications by id and prints them.</summary>
    public class NotificationManager
    {
        public Dictionary<int, Notification> Posted { get; } = new Dictionary<int, Notification>();

        public void Notify(int id, Notification notification)
        {
            Posted[id] = notification;
            Console.WriteLine("notification {0}: {1} - {2}", id, notification.Title, notification.Text);
        }
    }

    /// <summary>
    /// The activity as Android runs it. Android calls the lifecycle through the Perform* methods;
    /// RunOnUiThread posts to the UI loop.
    /// </summary>
    public abstract class Activity : Context
    {
        public ScreenOrientation RequestedOrientation { get; set; }
        public string PackageName => "com.game.talvavik";
        public ClassLoader ClassLoader { get; } = new ClassLoader();
        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public void RunOnUiThread(Action action)
        {
            // Always posts, unlike Android, which runs the action at once when called on the UI
            // thread.
            UiLoop.Post(action);
        }

        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);
        public void PerformResume() => OnResume();
        public void PerformPause() => OnPause();
        public void PerformStop() => OnStop();
        public void PerformDestroy() => OnDestroy();

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
    }
}

namespace Android.OS
{
    public class Bundle
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public object Get(string key)
        {
            _values.TryGetValue(key, out var value);
            return value;
        }

        public void PutString(string key, string value)
        {
            _values[key] = value;
        }
    }

    /// <summary>Posts to the UI loop that the host pumps.</summary>
    public class Handler
    {
        public bool PostDelayed(Action action, long delayMillis)
        {
            UiLoop.Post(action, delayMillis);
            return true;
        }

        public void RemoveCallbacks(Action action)
        {
            UiLoop.Remove(action);
        }
    }

    [Flags]
    public enum WakeLockFlags
    {
        Full = 26,
        AcquireCausesWakeup = 268435456
    }

    /// <summary>Device stand-in: keeps the wake locks it hands out and prints what they are asked.</summary>
    public class PowerManager
    {
        public List<WakeLock> WakeLocks { get; } = new List<WakeLock>();

        public WakeLock NewWakeLock(WakeLockFlags flags, string tag)
        {
            var wakeLock = new WakeLock(flags, tag);
            WakeLocks.Add(wakeLock);
            return wakeLock;
        }

        public class WakeLock
        {
            internal WakeLock(WakeLockFlags flags, string tag)
            {
                Flags = flags;
                Tag = tag;
            }

            public WakeLockFlags Flags { get; }
            public string Tag { get; }
            public long Timeout { get; private set; }

            public void Acquire(long timeout)
            {
                // Only records the timeout and prints it; nothing is held or released, unlike
                // Android, where the lock keeps the device awake until the timeout passes.
                Timeout = timeout;
                Console.WriteLine("wake lock {0} held for {1} ms", Flags, timeout);
            }
        }
    }
}

namespace Android.Provider
{
    using Android.Content;

    public class Settings
    {
        /// <summary>The device's system settings; the user's screen timeout is one minute.</summary>
        public class System
        {
            static readonly Dictionary<string, long> Values = new Dictionary<string, long> { { "screen_off_timeout", 60000 } };

            public static void PutLong(ContentResolver resolver, string name, long value)
            {
                Values[name] = value;
            }

            public static int GetInt(ContentResolver resolver, string name)
            {
                // A missing name throws KeyNotFoundException from the dictionary, unlike Android,
                // which throws Settings.SettingNotFoundException.
                return (int)Values[name];
            }
        }
    }
}
