// Stand-in for the Prime31 Facebook and Google billing plug-ins: Facebook signs in a local player and
// answers graph requests from scores.json in the data folder; billing never takes a payment.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Prime31
{
    /// <summary>
    /// Imitates the Prime31 Facebook and Google billing plug-ins offline: sign-in state and scores
    /// are kept in files under the persistent data folder, not on Facebook or Google Play. Answers
    /// and events are not delivered during the call: they are queued on a hidden runner object,
    /// which carries the two manager components and runs the queue on its next Update, so callers
    /// hear back a frame later.
    /// </summary>
    public enum HTTPVerb { GET }

    public class P31Error
    {
        public string message;

        public override string ToString() { return message; }
    }

    public static class Utils
    {
        /// <summary>Logs an object (dictionaries and lists as JSON).</summary>
        public static void logObject(object obj)
        {
            string text;
            try { text = obj is string s ? s : JsonConvert.SerializeObject(obj, Formatting.Indented); }
            catch (Exception) { text = obj == null ? "null" : obj.ToString(); }
            Debug.Log(text);
        }
    }

    /// <summary>Runs the plug-ins' answers on a later frame, as the native side would, from a hidden
    /// object that also carries the managers.</summary>
    class P31Runner : MonoBehaviour
    {
        static P31Runner runner;
        static readonly List<Action> pending = new List<Action>();

        internal static GameObject Object
        {
            get
            {
                if (runner == null)
                {
                    pending.Clear();
                    GameObject go = new GameObject("Prime31");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    runner = go.AddComponent<P31Runner>();
                    go.AddComponent<FacebookManager>();
                    go.AddComponent<GoogleIABManager>();
                }
                return runner.gameObject;
            }
        }

        internal static void Post(Action action)
        {
            Ensure();
            pending.Add(action);
        }

        internal static void Ensure()
        {
            if (Object == null) Debug.LogError("[Prime31 stand-in] no runner object");
        }

        void Update()
        {
            Action[] due = pending.ToArray();
            pending.Clear();
            foreach (Action action in due) action();
        }
    }

    /// <summary>The Facebook plug-in's events, raised a frame after the call that causes them.</summary>
    public class FacebookManager : MonoBehaviour
    {
        public static event Action sessionOpenedEvent;
        public static event Action<string> shareDialogSucceededEvent;
#pragma warning disable 0067 // never raised here: logins and dialogs always succeed
        public static event Action<P31Error> loginFailedEvent;
        public static event Action<P31Error> shareDialogFailedEvent;
#pragma warning restore 0067

        /// <summary>What the native side calls when a session opens.</summary>
        public void sessionOpened(string accessToken)
        {
            if (sessionOpenedEvent != null) sessionOpenedEvent();
        }

        internal static void RaiseShareSucceeded(string postId)
        {
            if (shareDialogSucceededEvent != null) shareDialogSucceededEvent(postId);
        }
    }

    public class FacebookGameRequestContent
    {
        public string message;
        public string title;
    }

    /// <summary>Session, login and dialogs. The session is a file in the data folder, so it lasts
    /// from one run to the next until logout.</summary>
    public static class FacebookCombo
    {
        static string SessionPath { get { return Path.Combine(Application.persistentDataPath, "facebook_session.txt"); } }

        internal static bool LoggedIn { get { return File.Exists(SessionPath); } }

        public static void init()
        {
            P31Runner.Ensure();
            Debug.Log("[Facebook stand-in] init");
        }

        public static bool isSessionValid() { return LoggedIn; }

        static void Login(string kind, string[] permissions)
        {
            Debug.Log("[Facebook stand-in] login with " + kind + " permissions: " + string.Join(", ", permissions ?? new string[0]));
            Directory.CreateDirectory(Application.persistentDataPath);
            // Signs in at once, with no login screen and no network. The real plug-in asks the
            // user through Facebook, while here the requested permissions are only logged.
            File.WriteAllText(SessionPath, Facebook.PlayerName);
            P31Runner.Post(() => P31Runner.Object.GetComponent<FacebookManager>().sessionOpened("local-access-token"));
        }

        public static void loginWithReadPermissions(string[] permissions) { Login("read", permissions); }

        public static void loginWithPublishPermissions(string[] permissions) { Login("publish", permissions); }

        public static void logout()
        {
            Debug.Log("[Facebook stand-in] logout");
            if (File.Exists(SessionPath)) File.Delete(SessionPath);
        }

        public static void showAppInviteDialog(string appLinkUrl, string previewImageUrl = null)
        {
            // Only logs. Unlike the real plug-in, no invite dialog is shown.
            Debug.Log("[Facebook stand-in] app invite dialog: " + appLinkUrl + (previewImageUrl != null ? " " + previewImageUrl : "") + " (completed)");
        }

        public static void showFacebookShareDialog(Dictionary<string, object> parameters)
        {
            Debug.Log("[Facebook stand-in] share dialog: " + JsonConvert.SerializeObject(parameters) + " (completed)");
            P31Runner.Post(() => FacebookManager.RaiseShareSucceeded("local-share"));
        }

        public static void showGameRequestDialog(FacebookGameRequestContent content)
        {
            Debug.Log("[Facebook stand-in] game request dialog: " + (content == null ? "" : content.title + ": " + content.message) + " (completed)");
        }
    }

    public static class FacebookAndroid
    {
        public static string getAccessToken() { return FacebookCombo.LoggedIn ? "local-access-token" : ""; }
    }

    /// <summary>The Graph API, answered locally: "me", "me/friends", "me/scores" and "{appId}/scores"
    /// come from scores.json in the data folder, shaped {"data":[{"score":N,"user":{"id","name"}}]}.
    /// The game's posted scores go there as the row of the local player; other rows are friends.</summary>
    public class Facebook
    {
        public const string PlayerId = "local-player";
        static Facebook instanceValue;

        public static Facebook instance { get { return instanceValue ?? (instanceValue = new Facebook()); } }

        public bool debugRequests;

        internal static string PlayerName
        {
            get
            {
                string name = Environment.GetEnvironmentVariable("FACEBOOK_PLAYER_NAME");
                return string.IsNullOrEmpty(name) ? "Player" : name;
            }
        }

        static string ScoresPath { get { return Path.Combine(Application.persistentDataPath, "scores.json"); } }

        static JArray ReadRows()
        {
            if (!File.Exists(ScoresPath)) return new JArray();
            try
            {
                JToken root = JToken.Parse(File.ReadAllText(ScoresPath));
                JArray rows = (root is JObject o ? o["data"] : root) as JArray;
                return rows ?? new JArray();
            }
            catch (JsonException e)
            {
                Debug.LogError("[Facebook stand-in] scores.json unreadable: " + e.Message);
                return new JArray();
            }
        }

        static string IdOf(JToken row) { return (string)row.SelectToken("user.id") ?? ""; }

        /// <summary>JSON as the plug-in hands it over: dictionaries, lists, long, double, string, bool.</summary>
        static object Plain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object: return ((JObject)token).Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
                case JTokenType.Array: return token.Select(Plain).ToList();
                case JTokenType.Integer: return (long)token;
                case JTokenType.Float: return (double)token;
                case JTokenType.Boolean: return (bool)token;
                case JTokenType.Null: return null;
                default: return (string)token;
            }
        }

        object Answer(string path, out string error)
        {
            error = null;
            string p = (path ?? "").Trim('/');
            JArray rows = ReadRows();
            IEnumerable<JToken> sorted = rows.OrderByDescending(r => (long?)r["score"] ?? 0);
            if (p == "me") return new Dictionary<string, object> { { "id", PlayerId }, { "name", PlayerName } };
            if (p == "me/friends")
                return new Dictionary<string, object>
                {
                    { "data", rows.Where(r => IdOf(r) != PlayerId).Select(r => Plain(r["user"])).ToList() }
                };
            if (p == "me/scores")
                return new Dictionary<string, object> { { "data", sorted.Where(r => IdOf(r) == PlayerId).Select(Plain).ToList() } };
            if (p.EndsWith("/scores"))
                return new Dictionary<string, object> { { "data", sorted.Select(Plain).ToList() } };
            error = "Unsupported graph path: " + path;
            return null;
        }

        public void graphRequest(string graphPath, Action<string, object> completionHandler)
        {
            graphRequest(graphPath, HTTPVerb.GET, completionHandler);
        }

        public void graphRequest(string graphPath, HTTPVerb httpMethod, Action<string, object> completionHandler)
        {
            if (debugRequests) Debug.Log("[Facebook stand-in] graph " + httpMethod + " " + graphPath);
            string error = null;
            // No request leaves the device. The answer is built from scores.json, and a path other
            // than the four handled by Answer gives an error instead of the Graph API's reply.
            object result = FacebookCombo.LoggedIn ? Answer(graphPath, out error) : null;
            if (!FacebookCombo.LoggedIn) error = "No open session";
            P31Runner.Post(() => { if (completionHandler != null) completionHandler(error, result); });
        }

        /// <summary>Sets the local player's score (their row in scores.json).</summary>
        public void postScore(int score, Action<bool> completionHandler)
        {
            bool ok = FacebookCombo.LoggedIn;
            if (ok)
            {
                JArray rows = ReadRows();
                // Scores go into the local file, not to Facebook: any earlier rows of the local
                // player are dropped first, so the file holds one score for them.
                foreach (JToken row in rows.Where(r => IdOf(r) == PlayerId).ToList()) row.Remove();
                rows.Add(new JObject { ["score"] = score, ["user"] = new JObject { ["id"] = PlayerId, ["name"] = PlayerName } });
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllText(ScoresPath, new JObject { ["data"] = rows }.ToString());
                Debug.Log("[Facebook stand-in] score posted: " + score);
            }
            P31Runner.Post(() => { if (completionHandler != null) completionHandler(ok); });
        }

        public void postImage(byte[] image, string message, Action<string, object> completionHandler)
        {
            Debug.Log("[Facebook stand-in] image posted (" + (image == null ? 0 : image.Length) + " bytes): " + message);
            P31Runner.Post(() =>
            {
                if (completionHandler != null) completionHandler(null, new Dictionary<string, object> { { "id", "local-photo" } });
            });
        }

        /// <summary>The other players of scores.json, as a Hashtable whose "data" is an ArrayList of
        /// Hashtables with id and name.</summary>
        public void getFriends(Action<string, object> completionHandler)
        {
            ArrayList data = new ArrayList();
            foreach (JToken row in ReadRows().Where(r => IdOf(r) != PlayerId))
                data.Add(new Hashtable { { "id", IdOf(row) }, { "name", (string)row.SelectToken("user.name") ?? "" } });
            Hashtable result = new Hashtable { { "data", data } };
            bool ok = FacebookCombo.LoggedIn;
            P31Runner.Post(() => { if (completionHandler != null) completionHandler(ok ? null : "No open session", ok ? result : null); });
        }

        /// <summary>A blank 50x50 picture named after the user id.</summary>
        public void fetchProfileImageForUserId(string userId, Action<Texture2D> completionHandler)
        {
            P31Runner.Post(() =>
            {
                // The real plug-in fetches the user's profile picture. This texture is blank, and
                // only its name carries the id.
                Texture2D texture = new Texture2D(50, 50);
                texture.name = userId;
                if (completionHandler != null) completionHandler(texture);
            });
        }
    }

    public class GooglePurchase
    {
        public string productId;
        public string orderId;
        public string signature;

        public override string ToString() { return "<GooglePurchase> productId: " + productId + ", orderId: " + orderId; }
    }

    public class GoogleSkuInfo
    {
        public string productId;
        public string title;
        public string price;
        public long priceAmountMicros;
        public string priceCurrencyCode;
        public string description;
    }

    /// <summary>The billing plug-in's events. Purchases always fail here (user cancelled).</summary>
    public class GoogleIABManager : MonoBehaviour
    {
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
#pragma warning disable 0067 // never raised: the stand-in takes no payment
        public static event Action<GooglePurchase> purchaseSucceededEvent;
#pragma warning restore 0067
        public static event Action<string, int> purchaseFailedEvent;

        internal static void RaiseInventory(List<GoogleSkuInfo> skus)
        {
            if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(new List<GooglePurchase>(), skus);
        }

        internal static void RaisePurchaseFailed(string error, int response)
        {
            if (purchaseFailedEvent != null) purchaseFailedEvent(error, response);
        }
    }

    public class IAPProduct
    {
        public string productId;
        public string title;
        public string price;
        public string description;
        public string currencyCode;
    }

    /// <summary>The cross-platform billing calls. The store's product data is products.json in the
    /// data folder (a list of {productId, title, price, priceAmountMicros, priceCurrencyCode,
    /// description}, as the store's console lists them; none without it); every purchase is
    /// cancelled: nothing is ever paid for.</summary>
    public static class IAP
    {
        static string ProductsPath { get { return Path.Combine(Application.persistentDataPath, "products.json"); } }

        /// <summary>The listed products among those asked for.</summary>
        static List<GoogleSkuInfo> Listed(string[] skus)
        {
            if (!File.Exists(ProductsPath)) return new List<GoogleSkuInfo>();
            try
            {
                List<GoogleSkuInfo> all = JsonConvert.DeserializeObject<List<GoogleSkuInfo>>(File.ReadAllText(ProductsPath)) ?? new List<GoogleSkuInfo>();
                return all.Where(p => p != null && skus != null && skus.Contains(p.productId)).ToList();
            }
            catch (JsonException e)
            {
                Debug.LogError("[Billing stand-in] products.json unreadable: " + e.Message);
                return new List<GoogleSkuInfo>();
            }
        }

        public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
        {
            List<GoogleSkuInfo> skus = Listed(androidSkus);
            Debug.Log("[Billing stand-in] product data asked for: " + string.Join(", ", androidSkus ?? new string[0]) + " (" + skus.Count + " listed)");
            // Product data comes from products.json, not from the store. With no file, or no
            // matching ids, the list is empty.
            List<IAPProduct> products = skus.Select(p => new IAPProduct { productId = p.productId, title = p.title, price = p.price, description = p.description, currencyCode = p.priceCurrencyCode }).ToList();
            P31Runner.Post(() =>
            {
                GoogleIABManager.RaiseInventory(skus);
                if (completionHandler != null) completionHandler(products);
            });
        }

        public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler)
        {
            const string error = "Purchase cancelled: billing is not available";
            Debug.Log("[Billing stand-in] purchase of " + productId + " cancelled (nothing is paid)");
            P31Runner.Post(() =>
            {
                GoogleIABManager.RaisePurchaseFailed(error, 1);
                if (completionHandler != null) completionHandler(false, error);
            });
        }
    }

    /// <summary>Holds the billing key the game reports with purchases.</summary>
    public class IAPComboManager
    {
        static IAPComboManager instance;

        public string key = "";

        public static IAPComboManager Instance() { return instance ?? (instance = new IAPComboManager()); }
    }
}
