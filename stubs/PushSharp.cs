// Stand-in for PushSharp.Client's Android base classes: the receiver hands each C2DM intent to the service,
// which dispatches it by action.
using System;
using Android.App;
using Android.Content;

namespace PushSharp.Client
{
    public class PushHandlerBroadcastReceiverBase<TService> : BroadcastReceiver where TService : PushHandlerServiceBase, new()
    {
        public override void OnReceive(Context context, Intent intent)
        {
            // A new service object is built for each intent and its OnStartCommand runs at once on
            // the receiver's call, unlike the library, which starts the Android service to handle
            // the intent.
            new TService().OnStartCommand(intent, StartCommandFlags.None, 1);
        }
    }

    public abstract class PushHandlerServiceBase : Context
    {
        public const string ActionMessage = "com.google.android.c2dm.intent.RECEIVE";
        public const string ActionRegistration = "com.google.android.c2dm.intent.REGISTRATION";
        public const string ActionRetry = "com.google.android.gcm.intent.RETRY";

        readonly string[] _senderIds;

        protected PushHandlerServiceBase(string[] senderIds)
        {
            _senderIds = senderIds;
        }

        protected abstract void OnError(Context context, string errorId);
        protected abstract void OnRegistered(Context context, string registrationId);
        protected abstract void OnUnRegistered(Context context, string registrationId);
        protected abstract void OnMessage(Context context, Intent intent);

        /// <summary>True asks for the registration to be retried.</summary>
        protected virtual bool OnRecoverableError(Context context, string errorId)
        {
            return true;
        }

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            var extras = intent.Extras;
            switch (intent.Action)
            {
                case ActionMessage:
                    OnMessage(this, intent);
                    break;
                case ActionRegistration:
                    var error = extras?.Get("error")?.ToString();
                    var unregistered = extras?.Get("unregistered")?.ToString();
                    if (error != null)
                    {
                        if (!OnRecoverableError(this, error))
                            OnError(this, error);
                    }
                    else if (unregistered != null)
                        OnUnRegistered(this, unregistered);
                    else
                        OnRegistered(this, extras?.Get("registration_id")?.ToString());
                    break;
                case ActionRetry:
                    // On a retry intent this stub only logs the sender ids and does not register
                    // with them again, unlike the library, which repeats the registration.
                    Console.WriteLine("registering again for {0}", string.Join(",", _senderIds));
                    break;
            }
            return StartCommandResult.NotSticky;
        }
    }
}
