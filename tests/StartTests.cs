/*
 * Runs the real startup path against files written under META-INF and preset preferences, then
 * checks what startup logs, stores and configures, and how pause, resume, stop and destroy undo
 * part of that. Both tests create the META-INF folder before starting and delete it in finally, so
 * later runs start without it.
 */
using System;
using System.IO;
using System.Net;
using Android.Provider;
using Games.Base;
using Games.Base.Options;
using Xamarin;
using Xunit;
using Zero.Games.Engine.Platform;

namespace Talvavik.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Startup reads package files from this folder next to the test binaries, so writing files
        /// here changes what the app sees.
        /// </summary>
        static readonly string MetaInf = Path.Combine(AppContext.BaseDirectory, "META-INF");

        [Fact]
        public void Start_loads_the_engine_after_the_splash_and_restores_settings_over_the_lifecycle()
        {
            Directory.CreateDirectory(MetaInf);
            // The partner file's content should end up in the PartnerRef preference.
            File.WriteAllText(Path.Combine(MetaInf, "p.txt"), "partner-x");
            // With a pending crash report set, startup is expected to log that pending reports
            // were purged.
            Insights.PendingCrashReport = true;
            Preferences.Set(Strings.Sound, true);
            try
            {
                var activity = App.Start();
                var output = App.Output;
                Assert.Contains("Insights: pending crash reports purged", output);
                // The guest identify must come before the billing key is set, Facebook must
                // initialise before "Created!", and the splash must finish before home is reached.
                Assert.True(output.IndexOf("Insights identify: X-Xamarin-Identify-Guest") < output.IndexOf("billing key set"));
                Assert.True(output.IndexOf("Facebook initialised") < output.IndexOf("Created!"));
                Assert.True(output.IndexOf("state start -> splash") < output.IndexOf("state splash-completed -> home"));
                Assert.Contains("connection checker started", output);
                Assert.True(IPAddress.TryParse(Global.IpAddressRaw, out _));
                // The raw IP address must parse as an address, and the connection must use that
                // same address.
                Assert.Equal(Global.IpAddressRaw, App.Connection.Address);
                Assert.Equal("home", App.Container.State);
                Assert.Equal("com.game.talvavik", Global.PackageName);
                Assert.Equal("partner-x", Preferences.Get(Strings.PartnerRef, ""));
                // While the app runs, the system screen-off timeout is set to the app's own value.
                // After destroy it must be back to the user's value.
                Assert.Equal(Global.AppScreenTimeOut, Settings.System.GetInt(null, "screen_off_timeout"));
                Assert.True(BaseOptions.ActiveSound);

                // Pausing switches sound off even though the preference is on, and resuming turns
                // it back on from the stored preference.
                activity.PerformPause();
                Assert.False(BaseOptions.ActiveSound);
                activity.PerformResume();
                Assert.True(BaseOptions.ActiveSound);
                activity.PerformPause();
                activity.PerformStop();
                activity.PerformDestroy();
                var ended = App.Output;
                // LastIndexOf is used because pause runs twice; only the last pause must come
                // before stop.
                Assert.True(ended.LastIndexOf("### OnPause") < ended.IndexOf("### OnStop"));
                Assert.True(ended.IndexOf("### OnStop") < ended.IndexOf("### OnDestroy"));
                Assert.Equal(Global.UserScreenTimeOut, Settings.System.GetInt(null, "screen_off_timeout"));
            }
            finally
            {
                Directory.Delete(MetaInf, true);
            }
        }

        [Fact]
        public void Missing_or_empty_package_files_leave_the_stored_values_and_other_crash_reports_stay()
        {
            Directory.CreateDirectory(MetaInf);
            // An empty partner file, and no client-id file at all, must leave the stored values as
            // they were.
            File.WriteAllText(Path.Combine(MetaInf, "p.txt"), "");
            Preferences.Set(Strings.PartnerRef, "kept");
            Preferences.Set(Strings.ClientId, "kept-id");
            // False, unlike true, must not trigger a purge.
            Insights.PendingCrashReport = false;
            try
            {
                App.Start();
                Assert.Equal("kept", Preferences.Get(Strings.PartnerRef, ""));
                Assert.Equal("kept-id", Preferences.Get(Strings.ClientId, ""));
                Assert.DoesNotContain("purged", App.Output);
            }
            finally
            {
                // Reset in finally so the crash-report flag does not carry over into other tests.
                Insights.PendingCrashReport = null;
                Directory.Delete(MetaInf, true);
            }
        }
    }
}
