// Stand-in for the Android in-app billing plug-in (Java class com.dorbetor.purchase.PurchasePlugin, reached through AndroidJavaObject): every purchase answers unpaid unless a test marks the product paid.
using System.Collections.Generic;
using UnityEngine;

namespace com.dorbetor.purchase
{
	public class PurchasePlugin
	{
		static readonly HashSet<string> paid = new HashSet<string>();
		static int orders;

		// Only a test calls this: the next purchase of that product goes through as paid.
		public static void MarkPaid(string productId) { paid.Add(productId); }

		string receiver;
		string signedData;
		string signature;

		public void init(string gameObjectName) { receiver = gameObjectName; }

		public void buyProduct(string productId)
		{
			if (!paid.Remove(productId))
			{
				Send("OnPluginPaymentTransaction", "PaymentTransactionFailed");
				return;
			}
			orders++;
			signedData = "{\"orderId\":\"stand-in." + orders + "\",\"productId\":\"" + productId + "\",\"purchaseState\":0}";
			signature = "stand-in";
			Send("OnPluginPaymentTransaction", "PaymentTransactionPurchased");
		}

		public string getSignedData() { return signedData; }
		public string getSignature() { return signature; }
		public string getTransaction() { return signedData; }

		public void finishTransaction()
		{
			signedData = null;
			signature = null;
		}

		public void destroy() { receiver = null; }

		// No one answers a device dialog here: each is closed with its cancel button.
		public void showAlertConfrim(string title, string msg) { Send("OnPluginConfrimAgeLimit", "ConfrimAgeLimitCancel"); }
		public void showPickerInput(string year, string month, bool firstAccess) { Send("OnPluginInputAgeLimitFailed", "InputAgeLimitCancel"); }
		public void showAlertSVError(string title, string msg) { Send("OnPluginInputAgeLimitFailed", "InputAgeLimitCancel"); }
		public static void showSystemDialog(string title, string msg) { Debug.Log("[PurchasePlugin] " + title + ": " + msg); }

		// UnitySendMessage: delivered on a later frame, as the device plug-in's answer would be.
		void Send(string method, string arg)
		{
			if (receiver == null) return;
			Pump.queue.Enqueue(new KeyValuePair<string, string[]>(receiver, new[] { method, arg }));
			if (Pump.instance == null)
			{
				GameObject go = new GameObject("PurchasePluginPump");
				Object.DontDestroyOnLoad(go);
				Pump.instance = go.AddComponent<Pump>();
			}
		}

		public class Pump : MonoBehaviour
		{
			internal static readonly Queue<KeyValuePair<string, string[]>> queue = new Queue<KeyValuePair<string, string[]>>();
			internal static Pump instance;

			void Update()
			{
				int n = queue.Count;
				while (n-- > 0)
				{
					KeyValuePair<string, string[]> m = queue.Dequeue();
					GameObject go = GameObject.Find(m.Key);
					if (go != null) go.SendMessage(m.Value[0], m.Value[1], SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
