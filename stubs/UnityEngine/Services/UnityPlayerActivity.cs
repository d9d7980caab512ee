// Stand-in for the Android side: the Unity player's activity (UnityPlayer.currentActivity) with the native SDK plugin's
// Google Play sign-in and store calls. The plugin answers as the native side does, later (on the next frame), with a JSON
// result {"type","errorCode","message":[…]} handed to the game's SDKResultHandler.Handler. The sign-in answers with a
// stand-in account (SignInAccount), no real service being asked. The store here is unpaid: a payment is answered as
// cancelled (code 1005), the product list is the store's catalogue below, there are no owned purchases. Only a test may
// make the next payment paid (PayNextPayment). Other calls of the activity do nothing.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public sealed class UnityPlayerActivity : AndroidJavaObject
    {
        // The plugin's code of a payment the player cancelled.
        public const int PAYMENT_CANCELLED = 1005;

        // The store's catalogue: product id → the price text the store shows.
        public static readonly Dictionary<string, string> StoreProducts = new Dictionary<string, string>
        {
            { "diamonds_80", "US$0.99" },
            { "diamonds_550", "US$4.99" },
            { "monthly_card", "US$4.99" },
            { "membership_7", "US$0.99" },
            { "membership_30", "US$2.99" },
            { "membership_360", "US$29.99" },
            { "premium_7", "US$1.99" },
            { "premium_30", "US$5.99" },
            { "premium_360", "US$59.99" },
            { "promotion_chest", "US$1.99" },
        };

        // Stand-in only, for tests: when set, the next payment is answered as paid, with a purchase of the asked product.
        public static bool PayNextPayment;

        // The platform account a sign-in answers (the one the player picks; a test may pick another): its id, which is
        // also its auth code, naming the account to the game server stand-in.
        public static string SignInAccount = "standin-google-1";

        private static MethodInfo s_Handler;

        public UnityPlayerActivity()
            : base("com.unity3d.player.UnityPlayerActivity")
        {
        }

        public override void Call(string methodName, params object[] args)
        {
            JObject call = args.Length > 0 && args[0] is string ? JObject.Parse((string)args[0]) : new JObject();
            if ((string)call["name"] != "GooglePlay")
            {
                return;
            }
            string method = methodName == "onCallSDK" ? (string)call["method"] : methodName;
            string parameters = (string)call["params"];
            switch (method)
            {
                case "onLogin":
                    Answer("login", 0, SignInAccount, "Stand-in Account", SignInAccount);
                    break;
                case "CheckAccountIsTest":
                    Answer("accountCheck", 0, "allow", "false");
                    break;
                case "onQueryInventory":
                    Answer("queryInventory", 0, JsonConvert.SerializeObject(Catalogue(parameters)), "0");
                    break;
                case "onCheckInventory":
                    Answer("checkInventory", 0, JsonConvert.SerializeObject(Catalogue(null)), "0");
                    break;
                case "onPayment":
                case "onPaymentSubscription":
                    Pay(method == "onPayment" ? "inapp" : "subs", JObject.Parse(parameters));
                    break;
                case "onConsumeInventory":
                    Answer("consume", 0);
                    break;
                case "onLogout":
                    Answer("logout", 0);
                    break;
            }
        }

        // The asked products (all when none are asked) that the store sells.
        private static Dictionary<string, string> Catalogue(string askedJson)
        {
            var products = new Dictionary<string, string>();
            List<string> asked = string.IsNullOrEmpty(askedJson) ? new List<string>(StoreProducts.Keys) : JsonConvert.DeserializeObject<List<string>>(askedJson);
            foreach (string id in asked)
            {
                string price;
                if (StoreProducts.TryGetValue(id, out price))
                {
                    products[id] = price;
                }
            }
            return products;
        }

        private static void Pay(string type, JObject request)
        {
            string productId = (string)request["productId"];
            if (!PayNextPayment || !StoreProducts.ContainsKey(productId))
            {
                Answer("payment", PAYMENT_CANCELLED);
                return;
            }
            PayNextPayment = false;
            var order = new JObject
            {
                ["orderId"] = "GPA.0000-" + request["orderId"],
                ["productId"] = productId,
                ["packageName"] = Application.identifier,
                ["autoRenewing"] = type == "subs",
                ["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                ["purchaseToken"] = Guid.NewGuid().ToString("N"),
            };
            var purchase = new JObject
            {
                ["type"] = type,
                ["orderId"] = (string)request["orderId"],
                ["productId"] = productId,
                ["signature"] = "standin-store",
                ["originalJson"] = order.ToString(Formatting.None),
            };
            Answer("payment", 0, purchase.ToString(Formatting.None));
        }

        private static void Answer(string type, int errorCode, params string[] message)
        {
            string json = new JObject
            {
                ["type"] = type,
                ["errorCode"] = errorCode,
                ["message"] = new JArray(message),
            }.ToString(Formatting.None);
            FramePump.Add(() =>
            {
                Handler().Invoke(null, new object[] { json });
                return true;
            });
        }

        // The game's SDKResultHandler.Handler(string), which the native side calls.
        private static MethodInfo Handler()
        {
            if (s_Handler == null)
            {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type type = assembly.GetType("SDKResultHandler");
                    if (type != null)
                    {
                        s_Handler = type.GetMethod("Handler", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null);
                        break;
                    }
                }
            }
            return s_Handler;
        }
    }
}
