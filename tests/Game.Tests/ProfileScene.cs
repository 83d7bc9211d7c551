using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;

/// <summary>
/// What the profile jobs need of a scene: the player's profile as a fresh install or a relaunch
/// reads it, the UI_Popup FSM around the game's UIPopup action, and the UI_Minor FSM that opens
/// the shop.
/// </summary>
public static class ProfileScene
{
    /// <summary>A fresh install: an empty "UserDocument" group read by GameManager's statics.</summary>
    public static void NewProfile(bool guiding)
    {
        RuntimeHelpers.RunClassConstructor(typeof(GameManager).TypeHandle);
        xDataPrefs.Clear("UserDocument");
        xDataPrefs.Set("Guide", "IsGuiding", guiding);
        ReadStatics();
    }

    /// <summary>The game started again: the saved group is read back from its file by GameManager's statics.</summary>
    public static void Relaunch()
    {
        xDataPrefs.Load("UserDocument");
        ReadStatics();
    }

    /// <summary>
    /// Runs GameManager's static constructor (field initializers, then the reads) once more, as a
    /// new process would; reflection's Invoke no longer re-runs a type initializer.
    /// </summary>
    static readonly Action ReadStatics = MakeReadStatics();

    static Action MakeReadStatics()
    {
        DynamicMethod method = new DynamicMethod("ReadStatics", null, Type.EmptyTypes, typeof(GameManager).Module, true);
        ILGenerator il = method.GetILGenerator();
        il.Emit(OpCodes.Call, typeof(GameManager).TypeInitializer);
        il.Emit(OpCodes.Ret);
        return (Action)method.CreateDelegate(typeof(Action));
    }

    /// <summary>
    /// The popup screen: state "Idle" runs UIPopup; each popup event leads to a state of its name
    /// (with UIPopupEntity), and the result events "UI_Popup_Result/OK|Cancel|Done" store their
    /// result and go back to Idle, where UIPopup answers the caller.
    /// </summary>
    public static UIPopup Popup()
    {
        GameObject host = new GameObject("Popup");
        host.SetActive(false);
        Transform root = Child<UIRoot>(host.transform, "UI Root").transform;
        PlayMakerFSM fsm = host.AddComponent<PlayMakerFSM>();
        fsm.FsmName = "UI_Popup";
        FsmInt result = fsm.FsmVariables.GetFsmInt("storeResult");
        UIPopup popup = new UIPopup { storeResult = result };
        FsmState idle = fsm.Fsm.AddState("Idle", popup);
        foreach (FieldInfo f in typeof(UIPopup).GetFields())
        {
            if (f.FieldType == typeof(FsmEvent))
            {
                f.SetValue(popup, FsmEvent.GetFsmEvent(f.Name));
                fsm.Fsm.AddState(f.Name, new UIPopupEntity());
                idle.AddTransition(f.Name, f.Name);
            }
            else if (f.FieldType == typeof(UILabel) || f.FieldType == typeof(UISprite))
            {
                f.SetValue(popup, Child(root, f.Name, f.FieldType));
            }
        }
        popup.view_3d = Sale<UIView3D>(root);
        popup.normal_sale = Sale<UINormalSale>(root);
        popup.special_sale = Sale<UISpecialSale>(root);
        popup.sale_package = Sale<UISalePackage>(root);
        popup.sale_items = Sale<UISaleItems>(root);
        popup.sale_goldpack = Sale<UISaleGoldPack>(root);
        popup.sale_vip = Child<UISaleVIP>(root, "UISaleVIP");
        popup.sale_vip.saleTitle = Child<UILabel>(root, "vipTitle");
        foreach (UIPopupResult r in new[] { UIPopupResult.OK, UIPopupResult.Cancel, UIPopupResult.Done })
        {
            fsm.Fsm.AddState(r.ToString(), new StoreResult { result = result, value = (int)r }).AddTransition("FINISHED", "Idle");
            fsm.Fsm.AddGlobalTransition("UI_Popup_Result/" + r, r.ToString());
        }
        FsmVariables.GlobalVariables.GetFsmGameObject("UI_FSM/Popup").Value = host;
        host.SetActive(true);
        FrameLoop.Step();
        UIPopup.KillAll();
        return popup;
    }

    /// <summary>Runs frames until the popup FSM shows a popup, and gives its state name.</summary>
    public static string Shown()
    {
        FrameLoop.RunUntil(() => UIPopup.FSM.ActiveStateName != "Idle", 1f);
        return UIPopup.FSM.ActiveStateName;
    }

    /// <summary>The player's button on the popup shown.</summary>
    public static void Answer(UIPopupResult answer)
    {
        Shown();
        UIPopup.FSM.SendEvent("UI_Popup_Result/" + answer);
    }

    /// <summary>The minor screens' FSM: "显示商店" goes from Idle to Shop.</summary>
    public static PlayMakerFSM Minor()
    {
        GameObject go = new GameObject("UI_Minor");
        PlayMakerFSM fsm = go.AddComponent<PlayMakerFSM>();
        fsm.FsmName = "UI_Minor";
        fsm.Fsm.AddState("Idle").AddTransition("显示商店", "Shop");
        fsm.Fsm.AddState("Shop");
        FsmVariables.GlobalVariables.GetFsmGameObject("UI_FSM/Minor").Value = go;
        FrameLoop.Step();
        return fsm;
    }

    /// <summary>The settings screen's FSM: events "Sound" and "Everyplay" turn the sound off and Everyplay on.</summary>
    public static PlayMakerFSM Settings()
    {
        PlayMakerFSM fsm = new GameObject("Settings").AddComponent<PlayMakerFSM>();
        fsm.Fsm.AddState("Idle");
        fsm.Fsm.AddState("Sound", new AudioToggle { toggle = false }).AddTransition("FINISHED", "Idle");
        fsm.Fsm.AddState("Everyplay", new EveryplayToggle { toggle = true }).AddTransition("FINISHED", "Idle");
        fsm.Fsm.AddGlobalTransition("Sound", "Sound").AddGlobalTransition("Everyplay", "Everyplay");
        return fsm;
    }

    public static T Child<T>(Transform parent, string name) where T : Component
    {
        return (T)Child(parent, name, typeof(T));
    }

    static Component Child(Transform parent, string name, System.Type type)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        return go.AddComponent(type);
    }

    static T Sale<T>(Transform root) where T : AbstractUISale
    {
        T view = Child<T>(root, typeof(T).Name);
        view.saleTitle = Child<UILabel>(view.transform, "saleTitle");
        return view;
    }

    /// <summary>The scene's "set int" step of a result state.</summary>
    public class StoreResult : FsmStateAction
    {
        public FsmInt result;
        public int value;

        public override void OnEnter()
        {
            result.Value = value;
            Finish();
        }
    }
}
