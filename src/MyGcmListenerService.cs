/*
 * Turns each incoming push message into a system notification. OnMessageReceived reads the
 * "message" string from the payload, logs it with the sender and passes it to SendNotification.
 * SendNotification builds a notification that opens pedidoOk with the text in the "mensaje" extra.
 */
using System;
using Android.App;
using Android.Content;
using Android.Gms.Gcm;
using Android.OS;
using Android.Media;
using Newtonsoft.Json;

namespace solnoTra
{
    [Service(Exported = false), IntentFilter(new[] { "com.google.android.c2dm.intent.RECEIVE" })]
    public class MyGcmListenerService : GcmListenerService
    {
        public override void OnMessageReceived(string from, Bundle data)
        {
            // Null when the payload has no "message" key; that null then flows into the
            // notification text and the extra.
            var message = data.GetString("message");
            Android.Util.Log.Debug("MyGcmListenerService", "From:    " + from);
            Android.Util.Log.Debug("MyGcmListenerService", "Message: " + message);

            SendNotification(message);
        }

        void SendNotification(string message)
        {
            var intent = new Intent(this, typeof(pedidoOk));
            intent.PutExtra("mensaje", message);
            intent.AddFlags(ActivityFlags.ClearTop);
            // Every notification reuses request code 0, so Android hands back the pending intent
            // not yet tapped: UpdateCurrent puts this message in it; OneShot makes it usable once.
            var pendingIntent = PendingIntent.GetActivity(this, 0 /* Request code */, intent,
                                  PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent);

            var notificationBuilder = new Notification.Builder(this)
                        .SetSmallIcon(Resource.Mipmap.Icon)
                        .SetContentTitle(GetString(Resource.String.app_name))
                        .SetContentText(message)
                        .SetAutoCancel(true)
                        .SetDefaults(NotificationDefaults.Sound | NotificationDefaults.Vibrate)
                        .SetContentIntent(pendingIntent)
                        .SetWhen(Java.Lang.JavaSystem.CurrentTimeMillis());

            var notificationManager = (NotificationManager)GetSystemService(Context.NotificationService);
            // The notification id is always 0, so each new message replaces the one still shown
            // instead of adding another.
            notificationManager.Notify(0, notificationBuilder.Build());

        }

    }
}
