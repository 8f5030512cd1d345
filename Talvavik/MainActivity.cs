/*
 * Android activity that hosts the HelloWorld application and handles the platform side of its
 * lifecycle. OnCreate sets up crash reporting, in-app billing keys and the Facebook helper.
 * SplashScene defers engine loading by 100 ms onto the UI thread. After loading, partner and
 * client ids are read from package resources, settings are loaded, and the user's screen timeout
 * is swapped for the app's. The static _needReLoadSetting flag lets OnPause mute sound and
 * vibration and OnResume restore them; OnDestroy puts the user's timeout back.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;

using Zero.Games.Engine;
using System.IO;

using System.Diagnostics;

using Zero.Games.Engine.Components;
using Games.Base.FacebookLogin;
using Games.Base.Options;
using Xamarin.InAppBilling;
using Games.Base;

namespace Talvavik
{
	public class MainActivity : GameActivity<HelloWorld>
	{
		private const bool ActiveNotification = false;
		private const string AppId = "YOUR_FACEBOOK_APP_ID";
		private static bool _registered;

        /// <summary>
        /// Static, so it stays set across activity instances in the same process once LoadSetting
        /// has run.
        /// </summary>
        private static bool _needReLoadSetting;
		
		/// <summary>
		/// Started at construction. The timings logged around OnCreate and engine loading are
		/// measured from here, and the stopwatch is stopped after the engine loads.
		/// </summary>
		System.Diagnostics.Stopwatch _sw = Stopwatch.StartNew();
		protected  override void OnCreate (Bundle savedInstanceState)
		{
            Console.WriteLine("Enter OnCreate {0}ms", _sw.ElapsedMilliseconds);
            base.OnCreate (savedInstanceState);            
            Console.WriteLine("Leave OnCreate {0}ms", _sw.ElapsedMilliseconds);
            InitInsights ();
            InitInAppBillingService ();
            FacebookActivity.Init (this);
            
            Console.WriteLine("Created!");
		}
		void InitInsights ()
		{
			// Pending reports from a crash during startup are discarded rather than sent.
			Xamarin.Insights.HasPendingCrashReport += (sender, isStartupCrash) => {
				if (isStartupCrash) {
					Xamarin.Insights.PurgePendingCrashReports ();
				}
			};
			Xamarin.Insights.Initialize ("YOUR_INSIGHTS_API_KEY", this);
            // Guest identity until a successful role name reply identifies the user.
            Xamarin.Insights.Identify ("X-Xamarin-Identify-Guest", null);
        }

        #region inAppBilling
        
        /** Google Play IAB **/
        void InitInAppBillingService()
        {
            Utilities.Security.Unify(
                new string[] { "GOOGLE_PLAY_LICENSE_KEY_PART_1", "GOOGLE_PLAY_LICENSE_KEY_PART_2", "GOOGLE_PLAY_LICENSE_KEY_PART_3" },
                new[] { 0, 1, 2 }
            );
        }
        
        protected override void OnActivityResult(int requestCode, Android.App.Result resultCode, Android.Content.Intent data)
		{ 

			base.OnActivityResult(requestCode, resultCode, data);           
			
			// If the Facebook handler throws, the upload handler is skipped for that result, and
			// the exception is only logged.
			try
			{							
				FacebookActivity.OnActiveResult(requestCode, resultCode, data);
				UploadableChromeClient.OnActivityResult(requestCode, resultCode, data);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
			}
		}
        
        #endregion

		private void LogGCMID ()
		{
		}

		protected override void SplashScene(System.Action action)
        {
            this.RequestedOrientation = ScreenOrientation.Landscape;            
			var handler = new Handler();
			// Declared first so the lambda assigned next can refer to itself in RemoveCallbacks.
			Action r = ()=>{};
			r = () => {			
				RunOnUiThread(()=>{	
					Console.WriteLine("Enter LoadEngin {0}ms", _sw.ElapsedMilliseconds);
					action();
					Console.WriteLine("Leave LoadEngine {0}ms", _sw.ElapsedMilliseconds);
					_sw.Stop ();
					// These steps run after action(), so the engine is loaded before preferences
					// and settings are touched.
					Global.PackageName = this.PackageName;				
					PartnerFromFile();
					ClientIdFromFile();				
					LoadSetting();	
					Platform.RunByWorker (LogGCMID, 15000);
				});
				
				handler.RemoveCallbacks(r);
			};
			handler.PostDelayed(r, 100);
   

        }




		void ClientIdFromFile ()
		{
			SetPreferences ("META-INF/clientid.txt", Strings.ClientId);
		}

		void PartnerFromFile ()
		{
			SetPreferences ("META-INF/p.txt", Strings.PartnerRef);
		}

		/// <summary>
		/// Nothing is stored if the resource is missing or empty. Otherwise the whole text is
		/// stored as read, including any trailing newline.
		/// </summary>
		void SetPreferences (string stream, string key)
		{
			var st = this.ClassLoader.GetResourceAsStream (stream);
			if (null != st) {
				using (var reader = new StreamReader(st)) {
					var text = reader.ReadToEnd ();
					
					if (!string.IsNullOrEmpty (text)) {
						Zero.Games.Engine.Platform.Preferences.Set(key, text);
						Console.WriteLine("### Store {0} from file: {1}", key, text);
					}
				}
			}
		}

		void SetScreenTimeOut(long timeOut)
		{
			try {
				// Writing this system setting can fail, for example without permission to change
				// settings. The error is logged and the timeout is left as it was.
				Settings.System.PutLong(ContentResolver, "screen_off_timeout", timeOut);
			} catch (Exception ex) {
				Console.WriteLine ("Error when setScreenTimeout");
				Console.WriteLine (ex);
			}
		}

		long GetScreenTimeOut()
		{
			return Settings.System.GetInt (ContentResolver, "screen_off_timeout");
		}


		

		protected override string BalancerAddress {
			get {
				return Global.IpAddressRaw;
			}
		}

		protected override void OnResume ()
		{
			base.OnResume ();
			try {
				LogGCMID ();
                if (_needReLoadSetting) {
                    BaseOptions.ActiveSound = UserSettings.Get(Strings.Sound);
                    BaseOptions.ActiveVibrator = UserSettings.Get(Strings.Vibrator);
                }
			} catch (Exception ex) {
				Console.WriteLine (ex);
			}
			Console.WriteLine ("### OnResume");
		}

		void LoadSetting ()
		{
			// The user's timeout is saved before the app's replaces it, so OnDestroy can restore
			// it.
			Global.UserScreenTimeOut = GetScreenTimeOut ();
			SetScreenTimeOut(Global.AppScreenTimeOut);
			LoadDefaultSetting ();
            // Set last, so OnPause and OnResume only touch sound and vibration after the defaults
            // have loaded.
            _needReLoadSetting = true;
		}

		void LoadDefaultSetting ()
		{
            BaseOptions.ActiveSound = UserSettings.Get(Strings.Sound);
            BaseOptions.ActiveVibrator = UserSettings.Get(Strings.Vibrator);				
			BaseOptions.AutoLogin = UserSettings.Get(Strings.AutoLogin);					
			BaseOptions.ShowBubbleChat = UserSettings.Get(Strings.ShowBubbleChat);
		}

		protected override void OnStop()
		{
			Console.WriteLine("### OnStop");
			base.OnStop ();
		}

		protected override void OnPause ()
		{
            Console.WriteLine("### OnPause");
            // Muting is skipped until settings have loaded. OnResume reads the stored values back
            // from UserSettings.
            if(_needReLoadSetting) {
                BaseOptions.ActiveSound = false;
                BaseOptions.ActiveVibrator = false;
            }
			base.OnPause ();		
		}

		protected override void OnDestroy()
		{
			Console.WriteLine("### OnDestroy");
			SetScreenTimeOut(Global.UserScreenTimeOut);
			base.OnDestroy();
		}
		
	}
}
