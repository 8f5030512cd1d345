/*
 * Handles push messages in a separate Android service process. The base class is given the sender
 * ids, and registration ids and recoverable errors are written to the console. Each incoming
 * message's "message" extra becomes a notification that opens MainActivity when tapped. Showing
 * the notification also wakes the screen.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;

using PushSharp.Client;
using System.Text;


namespace Talvavik
{
	/// <summary>
	/// Runs in its own process, so it does not share static state with MainActivity.
	/// </summary>
	[Service(Enabled = true, Exported=false, Process="com.game.NotificationService" )]
	public class PushHandlerService :  PushHandlerServiceBase
	{
		/// <summary>
		/// The sender ids are taken from PushHandlerBroadcastReceiver.SENDER_IDS rather than kept
		/// here.
		/// </summary>
		public PushHandlerService () : base(PushHandlerBroadcastReceiver.SENDER_IDS)
		{

		}
				
		protected override void OnError (Context context, string errorId)
		{
		}

		protected override void OnRegistered (Context context, string registrationId)
		{
			Console.WriteLine("++++++++++++++IDDDDDDDD: {0}", registrationId);
		}
				
		public override  StartCommandResult OnStartCommand (Intent intent, StartCommandFlags flags, int startId)
		{
			Console.WriteLine("++++++++++++++OnStartCommand");
			// The base handling runs first, and its return value is then replaced by Sticky.
			base.OnStartCommand (intent, flags, startId);
			// Sticky: Android restarts the service after killing it.
			return StartCommandResult.Sticky;
		}

		protected override void OnUnRegistered (Context context, string registrationId)
		{
		}

		protected override bool OnRecoverableError (Context context, string errorId)
		{
			Console.WriteLine("+++++Recoverable Error: " + errorId);
			return base.OnRecoverableError (context, errorId);
		}
		protected override void OnMessage (Context context, Intent intent)
		{
            
			StringBuilder message = new StringBuilder();
			// With no intent or extras, no notification is shown. A missing "message" extra still
			// gives a notification whose text is only a line break, because the null-conditional
			// yields null.
			if (intent != null && intent.Extras != null) {
				message.AppendLine (intent.Extras.Get ("message")?.ToString ());
                                    CreateNotification(context, "Sảnh Rồng", message.ToString());

			}
		}
        void CreateNotification(Context context, string title, string desc)
		{
			NotificationManager notificationManager = this.GetSystemService(Context.NotificationService) as NotificationManager;
			Notification notification = new Notification (Resource.Drawable.NotificationIcon, title);
			Intent notificationIntent = new Intent(this, typeof(MainActivity));
			// AutoCancel removes the notification once the user taps it.
			notification.Flags = NotificationFlags.AutoCancel;
			// Request code 0 with UpdateCurrent reuses one pending intent for every push and
			// updates it in place.
			notification.SetLatestEventInfo(this, title, desc, PendingIntent.GetActivity(this, 0, notificationIntent, PendingIntentFlags.UpdateCurrent));
			notification.Defaults = NotificationDefaults.All;
			// Notification id 1 is always used, so each new push replaces the previous one.
			if (notificationManager != null) notificationManager.Notify(1, notification);
			PowerManager pm = (PowerManager)context.GetSystemService(Context.PowerService);
	        PowerManager.WakeLock wl = pm.NewWakeLock(WakeLockFlags.Full | WakeLockFlags.AcquireCausesWakeup, "TAG");
	        // Wakes the screen, and the timeout releases the wake lock after 15 seconds.
	        wl.Acquire(15000);
		}

        
	}
}
