using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using System.Runtime.Serialization.Json;
using System;
using Android.Gms.Gcm.Iid;
using Android.Gms.Gcm;
using solnoTra;

namespace solnoTra
{
	/// <summary>
	/// Started by categoriaPrincipalNegocios when the app opens and on token refresh; a service
	/// gets no broadcasts, so the BOOT_COMPLETED filter starts nothing. It is not exported, so only
	/// this app can start it directly.
	/// </summary>
	[Service(Exported = false), IntentFilter(new[] { "android.intent.action.BOOT_COMPLETED" })]
	class RegistrationIntentService : IntentService
	{
		// Each entry is subscribed as "/topics/" plus its name.
		static readonly string[] Topics = { "global" };
		public RegistrationIntentService() : base("RegistrationIntentService")
		{
		}
		// Runs on the IntentService worker thread, so the blocking token and subscribe calls stay
		// off the UI thread.
		protected override void OnHandleIntent(Intent intent)
		{
			// Any failure is logged and dropped; nothing retries until the service is started
			// again.
			try
			{
				Log.Info("RegistrationIntentService", "Calling InstanceID.GetToken");
				// Serialises token retrieval, server registration and topic subscription on this
				// instance.
				lock (this)
				{
					// Initially this call goes out to the network to retrieve the token, subsequent calls are local.
					// R.string.gcm_defaultSenderId (the Sender ID) is typically derived from google-services.json. 
					// See https://developers.google.com/cloud-messaging/android/start for details on this file.

					// GET SENDER ID ID DE PROYECTO GOOGLE 
					var token = InstanceID.GetInstance(this).GetToken("YOUR_GCM_SENDER_ID", GoogleCloudMessaging.InstanceIdScope, null);
					Log.Info("RegistrationIntentService", "GCM Registration Token: " + token);
					// The token is registered with the app server before topics are subscribed; if
					// registration throws, no topic is subscribed.
					SendRegistrationToAppServer(token);
					SubscribeToTopics(token, Topics);
				}
			}
			catch (System.Exception e)
			{
				Log.Debug("RegistrationIntentService", "Failed to get a registration token");
				return;
			}
		}

		void SendRegistrationToAppServer(string token)
		{
			// The console echoes the token in plain text.
			System.Console.WriteLine("Token registrado {0}",token);
			md_carrito carrito = new md_carrito();
			System.Console.WriteLine(carrito.insertarToken(token));
		}

		void SubscribeToTopics(string token, string[] topics)
		{
			foreach (var topic in topics)
			{
				// Gets the pub/sub instance once per topic, inside the loop.
				GcmPubSub pubSub = GcmPubSub.GetInstance(this);
				pubSub.Subscribe(token, "/topics/" + topic, null);
			}
		}
	}
}
