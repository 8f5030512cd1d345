/*
 * Android broadcast receiver for GCM pushes. It accepts receive, registration and retry intents
 * sent with the c2dm SEND permission and, through its base class, passes them to
 * PushHandlerService. SENDER_IDS lists the sender ids and TAG names the log tag.
 */
using Android.App;
using Android.Content;
using PushSharp.Client;

namespace Talvavik
{
	[BroadcastReceiver(Permission="com.google.android.c2dm.permission.SEND")]
	[IntentFilter(new string[]{"com.google.android.c2dm.intent.RECEIVE" }, Categories = new string[]{ "@PACKAGE_NAME@" })]
	[IntentFilter(new string[]{"com.google.android.c2dm.intent.REGISTRATION" }, Categories = new string[]{ "@PACKAGE_NAME@" })]
	[IntentFilter(new string[]{"com.google.android.gcm.intent.RETRY" }, Categories = new string[]{ "@PACKAGE_NAME@" })]
	public class PushHandlerBroadcastReceiver : PushHandlerBroadcastReceiverBase<PushHandlerService> {
		public static string[] SENDER_IDS = new string[]{"YOUR_GCM_SENDER_ID"};

		public const string TAG = "SanhrongPush";

		public PushHandlerBroadcastReceiver ()
		{
		}
	}
}
