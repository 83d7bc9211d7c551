using System; 
using UnityEngine;

#region
/// <summary>
/// Reviews.
/// </summary>
public static class Reviews
{
    /// <summary>
    /// Global instance.
    /// </summary>
    public static ReviewsView Singleton;

    /// <summary>
    /// Gets a value indicating whether this <see cref="Reviews"/> is singleton.
    /// </summary>
    private static bool IsSingleton
    {
        // When no ReviewsView has awoken, Run does nothing, so its onComplete callback is never
        // invoked.
        get { if (Singleton != null) return true; DEBUG.LogError("[Reviews] Uninstantiated."); return false; }
    }
    /// <summary>
    /// Run this instance.
    /// </summary>
    public static void Run() { Run(null); }
    /// <summary>
    /// Run the specified onComplete.
    /// </summary>
    /// <param name="onComplete">On complete.</param>
    public static void Run(Action onComplete) { if (IsSingleton) Singleton.Run(onComplete); }
    
    public static void OpenDeveloperURL() { Application.OpenURL(Singleton.DeveloperURL); }
}
#endregion
#region ReviewsView
/// <summary>
/// Reviews view.
/// </summary>
public class ReviewsView : MonoBehaviour
{
    public string AppleID;
    public string BundleIdentifier;

    /// <summary>
    /// When true, pressing Cancel stops all future prompts instead of returning to launch counting.
    /// </summary>
    public bool OneOff;
    
    /// <summary>
    /// Min is the launch number of the first prompt, Count the launch interval after it, and Days
    /// the wait after "later". Awake raises values below 1 to 1.
    /// </summary>
    public int Min = 1;
    public int Count = 1;
    public int Days = 1;

    public string DeveloperURL
    {
        get
        {
            string url = string.Empty;
            url = "https://play.google.com/store/apps/developer?id=Sample+Games+Ltd.&hl=en";
            return url;
        }
    }

    /// <summary>
    /// 是否已经初始化。
    /// </summary>
    private bool isInited
    {
        get { return xDataPrefs.Get<bool>(xIndex, "isInited"); }
        set { xDataPrefs.Set(xIndex, "isInited", value); }
    }
    /// <summary>
    /// 操作方式。
    /// </summary>
    private int promptMode
    {
        get { return xDataPrefs.Get<int>(xIndex, "flag"); }
        set { xDataPrefs.Set(xIndex, "flag", value); }
    }
    /// <summary>
    /// 启动次数。
    /// </summary>
    private int count
    {
        get { return xDataPrefs.Get<int>(xIndex, "count"); }
        set { xDataPrefs.Set(xIndex, "count", value); }
    }
    /// <summary>
    /// 启动时间。
    /// </summary>
    private string time
    {
        get { return xDataPrefs.Get<string>(xIndex, "time"); }
        set { xDataPrefs.Set(xIndex, "time", value); }
    }
    /// <summary>
    /// Prefs存储索引。
    /// </summary>
    private string xIndex = "Reviews";
    /// <summary>
    /// 回调。
    /// </summary>
    private Action _onComplete;

    #region Event handler
    /// <summary>
    /// On awake.
    /// </summary>
    private void Awake()
    {
        if (Reviews.Singleton != null) { GameObject.Destroy(gameObject); }
        else { Reviews.Singleton = this; }

        DontDestroyOnLoad(gameObject);

        Min = Min > 0 ? Min : 1;
        Count = Count > 0 ? Count : 1;
        Days = Days > 0 ? Days : 1;
        
        if (string.IsNullOrEmpty(BundleIdentifier))
        {
            DEBUG.LogError("[Reviews] Disabled. Invalid Bundle Identifier !");
        }
        else
        {
            // 初始化一次，确保更新了Bundler后能重置每个用户的状态。
            if (isInited == false)
            {
                isInited = true;
                promptMode = 0;
                count = 0;
                time = string.Empty;

                xDataPrefs.Save(xIndex, true);
            }
        }
    }
    #endregion
    #region Router
    /// <summary>
    /// Run the specified onComplete.
    /// </summary>
    /// <param name="onComplete">On complete.</param>
    public void Run(Action onComplete)
    {
        _onComplete = onComplete;

        var alertShown = false;

        // promptMode 0 means prompt by launch count, -1 means remind after Days, and 1 means never
        // prompt again.
        if (this.promptMode == -1)
        {
            // time is written together with promptMode -1 in OnCallBack as a DateTime.Now string. Days
            // counts whole days only.
            var timespan = DateTime.Now - DateTime.Parse(this.time);
            if (timespan.Days >= Days)
            {
                alertShown = showAlert();
            }
        }
        else
        {
            if (this.promptMode == 0)
            {
                // count holds earlier launches, so this is launch number minus Min. With Min 3 and
                // Count 2, prompts appear on launches 3, 5, 7 and so on.
                var launchesPastMin = this.count + 1 - Min;
                if (launchesPastMin == 0 || (launchesPastMin > 0 && launchesPastMin % Count == 0))
                {
                    alertShown = this.showAlert();
                }
            }
        }

        // Counts every launch, whatever the promptMode and whether or not an alert was shown.
        this.count++;

        // When an alert was shown, onComplete is left to OnCallBack, so it fires once the user
        // answers.
        if (alertShown == false) _onComplete?.Invoke();
    }
    /// <summary>
    /// Shows the alert.
    /// </summary>
    /// <returns><c>true</c>, if alert was shown, <c>false</c> otherwise.</returns>
    private bool showAlert()
    {
        UIPopup.ShowAlert("RateThisGame", OnCallBack, null);
        return true;
    }
    /// <summary>
    /// On call back.
    /// </summary>
    /// <param name="choice">Choice.</param>
    private void OnCallBack(UIPopupResult choice)
    {
        // 评价
        if (choice == UIPopupResult.OK)
        {
            // Rating ends all prompts. onComplete waits until the thanks message is closed.
            this.promptMode = 1;
            this.time = string.Empty;

            // Open
            Application.OpenURL("http://play.google.com/store/apps/details?id=" + this.BundleIdentifier);

            // Thanks
            UIPopup.ShowMessage("ThanksForRate", (result) =>
            {
                _onComplete?.Invoke();
            }, null);
        }
        else
        {
            if (choice == UIPopupResult.Cancel)
            {
                this.promptMode = this.OneOff ? 1 : 0;
                this.time = string.Empty;
            }
            else
            {
                // Any result other than OK or Cancel starts the Days countdown from now.
                this.promptMode = -1;
                this.time = DateTime.Now.ToString();
            }

            _onComplete?.Invoke();
        }
    }
    #endregion
}
#endregion
