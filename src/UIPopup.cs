/*
 * Runs one shared queue of modal popups for the whole game through static entry points. Each Show
 * call either enqueues a task or, when no popup FSM exists and a callback is given, answers OK at
 * once. OnUpdate dequeues a task, fills the labels and sale views for its type and sends the
 * matching FSM event. When the FSM enters the state holding this action again, OnEnter passes
 * storeResult to the task's callback and clears the views. The static task marks the popup on
 * screen, and KillAll closes it.
 */
using System;
using System.Collections.Generic;

using DG.Tweening;

using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

using UnityEngine;


[ActionCategory("UI/UIPopup")]
public class UIPopup : FsmStateAction
{
    /// <summary>
    /// One queued popup: its kind, an optional title key, the message text or key (some types read
    /// it as an ID or a price instead) and the callback that receives the result.
    /// </summary>
    private class Task
    {
        public Type type;
        public string title;
        public string msg;
        public Action<UIPopupResult> callback;
    }

    /// <summary>
    /// Selects which label receives the message, which extra fields are drawn and which FsmEvent is
    /// sent. In OnUpdate, Undefined matches no case, so it fills nothing and sends no event.
    /// </summary>
    public enum Type
    {
        Undefined = 0,

        ActivityIndicator = 1,

        Message = 2,

        Alert = 3,

        NotEnoughPower = 11,

        PowerIsFull = 12,

        MissionIsHard = 13,

        LevelUp = 14,

        EquipNow = 15,

        Trial = 21,

        TrialSale = 22,

        NormalSale = 23,

        SpecialSale = 24,

        SalePackage = 25,

        SaleItems = 26,

        SaleGoldPack = 27,

        SaleVIP = 28,

        NotEnoughCoinsEnoughDiamonds = 31,

        NotEnoughCoinsNotEnoughDiamonds = 32,

        NotEnoughLevelEnoughDiamonds = 33,

        NotEnoughLevelNotEnoughDiamonds = 34,

        NotEnoughDiamonds = 35,

        Horizontal = 41,

        Vertical = 42
    }

    /// <summary>
    /// Label, sprite and sale-view slots wired on the action; clear resets all of them, and each
    /// popup type fills only its own.
    /// </summary>
    public UILabel title;
    public UILabel msg_ActivityIndicator;
    public UILabel msg_center;
    public UILabel msg_bottom;
    public UILabel msg_MissionIsHard;
    public UILabel msg_LevelUp;
    public UILabel msg_NormalSale;
    public UILabel msg_View3D;
    public UILabel label_LevelUp_Level;
    public UILabel label_LevelUp_Unlock;
    public UILabel price_SpecialSale;
    public UILabel price_SalePackage;
    public UILabel price_SaleItems;
    public UILabel price_SaleGoldPack;
    public UILabel price_SaleVIP;
    public UISprite sprite_MissionIsHard;
    public UISprite sprite_LevelUp;
    public AbstractUISale view_3d;
    public AbstractUISale normal_sale;
    public AbstractUISale special_sale;
    public AbstractUISale sale_package;
    public AbstractUISale sale_items;
    public AbstractUISale sale_goldpack;
    public UISaleVIP sale_vip;
    
    /// <summary>
    /// OnUpdate sends the event named after the task's Type, unless that type's view failed to
    /// draw.
    /// </summary>
    public FsmEvent ActivityIndicator;
    public FsmEvent Message;
    public FsmEvent Alert;

    public FsmEvent NotEnoughPower;
    public FsmEvent PowerIsFull;
    public FsmEvent MissionIsHard;
    public FsmEvent LevelUp;
    public FsmEvent EquipNow;

    // shop
    public FsmEvent Trial;
    public FsmEvent TrialSale;

    public FsmEvent NormalSale;
    public FsmEvent SpecialSale;

    public FsmEvent SalePackage;
    public FsmEvent SaleItems;
    public FsmEvent SaleGoldPack;
    public FsmEvent SaleVIP;

    // shop live 3D
    public FsmEvent Horizontal;
    public FsmEvent Vertical;

    public FsmEvent NotEnoughCoinsEnoughDiamonds;
    public FsmEvent NotEnoughCoinsNotEnoughDiamonds;
    public FsmEvent NotEnoughLevelEnoughDiamonds;
    public FsmEvent NotEnoughLevelNotEnoughDiamonds;
    public FsmEvent NotEnoughDiamonds;

    /// <summary>
    /// Read as an int and cast to UIPopupResult when the result reaches the callback; drop writes
    /// Cancel into it.
    /// </summary>
    [UIHint(UIHint.Variable)]
    public FsmInt storeResult;

    /// <summary>
    /// Popup on screen, shared by all instances, or null when there is none. OnEnter uses it to
    /// route the result, and KillAll uses it to choose how to close the popup.
    /// </summary>
    static Task task = null;


    /// <summary>
    /// Pending popups in request order; OnUpdate takes one at a time.
    /// </summary>
    static Queue<Task> taskQueue = new Queue<Task>();


    /// <summary>
    /// Popup FSM found through the global variable UI_FSM/Popup. It is null while that variable
    /// holds no object, and the Show methods treat that case as no popup UI being available.
    /// </summary>
    public static PlayMakerFSM FSM
    {
        get
        {
            var popupObject = FsmVariables.GlobalVariables.GetFsmGameObject("UI_FSM/Popup").Value;

            if (popupObject)
            {
                return ActionHelpers.GetGameObjectFsm(popupObject, "UI_Popup");
            }

            return null;
        }
    }

    /// <summary>
    /// Same lookup, but through ActiveUI/Popup, returning that object's UI_FSM_Host FSM.
    /// </summary>
    public static PlayMakerFSM ActiveFSM
    {
        get
        {
            var popupObject = FsmVariables.GlobalVariables.GetFsmGameObject("ActiveUI/Popup").Value;

            if (popupObject)
            {
                return ActionHelpers.GetGameObjectFsm(popupObject, "UI_FSM_Host");
            }

            return null;
        }
    }


    /// <summary>
    /// Blanks every label and sale view so the next popup starts empty; the LevelUp sprite also
    /// stays hidden until a LevelUp task turns it on.
    /// </summary>
    private void clear()
    {
        msg_ActivityIndicator.text = string.Empty;
        msg_center.text = string.Empty;
        msg_bottom.text = string.Empty;
        msg_MissionIsHard.text = string.Empty;
        msg_LevelUp.text = string.Empty;
        msg_NormalSale.text = string.Empty;
        msg_View3D.text = string.Empty;
        label_LevelUp_Level.text = string.Empty;
        label_LevelUp_Unlock.text = string.Empty;
        price_SpecialSale.text = string.Empty;
        price_SalePackage.text = string.Empty;
        price_SaleItems.text = string.Empty;
        price_SaleGoldPack.text = string.Empty;
        price_SaleVIP.text = string.Empty;

        this.sprite_MissionIsHard.spriteName = " ";
        this.sprite_LevelUp.spriteName = " ";
        this.sprite_LevelUp.gameObject.SetActive(false);

        view_3d.Purge();
        normal_sale.Purge();
        special_sale.Purge();
        sale_package.Purge();
        sale_items.Purge();
        sale_goldpack.Purge();
        sale_vip.Purge();
    }

    public override void Awake()
    {
        if (Application.isPlaying)
        {
            // Preset as the large one.
            Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
        }
    }


    /// <summary>
    /// With no task pending, entering does nothing. The task is set to null and the views are
    /// cleared after the callback returns. A callback that shows another popup only enqueues it, so
    /// that popup appears on a later update.
    /// </summary>
    public override void OnEnter()
    {
        if (task != null)
        {
            if (task.callback != null)
            {
                task.callback((UIPopupResult)this.storeResult.Value);
            }

            task = null;
            clear();
        }
    }


    /// <summary>
    /// A popup whose view cannot draw is not shown: it is closed as if the player cancelled it.
    /// </summary>
    private void drop()
    {
        this.storeResult.Value = (int)UIPopupResult.Cancel;
        // Going through OnEnter gives the callback Cancel and clears the views; the caller then
        // returns before any event is sent.
        OnEnter();
    }


    public override void OnUpdate()
    {
        if (taskQueue.Count > 0)
        {
            // Setting task first lets drop and KillAll see this popup even before its event is
            // sent.
            task = taskQueue.Dequeue();

            // With no title given, the generic popup title key is used.
            title.text = Localization.Get(string.IsNullOrEmpty(task.title) ? "lb-title-Popup" : task.title);

            // prepare message field
            var msg = Localization.Get(string.IsNullOrEmpty(task.msg) ? string.Empty : task.msg);

            // Each type writes the localized message into the one label its layout shows; types
            // missing here, such as SpecialSale or SaleVIP, show no message.
            switch (task.type)
            {
                case Type.ActivityIndicator:
                    msg_ActivityIndicator.text = msg;
                    break;

                case Type.EquipNow:
                case Type.Message:
                case Type.Alert:
                    msg_center.text = msg;
                    break;

                case Type.NotEnoughPower:
                    // UIPopupEntity runs this check when its state is entered and again every 30
                    // frames, refreshing the stamina countdown each time.
                    UIPopupEntity.Register(() =>
                    {
                        // Example: 125 seconds left gives minute 2 and second 5.
                        var minute = (int)StaminaManager.Instance.SecondsLeft / 60;
                        var second = (int)StaminaManager.Instance.SecondsLeft % 60;
                        var timeLeft = string.Format(Localization.Get("msg-stamina-time-left"), minute, second);

                        // The countdown line sits above the localized message.
                        msg_bottom.text = timeLeft + "\n" + msg;

                        // Once stamina is full, the check returns true, which makes UIPopupEntity
                        // cancel this popup. The empty one-second tween then acts as a timer
                        // before ShowPurchaseStamina runs.
                        if (StaminaManager.Instance.Stamina == StaminaManager.MAX_STAMINA)
                        {
                            DOTween.To(() => 0, x => { }, 1, 1).OnComplete(() => StaminaManager.Instance.ShowPurchaseStamina());

                            return true;
                        }

                        return false;
                    });
                    break;

                case Type.PowerIsFull:
                case Type.NotEnoughCoinsEnoughDiamonds:
                case Type.NotEnoughCoinsNotEnoughDiamonds:
                case Type.NotEnoughLevelEnoughDiamonds:
                case Type.NotEnoughLevelNotEnoughDiamonds:
                case Type.NotEnoughDiamonds:
                    msg_bottom.text = msg;
                    break;

                case Type.MissionIsHard:
                    // For MissionIsHard, msg carries a gun ID: the gun's localized name goes here,
                    // and the ID itself names the sprite below.
                    msg_MissionIsHard.text = ItemsDataBase.Instance.GetGunByID(task.msg).LocalizedName;
                    break;

                case Type.LevelUp:
                    // LevelUp's msg is shown as given, without localization.
                    msg_LevelUp.text = task.msg;
                    break;

                case Type.Trial:
                case Type.TrialSale:
                case Type.NormalSale:
                    msg_NormalSale.text = msg;
                    break;

                case Type.Horizontal:
                case Type.Vertical:
                    msg_View3D.text = msg;
                    break;
            }

            // prepare additional data fields
            switch (task.type)
            {
                case Type.MissionIsHard:
                    sprite_MissionIsHard.spriteName = task.msg;
                    break;

                case Type.LevelUp:
                    // The level label shows the current player level. The unlock block appears
                    // only for a gun tied to that level that is not yet purchased; otherwise it is
                    // hidden and blanked.
                    label_LevelUp_Level.text = GameManager.PlayerLevel.ToString();

                    var unlock_gun = ItemsDataBase.Instance.GetUnlockedGunOfPlayerLevel();
                    if (unlock_gun != null && ! unlock_gun.IsPurchased)
                    {
                        this.sprite_LevelUp.gameObject.SetActive(true);

                        label_LevelUp_Unlock.text = unlock_gun.LocalizedName;
                        sprite_LevelUp.spriteName = unlock_gun.ID;
                    }
                    else
                    {
                        this.sprite_LevelUp.gameObject.SetActive(false);

                        label_LevelUp_Unlock.text = string.Empty;
                        sprite_LevelUp.spriteName = string.Empty;
                    }
                    break;

                case Type.Trial:
                case Type.TrialSale:
                    // If the sale view cannot draw, the popup never opens and its caller is
                    // answered Cancel at once.
                    if (!normal_sale.DrawGun(GameManager.CurrentPlayingGameMap.RecommendGun)) { drop(); return; }
                    break;

                case Type.NormalSale:
                    // NormalSale shares the normal_sale view with the trial types but draws a
                    // different gun.
                    if (!normal_sale.DrawGun(GameManager.NormalSaleGun)) { drop(); return; }
                    break;

                case Type.SpecialSale:
                    // For the sale types, msg holds the price text, which is shown without
                    // localization.
                    price_SpecialSale.text = task.msg;
                    // SpecialSale and SalePackage both draw the gun chosen by SaleManager, each in
                    // its own view.
                    if (!special_sale.DrawGun(SaleManager.GunID)) { drop(); return; }
                    break;

                case Type.SalePackage:
                    price_SalePackage.text = task.msg;
                    if (!sale_package.DrawGun(SaleManager.GunID)) { drop(); return; }
                    break;

                case Type.SaleItems:
                    price_SaleItems.text = task.msg;
                    if (!sale_items.Draw()) { drop(); return; }
                    break;

                case Type.SaleGoldPack:
                    price_SaleGoldPack.text = task.msg;
                    if (!sale_goldpack.Draw()) { drop(); return; }
                    break;
                case Type.SaleVIP:
                    price_SaleVIP.text = task.msg;
                    if (!sale_vip.Draw()) { drop(); return; }
                    break;

                case Type.Horizontal:
                    // Both orientations draw the same view_3d; only the event sent below differs.
                    if (!view_3d.Draw()) { drop(); return; }
                    break;

                case Type.Vertical:
                    if (!view_3d.Draw()) { drop(); return; }
                    break;
            }

            // send state change event

            switch (task.type)
            {
                // Reached only when every needed view drew; the event moves the popup FSM into the
                // state laid out for this type.
                case Type.ActivityIndicator:
                    Fsm.Event(ActivityIndicator);
                    break;

                case Type.Message:
                    Fsm.Event(Message);
                    break;

                case Type.Alert:
                    Fsm.Event(Alert);
                    break;

                case Type.NotEnoughPower:
                    Fsm.Event(NotEnoughPower);
                    break;

                case Type.PowerIsFull:
                    Fsm.Event(PowerIsFull);
                    break;

                case Type.MissionIsHard:
                    Fsm.Event(MissionIsHard);
                    break;

                case Type.LevelUp:
                    Fsm.Event(LevelUp);
                    break;

                case Type.EquipNow:
                    Fsm.Event(EquipNow);
                    break;

                case Type.Trial:
                    Fsm.Event(Trial);
                    break;

                case Type.TrialSale:
                    Fsm.Event(TrialSale);
                    break;

                case Type.NormalSale:
                    Fsm.Event(NormalSale);
                    break;

                case Type.SpecialSale:
                    Fsm.Event(SpecialSale);
                    break;

                case Type.SalePackage:
                    Fsm.Event(SalePackage);
                    break;

                case Type.SaleItems:
                    Fsm.Event(SaleItems);
                    break;
                case Type.SaleGoldPack:
                    Fsm.Event(SaleGoldPack);
                    break;
                case Type.SaleVIP:
                    Fsm.Event(SaleVIP);
                    break;

                case Type.NotEnoughCoinsEnoughDiamonds:
                    Fsm.Event(NotEnoughCoinsEnoughDiamonds);
                    break;

                case Type.NotEnoughCoinsNotEnoughDiamonds:
                    Fsm.Event(NotEnoughCoinsNotEnoughDiamonds);
                    break;

                case Type.NotEnoughLevelEnoughDiamonds:
                    Fsm.Event(NotEnoughLevelEnoughDiamonds);
                    break;

                case Type.NotEnoughLevelNotEnoughDiamonds:
                    Fsm.Event(NotEnoughLevelNotEnoughDiamonds);
                    break;

                case Type.NotEnoughDiamonds:
                    Fsm.Event(NotEnoughDiamonds);
                    break;

                case Type.Horizontal:
                    Fsm.Event(Horizontal);
                    break;

                case Type.Vertical:
                    Fsm.Event(Vertical);
                    break;
            }
        }
    }


    /// <summary>
    /// The message is localized when shown, and null or empty shows an empty label. No callback is
    /// taken; the indicator closes through StopActivityIndicator.
    /// </summary>
    public static void StartActivityIndicator(string msg = null)
    {
        taskQueue.Enqueue(new Task
        {
            type = Type.ActivityIndicator,
            msg = msg
        });
    }


    public static void StopActivityIndicator()
    {
        // Sends Done straight to the popup FSM instead of queuing it, so it acts on whatever popup
        // is showing.
        FSM.SendEvent("UI_Popup_Result/Done");
    }


    public static void ShowMessage(string msg, Action<UIPopupResult> callback = null, string title = null)
    {
        // With no popup FSM the callback is answered OK at once and the task is not queued; one
        // without a callback is queued and shows once the FSM appears.
        if (!FSM && callback != null)
        {
            callback(UIPopupResult.OK);
            return;
        }

        taskQueue.Enqueue(new Task
        {
            type = Type.Message,
            title = title,
            msg = msg,
            callback = callback
        });
    }


    /// <summary>
    /// Same fallback as ShowMessage: with no popup FSM and a callback given, the callback gets OK
    /// immediately.
    /// </summary>
    public static void ShowAlert(string msg, Action<UIPopupResult> callback, string title = null)
    {
        if (!FSM && callback != null)
        {
            callback(UIPopupResult.OK);
            return;
        }

        taskQueue.Enqueue(new Task
        {
            type = Type.Alert,
            title = title,
            msg = msg,
            callback = callback
        });
    }


    /// <summary>
    /// Meant for every type other than Alert, Message and ActivityIndicator. Those three log an
    /// error and are not queued, so their callback is not invoked.
    /// </summary>
    public static void ShowCustomized(Type type, string msg, Action<UIPopupResult> callback, string title = null)
    {
        if (!FSM && callback != null)
        {
            callback(UIPopupResult.OK);
            return;
        }

        switch (type)
        {
            case Type.Alert:
                DEBUG.LogError("Should use ShowAlert(...).");
                break;

            case Type.Message:
                DEBUG.LogError("Should use ShowMessage(...).");
                break;

            case Type.ActivityIndicator:
                DEBUG.LogError("Should use StartActivityIndicator(...) and StopActivityIndicator().");
                break;

            default:
                // Title and callback travel with the task; a null title later falls back to the
                // generic popup title.
                taskQueue.Enqueue(new Task
                {
                    type = type,
                    title = title,
                    msg = msg,
                    callback = callback
                });
                break;
        }
    }


    /// <summary>
    /// Sends the cancel result event straight to the popup FSM rather than queuing it.
    /// </summary>
    public static void Cancel()
    {
        FSM.SendEvent("UI_Popup_Result/Cancel");
    }


    /// <summary>
    /// Drops every pending popup, then closes the one on screen: an activity indicator through
    /// Done, any other type through Cancel, and Undefined not at all.
    /// </summary>
    public static void KillAll()
    {
        taskQueue.Clear();

        if (task != null)
        {
            switch (task.type)
            {
                case Type.Undefined:
                    break;

                case Type.ActivityIndicator:
                    StopActivityIndicator();
                    break;

                default:
                    Cancel();
                    break;
            }
        }
    }
}
