// Stand-in for Xamarin Insights (crash reports and analytics) and the Xamarin.InAppBilling utilities.
using System;
using Android.Content;

namespace Xamarin
{
    public static class Insights
    {
        /// <summary>
        /// A crash report left from the last run, if any: true when that run crashed at startup.
        /// The host sets it before the activity starts.
        /// </summary>
        public static bool? PendingCrashReport { get; set; }

        public static event EventHandler<bool> HasPendingCrashReport;

        public static void Initialize(string apiKey, Context context)
        {
            Console.WriteLine("Insights initialised");
            if (PendingCrashReport.HasValue)
                HasPendingCrashReport?.Invoke(null, PendingCrashReport.Value);
        }

        public static void PurgePendingCrashReports()
        {
            PendingCrashReport = null;
            Console.WriteLine("Insights: pending crash reports purged");
        }

        public static void Identify(string uid, object traits)
        {
            Console.WriteLine("Insights identify: {0}", uid);
        }

        public static void Identify(string uid, string key, string value)
        {
            Console.WriteLine("Insights identify: {0} {1}={2}", uid, key, value);
        }
    }
}

namespace Xamarin.InAppBilling
{
    /// <summary>Billing stand-in: it keeps the app's key, and no purchase is ever made, so everything stays unpaid.</summary>
    public static class Utilities
    {
        public static class Security
        {
            static string _key;

            /// <summary>Joins the key parts in the given order.</summary>
            public static void Unify(string[] parts, int[] order)
            {
                _key = string.Concat(Array.ConvertAll(order, i => parts[i]));
                Console.WriteLine("billing key set");
            }
        }
    }
}
