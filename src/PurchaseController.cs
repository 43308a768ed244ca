/*
 * Runs the battery-pack coin store screen. OnEnable subscribes to the inventory and coin-bank
 * events, then requests product data and rewrites the pack labels and prices with fixed values. A
 * later inventory result can replace those prices with store prices and cache each price in
 * micros. Purchases go one of two ways: PurchaseAndroid hands the id to the Android activity and
 * relies on PaySuccess being called afterwards, while PurchaseAndroid1 uses the Google IAB
 * callbacks and guards itself with activeCheck so only one purchase is in flight.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

using Prime31;
using System;
using System.Linq;


public class PurchaseController : MonoBehaviour
{
    public Text Prices1;
    public Text Prices2;
    public Text Prices3;
    public Text Prices4;
    public Text coinText;

    public GameObject coins;
    public GameObject cards;
    public Text buttonChange;
    /// <summary>
    /// Set while a PurchaseAndroid1 purchase is pending; the success handler and the failure
    /// handlers clear it again.
    /// </summary>
    bool activeCheck;

    /// <summary>
    /// Price of each pack in hundredths of the store currency, indexed by pack number minus one; it
    /// is filled by ChangeValues and read by the analytics calls in purchaseSucceededEvent.
    /// </summary>
    int[] micros = new int[4];

    void Awake()
    {
        Debug.Log("只能在本界面打开" + gameObject.name);
    }
    void OnEnable()
    {
        // The handlers are subscribed before RequestProductData runs, so an inventory result that
        // comes back during that call is still caught.
        GoogleIABManager.queryInventorySucceededEvent += ChangeValues;
        Blackboard.Instance.saveData.onBatteryBankChangedEvent += OnBatteriesChangedCanvas;

        RequestProductData();
        

    }
    void OnDisable()
    {
        GoogleIABManager.queryInventorySucceededEvent -= ChangeValues;
        Blackboard.Instance.saveData.onBatteryBankChangedEvent -= OnBatteriesChangedCanvas;
     
    }
    /// <summary>
    /// Both panels are flipped, so exactly one stays visible only if they start in opposite states.
    /// The button names the hidden panel, for example "Power Ups" while the coins panel shows.
    /// </summary>
    public void Selector()
    {
        coins.SetActive(!coins.activeSelf);
        cards.SetActive(!cards.activeSelf);
        if (coins.activeSelf)
        {
            buttonChange.text = "Power Ups";
        }
        else
        {
            buttonChange.text = "Coins";
        }
    }
    /// <summary>
    /// Only the first argument is displayed; _newAmount is ignored.
    /// </summary>
    void OnBatteriesChangedCanvas(int _currentAmount, int _newAmount)
    {
        coinText.text = _currentAmount.ToString();
    }
    public void RequestProductData()
    {

        Debug.Log("STORE: Lanzando request product data");

        var productIdAndroid = new string[] { "com.marvelous.runbot.batterypack1","com.marvelous.runbot.batterypack2",
            "com.marvelous.runbot.batterypack3","com.marvelous.runbot.batterypack4" };
        var productID = new string[] {"com.norraria.runbot.BatteryPack1", "com.norraria.runbot.BatteryPack2",
            "com.norraria.runbot.BatteryPack3","com.norraria.runbot.BatteryPack4" };

        // The iOS ids come first and the Android ids second; the callback only logs the list it
        // receives.
        IAP.requestProductData(productID, productIdAndroid, productList =>
        {
            Debug.Log("Product list received");
            Prime31.Utils.logObject(productList);
        });
        Debug.Log("[IOS] Contador id " +productID.Length) ;
        RequestProductData1();
    }
 
    /// <summary>
    /// Walks this object and its active descendants. Any Text that reads "Pack N\n" becomes the
    /// coin label, and the amounts 200, 600, 2900 and 5000 become 1000, 4500, 11000 and 22000, the
    /// same amounts PaySuccess awards. The checks run in sequence on each element, but a replaced
    /// value matches none of the later ones.
    /// </summary>
    public void RequestProductData1(){
        Debug.Log ("加载商店");
        var translate = gameObject.GetComponentsInChildren<Transform>();
        for  (int i =0;i<translate.Length;i++){
        Debug.Log ("商店界面"+translate[i].name+i);
        if(translate[i].GetComponent<Text>()!=null){
                Debug.Log("文本"+translate[i].GetComponent<Text>().text+"空");
            if(translate[i].GetComponent<Text>().text=="Pack 1\n"){
              translate[i].GetComponent<Text>().text="金币 ";
                    }
               if(translate[i].GetComponent<Text>().text=="Pack 2\n"){
              translate[i].GetComponent<Text>().text="金币 ";
                    }
               if(translate[i].GetComponent<Text>().text=="Pack 3\n"){
              translate[i].GetComponent<Text>().text="金币 ";
                    }
               if(translate[i].GetComponent<Text>().text=="Pack 4\n"){
              translate[i].GetComponent<Text>().text="金币 ";
                    }
              if(translate[i].GetComponent<Text>().text=="200"){
                   translate[i].GetComponent<Text>().text="1000";
                    }
               if(translate[i].GetComponent<Text>().text=="600"){
                   translate[i].GetComponent<Text>().text="4500";
                    }
                if(translate[i].GetComponent<Text>().text=="2900"){
                   translate[i].GetComponent<Text>().text="11000";
                    }
                 if(translate[i].GetComponent<Text>().text=="5000"){
                   translate[i].GetComponent<Text>().text="22000";
                    }
        }
        }
        // These fixed prices stay until ChangeValues overwrites them with store prices.
        Prices1.text="10元";
        Prices2.text="30元";
        Prices3.text="68元";
        Prices4.text="128元";

    }
    /// <summary>
    /// Matches each SKU to a pack by the substring "Pack N" in its title. priceAmountMicros is in
    /// millionths, so dividing by 10000 leaves hundredths: 1990000 becomes 199. A SKU whose title
    /// holds no pack name changes nothing.
    /// </summary>
    void ChangeValues(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        Debug.Log("STORE: entrando en change values");


        foreach (var productInventoryItem in skus)
        {
            Debug.Log("STORE: hay items");
            if (productInventoryItem.title.Contains("Pack 1"))
            {
                Prices1.text = productInventoryItem.price;
                micros[0] = (int)(productInventoryItem.priceAmountMicros / 10000);
            }
            if (productInventoryItem.title.Contains("Pack 2"))
            {
                Prices2.text = productInventoryItem.price;
                micros[1] = (int)(productInventoryItem.priceAmountMicros / 10000);
            }
            if (productInventoryItem.title.Contains("Pack 3"))
            {
                Prices3.text = productInventoryItem.price;
                micros[2] = (int)(productInventoryItem.priceAmountMicros / 10000);
            }
            if (productInventoryItem.title.Contains("Pack 4"))
            {
                Prices4.text = productInventoryItem.price;
                micros[3] = (int)(productInventoryItem.priceAmountMicros / 10000);
            }
            
        }

    }


    /// <summary>
    /// Subscribed only by PurchaseAndroid1. It passes the pack's amount (200, 600, 2900 or 5000) to
    /// SetBankData for soft coins and logs a resource event and a Google Play business event priced
    /// from micros. An unknown id awards nothing, but the game is still saved and the handler is
    /// still removed.
    /// </summary>
    void purchaseSucceededEvent(GooglePurchase purchase)
    {
        Debug.Log("purchaseSucceededEvent: " + purchase);

     
        switch (purchase.productId)
        {
            case "com.marvelous.runbot.batterypack1":
                Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, 200);
                GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource,
                           "Coin", 200, "Purchase", purchase.productId);
                // micros[0] is still 0 here unless an inventory query has already succeeded.
                GameAnalyticsSDK.GameAnalytics.NewBusinessEventGooglePlay("USD", micros[0], "Coin", purchase.productId, Application.loadedLevelName, IAPComboManager.Instance().key, purchase.signature);
                break;
            case "com.marvelous.runbot.batterypack2":
                Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, 600);
                GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource,
                        "Coin", 600, "Purchase", purchase.productId);
                GameAnalyticsSDK.GameAnalytics.NewBusinessEventGooglePlay("USD", micros[1], "Coin", purchase.productId, Application.loadedLevelName, IAPComboManager.Instance().key, purchase.signature);
                break;
            case  "com.marvelous.runbot.batterypack3":
                Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, 2900);
                GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource,
                        "Coin", 2900, "Purchase", purchase.productId);
                GameAnalyticsSDK.GameAnalytics.NewBusinessEventGooglePlay("USD", micros[2], "Coin", purchase.productId, Application.loadedLevelName, IAPComboManager.Instance().key, purchase.signature);
                break;
            case "com.marvelous.runbot.batterypack4":
                Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, 5000);
                GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource,
                        "Coin", 5000, "Purchase", purchase.productId);
                GameAnalyticsSDK.GameAnalytics.NewBusinessEventGooglePlay("USD", micros[3], "Coin", purchase.productId, Application.loadedLevelName, IAPComboManager.Instance().key, purchase.signature);
               break;
         
        }
        Blackboard.Instance.SaveGame();
        // Removing the handler and clearing activeCheck lets the next PurchaseAndroid1 call start
        // a new purchase.
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        activeCheck = false;

    }
    /// <summary>
    /// Takes a product id string and awards the larger amounts 1000, 4500, 11000 or 22000. Any
    /// other id awards nothing, yet the game is still saved and the toast is still shown.
    /// </summary>
    public void PaySuccess(string purchase) {
        Debug.Log("支付成功 ");
        switch (purchase)
        {
            case "com.marvelous.runbot.batterypack1":
                Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, 1000);
                break;
            case "com.marvelous.runbot.batterypack2":
                Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, 4500);
                break;
            case "com.marvelous.runbot.batterypack3":
                Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, 11000);
                break;
            case "com.marvelous.runbot.batterypack4":
                Blackboard.Instance.saveData.SetBankData(RunbotSaveGame.COIN_TYPES.Soft, 22000);
                break;

        }
        Blackboard.Instance.SaveGame();
        androidToast();
    }
    /// <summary>
    /// Calls the current Android activity's Java method "Toast" through JNI, so this only works in
    /// an Android player.
    /// </summary>
    public void androidToast()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("Toast");
    }
    public void PurchaseAndroid(string androidID)
    {
        Debug.Log(androidID);
        androidinitBeforePay(androidID);
    }
    /// <summary>
    /// Calls the activity's Java method "initBeforePay" with the product id. Coins are awarded only
    /// when PaySuccess is later called with that id.
    /// </summary>
    public void androidinitBeforePay(string id)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("initBeforePay", id);
    }

    public void PurchaseAndroid1(string androidID)             
    {
        Debug.Log(androidID);
         // A second call made while a purchase is pending is ignored, so the event handlers are
         // never subscribed twice.
         if(!activeCheck){
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += CheckActive;
        var productId = androidID;
        IAP.purchaseConsumableProduct(productId, (didSucceed, error) =>
        {
             
            Debug.Log("purchasing product " + productId + " result: " + didSucceed);
            if (!didSucceed)
                Debug.Log("purchase error: " + error);
        });
             // The flag is set after purchaseConsumableProduct is issued; the callback passed to
             // it only logs the result.
             activeCheck=true;       

        }

    }
    /// <summary>
    /// Failure path for PurchaseAndroid1: it clears the pending flag and removes both handlers, so
    /// a retry starts from a clean state.
    /// </summary>
    void CheckActive(string a, int b)
    {
        activeCheck = false;
        GoogleIABManager.purchaseFailedEvent -= CheckActive;
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
    }
    /// <summary>
    /// This single-argument overload only clears the flag and touches no subscriptions.
    /// </summary>
    void CheckActive(string a)
    {
        activeCheck = false;
       
    }
    public void PurchaseIOS(string IOSid)
    {
      
    }
}
