#define USE_IAP_CACHE

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using OnePF;

namespace IAP {
  public class IAPInitialize : MonoBehaviour {
    private const string iapHead = "IAP";

    public bool useCache;
    public string googleRSAKey;
    public string MMAppId;
    public string MMAppKey;

    public List<IAPObject> iapList;

    private static IAPInitialize instance;

    public static List<IIAPEvent> IEvents = new List<IIAPEvent>();
    public static event Action OnReady;
    private static bool isReady;
    public static bool IsReady{
      get{ return isReady; }
      private set{
        isReady = value;
        if (OnReady != null && OnReady.GetInvocationList().Length>0 && value)
          OnReady();
      }
    }

    public string StoreName{
      get{
        switch (TTUtils.IMSI) {
          case Operator.CMCC:
            return OpenIAB_ChinaMobile.STORE;
          case Operator.CUCC:
            return OpenIAB_ChinaUnicom.STORE;
          case Operator.NONE:
          case Operator.CTCC:
            return OpenIAB_QuaroLix.STORE;
          default:
            return "Unsupported";
        }
      }
    }

    public static IAPStore Store {
      get {
        switch (TTUtils.IMSI) {
          case Operator.CMCC:
            return IAPStore.ChinaMobile;
          case Operator.CUCC:
            return IAPStore.ChinaUnicom;
          case Operator.NONE:
          case Operator.CTCC:
            return IAPStore.QuaroLix;
          default:
            return IAPStore.Undefined;
        }
      }
    }

    public static List<IAPInfo> all{get;private set;}
    

    #region SDK Interface
    public static bool Purchase(IAPSKU SKU) {
      return instance.purchase(SKU);
    }

    public static bool Purchase(IAPSKU SKU, PurchaseCallback callback) {
      return instance.purchase(SKU, callback);
    }

    public static bool Restore() {
      return instance.doRestore();
    }

    public static IAPInfo GetIAPInfo(IAPSKU SKU) {
      DEBUG.LogWithTag(iapHead, string.Format("Get IAPInfo by IAPSKU: {0}",SKU));

      IAPInfo invalidSKU = new IAPInfo(new IAPBase())
      {
        Details = new IAPInfo.IapDetails(SKU.ToString())
      };

      if (IsReady) {
        IAPInfo info = all.Find(match:(IAPInfo _info)=>{ return _info.SKU==SKU; });
        if (info==null) {
          DEBUG.LogErrorWithTag(tag: iapHead, message: string.Format("Undefined IAPSKU: {0}",SKU));
          return invalidSKU;
        } else return info;
      } else return invalidSKU;
    }
    #endregion

    #region Inventory/SkuDetails
    private void queryInventory(string flag) {
      DEBUG.LogWithTag(iapHead, string.Format("[{0}] Query Inventory.",flag));
      if (!isQuering) {
        isQuering = true;
        List<string> skus = new List<string>();
        iapList.ForEach((IAPObject obj)=>{ if (obj.Available) skus.Add(obj.Sku); });
        OpenIAB.queryInventory(skus.ToArray());
      } else DEBUG.LogWarningWithTag("IAP", string.Format("[{0}] The query is already in progress.",flag));
    }

    private void testQueryInventory() {
      OnePF.Inventory inventory = new OnePF.Inventory("{\"purchaseMap\":[],\"skuMap\":[]}");
      iapList.ForEach((IAPObject obj)=>{
        if (obj.Available) {
          inventory.AddSkuDetails(new OnePF.SkuDetails(
            string.Format("{{\"sku\":\"{0}\",\"title\":\"{1}\",\"description\":\"{2}\",\"price\":\"{3}\"}}",
              obj.SKU,
              string.IsNullOrEmpty(obj.Test.Title)?obj.RealStoreSku:obj.Test.Title,
              string.IsNullOrEmpty(obj.Test.Description)?obj.RealStoreSku:obj.Test.Description,
              string.IsNullOrEmpty(obj.Test.Price)?"$0.00":obj.Test.Price
            )
          ));
        }
      });
      queryInventorySucceededEvent(inventory);
    }
    #endregion

    #region Purchase/Consume
    bool hasUnconsumed;
    Queue<Purchase> unconsumed;
    private void checkUnconsumed() {
      if (hasUnconsumed) {
        if (unconsumed.Count > 0) {
          OpenIAB.consumeProduct(unconsumed.Dequeue());
        } else {
          hasUnconsumed=false;
          queryInventory("requery");
        }
      }
    }
    #endregion

    #region Purchase
    IAPSKU Purchasing {get;set;}
    PurchaseCallback purchaseCallback;

    private bool CanPurchase(IAPSKU SKU) {
      DEBUG.LogWithTag(iapHead,string.Format("Purchase IAPSKU:{0}",SKU));
      if (!IsReady) {
        DEBUG.LogErrorWithTag(iapHead,"Billing is not ready.");
        return false;
      }
      if (IAPSKU.Undefined != Purchasing) {
        DEBUG.LogErrorWithTag(iapHead,"Last purchase is not finished yet!");
        return false;
      }
      return true;
    }

    private bool purchase(IAPSKU SKU, PurchaseCallback callback) {
      if (callback == null) {
        DEBUG.LogErrorWithTag(iapHead,"Can't purchase SKU without callback!");
        return false;
      }
      if (!CanPurchase(SKU)) return false;

      IAPInfo info = all.Find(match:(IAPInfo _info)=>{ return _info.SKU==SKU; });
      if (info!=null && info.SKU!=IAPSKU.Undefined) {
        purchaseCallback = callback;
        return doPurchase(info);
      } else {
        DEBUG.LogErrorWithTag(iapHead, string.Format("Unavailable IAPSKU:{0} for purchase!",SKU));
        return false;
      }
    }

    private bool purchase(IAPSKU SKU) {
      if (!CanPurchase(SKU)) return false;

      IAPInfo info = all.Find(match:(IAPInfo _info)=>{ return _info.SKU==SKU && !_info.Invisible; });
      if (info!=null && info.SKU!=IAPSKU.Undefined){
        if(SKU==IAPSKU.VIP || SKU==IAPSKU.GoldPack) {
          TDAnalyticsPlugin.TrackingEventWithSingleParam("Gift_Pack",SKU.ToString(),"Detail","Click");
        }
        return doPurchase(info);
      } else {
        DEBUG.LogErrorWithTag(iapHead, string.Format("Unavailable visible IAPSKU:{0} for purchase!",SKU));
        return false;
      }
    }

    private bool doPurchase(IAPInfo info) {
      Purchasing=info.SKU;
      Action action = () =>{
        if (info.Subscription) OpenIAB.purchaseSubscription(info.Sku,string.Empty);
        else OpenIAB.purchaseProduct(info.Sku,string.Empty);
      };
      Execute(action);
      return true;
    }

    private void testPurchase(string sku) {
      consumePurchaseSucceededEvent(OnePF.Purchase.CreateFromSku(sku));
    }
    #endregion

    #region Restore
    bool isRestoring=false;
    private bool doRestore() {
      DEBUG.LogWithTag(tag: iapHead, message: "Restore...");
      if (!IsReady) {
        DEBUG.LogErrorWithTag(tag: iapHead, message: "Billing is not ready.");
        return false;
      }
      if (isRestoring) {
        DEBUG.LogErrorWithTag(tag: iapHead, message: "Last restore is not finished yet!");
        return false;
      }
      isRestoring = true;
      Action action = () =>{
        all.ForEach(delegate(IAPInfo item) {
          if (item.IsOwned||item.IsPurchased) {
            DEBUG.LogWithTag(tag: iapHead, message: string.Format("Already owned IAPSKU:{0}",item.SKU));
            Execute(()=>{ testTransactionRestore(item.RealStoreSku); },0.25f);
          }
        });
        Execute(testRestore,1.0f);
      };
      DEBUG.LogWithTag(tag: iapHead, message: "Restore do nothing on this platform.");
      isRestoring = false;
      return true;
    }

    private void testTransactionRestore(string storeSku) {
      transactionRestoredEvent(storeSku);
    }

    private void testRestore() {
      restoreSucceededEvent();
    }
    #endregion

    private void Execute(Action action, float delay=0.01f) {
      iapTrigger.Execute(action,delay);
    }

    IAPTrigger iapTrigger;
    private void Initialize() {
      if (IAPStore.Undefined == Store) {
        DEBUG.LogErrorWithTag(tag: iapHead, message: "IAPStore Undefined!");
        return;
      }
      DEBUG.LogWithTag(tag: iapHead, message: string.Format("[{0}] OpenIAB Initialize",StoreName));
      if (iapList.Count==0) {
        queryInventoryFailedEvent("Undefined IAP!");
        return;
      }
      DEBUG.LogWithTag(iapHead,string.Format("EventManager: {0}",OpenIAB.EventManager.name));

      all = new List<IAPInfo>();
      unconsumed = new Queue<Purchase>();
      iapList.ForEach((IAPObject obj)=>{
        if (obj.SKU == IAPSKU.Undefined) {
          DEBUG.LogErrorWithTag(tag: iapHead, message: string.Format("[Ignore] IAPSKU:{0}",obj.SKU));
          return;
        }
        if (string.IsNullOrEmpty(obj.RealStoreSku)) {
          DEBUG.LogErrorWithTag(tag: iapHead, message: string.Format("[Ignore] IAPSKU:{0} | RealStoreSku is null or empty!", obj.SKU));
          return;
        }
        if (obj.Available) {
          DEBUG.LogWithTag(tag: iapHead, message: string.Format("IAPSKU:{0}|{1}|{2}|{3}", obj.SKU, obj.RealStoreSku,obj.NonConsumable?"non-consumable":"consumable",obj.Invisible?"invisible":"visible"));
          OpenIAB.mapSku(obj.Sku,StoreName,obj.RealStoreSku);
        } else DEBUG.LogErrorWithTag(tag: iapHead, message: string.Format("[Ignore] IAPSKU:{0} | Not available on this platform [{1}].", obj.SKU,StoreName));
      });

      Options options = new Options();
      options.prefferedStoreNames = new string[]{StoreName};
      options.verifyMode = OptionsVerifyMode.VERIFY_SKIP;
      options.storeKeys = new Dictionary<string, string>();
      if (!string.IsNullOrEmpty(googleRSAKey)) {
        options.verifyMode = OptionsVerifyMode.VERIFY_ONLY_KNOWN;
        options.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, googleRSAKey);
      }
      OpenIAB.init(options);
    }

    private void Awake() {
      if (instance==null){
        DontDestroyOnLoad(this);
        instance=this;
        GameObject EventManager = new GameObject ("OpenIABEventManager");
        EventManager.AddComponent<OpenIABEventManager> ();
        EventManager.transform.parent=transform;

        GameObject PayPlugin = new GameObject ("PayPlugin");
        switch (TTUtils.IMSI) {
          case Operator.CUCC:
            PayPlugin.AddComponent<com.belranex.wo.PayPlugin>();
            break;
          case Operator.NONE:
          case Operator.CTCC:
            PayPlugin.AddComponent<com.belranex.egame.PayPlugin>();
            break;
        }
        PayPlugin.transform.parent=transform;

      }else{ Destroy(this); return; }

#if USE_IAP_CACHE
      DEBUG.LogWithTag(iapHead,"USE_IAP_CACHE");
      useCache=true;
#endif
      iapTrigger = gameObject.AddComponent<IAPTrigger>();
      iapTrigger.enabled = false;

      OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
      OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
      OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
      OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
      OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
      OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
      OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
      OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
      OpenIABEventManager.transactionRestoredEvent += transactionRestoredEvent;
      OpenIABEventManager.restoreFailedEvent += restoreFailedEvent;
      OpenIABEventManager.restoreSucceededEvent += restoreSucceededEvent;
    }

    private void OnDestroy() {
      OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
      OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
      OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
      OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
      OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
      OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
      OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
      OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
      OpenIABEventManager.transactionRestoredEvent -= transactionRestoredEvent;
      OpenIABEventManager.restoreFailedEvent -= restoreFailedEvent;
      OpenIABEventManager.restoreSucceededEvent -= restoreSucceededEvent;
      OpenIAB.unbindService();
    }

    private void Start() {
      Initialize();
    }

    private void OnLevelWasLoaded(int level) {
      IEvents.RemoveAll(match: (IIAPEvent ievent) => ievent.ToString()=="null");
    }

    bool isQuering=false;
    private void billingSupportedEvent() {
      DEBUG.LogWithTag(tag: iapHead, message: "billingSupportedEvent");
      queryInventory("Initialize");
    }

    private void billingNotSupportedEvent(string error) {
      DEBUG.LogErrorWithTag(tag: iapHead, message: "billingNotSupportedEvent: " + error);
    }

    private void queryInventorySucceededEvent(OnePF.Inventory inventory) {
      DEBUG.LogWithTag(tag: iapHead, message: "queryInventorySucceededEvent: " + inventory);
      List<SkuDetails> skusDetailsList;
      List<SkuDetails> cacheSkusDetailsList = IAPCacheExtra.GetAllAvailableSkus();
      if (cacheSkusDetailsList.Count==0) cacheSkusDetailsList=IAPCache.GetAllAvailableSkus();
      skusDetailsList = useCache ? cacheSkusDetailsList : inventory.GetAllAvailableSkus().ConvertAll(
        new Converter<OnePF.SkuDetails, SkuDetails>((OnePF.SkuDetails skuDetails)=>{ return (SkuDetails)skuDetails; })
      );
      if (skusDetailsList.Count==0) {
        DEBUG.LogErrorWithTag(iapHead,"NO Available Skus!");
        IsReady=false;
        isQuering=false;
        return;
      }
      all.Clear();
      skusDetailsList.ForEach((SkuDetails skuDetails)=>{
        int index=iapList.FindIndex((IAPObject obj) => { return obj.Available && obj.Sku==skuDetails.Sku; });
        if (index != -1) {
          IAPObject obj=iapList[index];
          IAPInfo info = new IAPInfo(obj)
            {
              RealStoreSku = obj.RealStoreSku,
              IsPurchased = inventory.HasPurchase(obj.Sku),
              Details = (IAPInfo.IapDetails)skuDetails
            };
          all.Add(info);
          if (info.IsPurchased) {
            if (info.NonConsumable) DEBUG.LogWithTag(iapHead,string.Format("IAPSKU:{0} is non-consumable and purchased!",info.SKU));
            else {
              DEBUG.LogWithTag(iapHead,string.Format("IAPSKU:{0} is consumable and purchased!",info.SKU)); 
              unconsumed.Enqueue(inventory.GetPurchase(info.Sku));
            }
          }
        }
      });
      if (unconsumed.Count>0) {
        hasUnconsumed=true;
        isQuering=false;
        checkUnconsumed();
      } else {
        IsReady=true;
        IEvents.ForEach((IIAPEvent ievent) => ievent.OnQueryInventorySucceeded(all.FindAll((IAPInfo info) => !info.Invisible)));
        isQuering=false;
      }
    }

    private void queryInventoryFailedEvent(string error) {
      DEBUG.LogErrorWithTag(tag: iapHead, message: "queryInventoryFailedEvent: " + error);
      IsReady=false;
      IEvents.ForEach((IIAPEvent ievent) => ievent.OnQueryInventoryFailed(error));
      isQuering=false;
    }

    private void purchaseSucceededEvent(Purchase purchase) {
      DEBUG.LogWithTag(tag: iapHead, message: "purchaseSucceededEvent: " + purchase);
      if (iapList.Find(match:(IAPObject obj)=>{ return obj.Available && obj.Sku==purchase.Sku; }).NonConsumable) {
        DEBUG.LogWithTag(tag: iapHead, message: string.Format("Consume IAPSKU:{0}",purchase.Sku));
        consumePurchaseSucceededEvent(purchase);
        return;
      }

      OpenIAB.consumeProduct(purchase);
    }

    private void purchaseFailedEvent(int errorCode, string errorMessage) {
      DEBUG.LogErrorWithTag(tag: iapHead, message: "purchaseFailedEvent: " + errorCode + " | " + errorMessage);
      IAPSKU purchasing = Purchasing;
      Purchasing = IAPSKU.Undefined;
      if (purchaseCallback != null) {
        PurchaseCallback callback=purchaseCallback;
        purchaseCallback = null;
        callback(purchasing, false, errorCode, errorMessage);
      } else {
        IAPInfo iap = all.Find(match:(IAPInfo info)=>{ return info.Sku==purchasing.ToString() && !info.Invisible; });
        if (iap!=null&&iap.SKU!=IAPSKU.Undefined) IEvents.ForEach((IIAPEvent ievent) => ievent.OnPurchaseFailed(iap,errorCode,errorMessage));
      }
    }

    private void consumePurchaseSucceededEvent(Purchase purchase) {
      DEBUG.LogWithTag(tag: iapHead, message: "consumePurchaseSucceededEvent: " + purchase);
      if(IsReady && Enum.IsDefined(typeof(IAPSKU),purchase.Sku)) {
        var iapInfo = GetIAPInfo((IAPSKU)(int)Enum.Parse(typeof(IAPSKU),purchase.Sku));
        if(iapInfo != null && iapInfo.Details!=null)
        {
          if(xDataPrefs.Get<bool>(TDAnalyticsPlugin.TDProfile,"FirstPay",true))
          {
            var eventParams = new Dictionary<string, object>();
            TimeSpan deltaTime = DateTime.UtcNow - xDataPrefs.Get<DateTime>(TDAnalyticsPlugin.TDProfile, "FirstStartupDay");
            var deltaDays = deltaTime.Days;
            eventParams.Add("Type",iapInfo.Sku);
            eventParams.Add("Price",iapInfo.Details.Price);
            eventParams.Add("Period",deltaDays);

            TDAnalyticsPlugin.TrackingEventWithMultiParam("First_Pay",string.Empty,eventParams);

            if(deltaDays==0)
              TDAnalyticsPlugin.TrackingEvent("First_Pay_On_First_Day");

            xDataPrefs.Set(TDAnalyticsPlugin.TDProfile, "FirstPay", false);
          }
          else
          {
            TDAnalyticsPlugin.TrackingEvent("Multiple_Pay");
          }

          ProcessTotalPay(iapInfo.Details.Price);
          TDAnalyticsPlugin.TrackingEventWithLabel("IAP_Success",iapInfo.Sku);

          if(IAPSKU.VIP.ToString().Equals(iapInfo.Sku)||IAPSKU.GoldPack.ToString().Equals(iapInfo.Sku)) {
            TDAnalyticsPlugin.TrackingEventWithSingleParam("Gift_Pack",iapInfo.Sku,"Detail","Purchase");
          }
        }
      }

      IAPSKU purchasing = Purchasing;
      Purchasing = IAPSKU.Undefined;

      System.Predicate<IAPInfo> match = (IAPInfo info) => {
        if (info.Sku == purchase.Sku) { info.IsOwned = true; return true; }
        return false;
      };
      if (purchaseCallback != null) {
        IAPInfo iap = all.Find(match);
        if (iap!=null&&iap.SKU!=IAPSKU.Undefined) {
          PurchaseCallback callback=purchaseCallback;
          purchaseCallback = null;
          callback(purchasing, true, 0, string.Empty);
        }
      } else {
        IAPInfo iap = all.FindAll((IAPInfo info) => !info.Invisible).Find(match);
        if (iap!=null&&iap.SKU!=IAPSKU.Undefined) IEvents.ForEach((IIAPEvent ievent) => ievent.OnPurchaseSucceeded(iap));
      }
      checkUnconsumed();
    }

    private void consumePurchaseFailedEvent(string error) {
      DEBUG.LogErrorWithTag(tag: iapHead, message: "consumePurchaseFailedEvent: " + error);
      IAPSKU purchasing = Purchasing;
      Purchasing = IAPSKU.Undefined;
      if (purchaseCallback != null) {
        PurchaseCallback callback=purchaseCallback;
        purchaseCallback = null;
        callback(purchasing, false, -1, error);
      } else {
        IAPInfo iap = all.Find(match:(IAPInfo info)=>{ return info.Sku==purchasing.ToString() && !info.Invisible; });
        if (iap!=null&&iap.SKU!=IAPSKU.Undefined) IEvents.ForEach((IIAPEvent ievent) => ievent.OnPurchaseFailed(iap,-1,error));
      }
      checkUnconsumed();
    }

    private void transactionRestoredEvent(string storeSku) {
      DEBUG.LogWithTag(tag: iapHead, message: "transactionRestoredEvent: " + storeSku);
      IAPInfo iap = all.Find(match:(IAPInfo info)=>{ if (info.RealStoreSku==storeSku) {info.IsOwned=true;return true;} return false; });
      if (iap!=null&&iap.SKU!=IAPSKU.Undefined) IEvents.ForEach((IIAPEvent ievent) => ievent.OnTransactionRestored(iap));
    }

    private void restoreFailedEvent(string error) {
      DEBUG.LogErrorWithTag(tag: iapHead, message: "restoreFailedEvent: " + error);
      IEvents.ForEach((IIAPEvent ievent) => ievent.OnRestoreFailed(error));
      isRestoring=false;
    }

    private void restoreSucceededEvent() {
      DEBUG.LogWithTag(tag: iapHead, message: "restoreSucceededEvent");
      IEvents.ForEach((IIAPEvent ievent) => ievent.OnRestoreSucceeded());
      isRestoring=false;
    }
#region Track Total Pay
    private void ProcessTotalPay(string price)
    {
      float totalPay = xDataPrefs.Get<float>(TDAnalyticsPlugin.TDProfile, "TotalPay",-1);
      if(totalPay <= 0)
      {
        totalPay = 0;
      }
     
      totalPay += float.Parse(price.Substring(1));
      xDataPrefs.Set(TDAnalyticsPlugin.TDProfile, "TotalPay", totalPay);

      var oldRange= xDataPrefs.Get<int>(TDAnalyticsPlugin.TDProfile,"TotalPayRangeIndex",-1);

      if(totalPay > 0 && totalPay <=5)
      {
         xDataPrefs.Set(TDAnalyticsPlugin.TDProfile, "TotalPayRangeIndex", 0);
      }
      else if(totalPay > 5 && totalPay <= 10)
      {
        xDataPrefs.Set(TDAnalyticsPlugin.TDProfile, "TotalPayRangeIndex", 1);
      }
      else if(totalPay > 10 && totalPay <= 15)
      {
        xDataPrefs.Set(TDAnalyticsPlugin.TDProfile, "TotalPayRangeIndex", 2);
      }
      else if(totalPay > 15 && totalPay <= 20)
      {
        xDataPrefs.Set(TDAnalyticsPlugin.TDProfile, "TotalPayRangeIndex", 3);
      }
      else if(totalPay > 20 && totalPay <= 25)
      {
        xDataPrefs.Set(TDAnalyticsPlugin.TDProfile, "TotalPayRangeIndex", 4);
      }
      else if(totalPay > 25 && totalPay <= 30)
      {
        xDataPrefs.Set(TDAnalyticsPlugin.TDProfile, "TotalPayRangeIndex", 5);
      }
      else if(totalPay > 30)
      {
        xDataPrefs.Set(TDAnalyticsPlugin.TDProfile, "TotalPayRangeIndex", 6);
      }
    }
#endregion
    class IAPTrigger : MonoBehaviour {
      List<Trigger> triggers = new List<Trigger>();
      private void Update() {
        triggers.ForEach((Trigger trigger)=>{ trigger.execute(); });
        triggers.RemoveAll(match:(Trigger trigger)=>{ return trigger.finished; });
        if (triggers.Count==0) enabled=false;
      }
      public void Execute(Action action, float delay) {
        triggers.Add(new Trigger(){ action=action, delay=delay, start=Time.realtimeSinceStartup });
        enabled=true;
      }
      class Trigger {
        public bool finished;
        public Action action;
        public float delay;
        public float start;
        public void execute() {
          if (Time.realtimeSinceStartup>=start+delay) {
            if (action!=null) action();
            finished=true;
          }
        }
      }
    }
  }
}
