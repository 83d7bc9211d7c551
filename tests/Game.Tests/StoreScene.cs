using System;
using System.Reflection;
using HutongGames.PlayMaker;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// The store and loadout screens as the scene holds them: the store's UIModelState with its labels,
/// bars and buttons, its FSM "FSM" with a state a tab, the loadout's slots, and the popup window
/// the player answers. Objects are built inactive, filled, then activated.
/// </summary>
public static class StoreScene
{
    static readonly string[] Tabs = { "Primary", "Secondary", "RPG", "Ally", "Item" };

    /// <summary>
    /// The saved store back to the first launch (the table's owned and equipped guns, level 1, no
    /// allies, no stock), the tutorial done, no trial, the player's level and money given, the
    /// first story map chosen, and the promotions taken as already offered on this visit.
    /// </summary>
    public static void FirstLaunch(uint cash, uint diamonds, uint level = 1)
    {
        GunModel[] table = DatabaseManager.QuerySelectMany<GunModel>("select * from Guns");
        foreach (ItemTypes type in new[] { ItemTypes.PrimaryWeapon, ItemTypes.SecondaryWeapon, ItemTypes.RPG })
        {
            foreach (GunModel gun in ItemsDataBase.Instance.GetAllGunsByType(type))
            {
                GunModel row = Array.Find(table, x => x.ID == gun.ID);
                gun.IsPurchased = row.IsPurchased;
                gun.IsEquiped = row.IsEquiped;
                gun.CurrentLevel = 1;
            }
        }
        foreach (AllyModel ally in ItemsDataBase.Instance.GetAllAllies())
        {
            ally.IsPurchased = false;
            ally.IdxEquiped = 0;
            ally.CurrentLevel = 1;
        }
        foreach (ItemModel item in ItemsDataBase.Instance.GetAllItems())
        {
            item.ItemsStock = 0;
        }
        xDataPrefs.Set("Guide", "IsGuiding", false);
        xDataPrefs.Set("LastEquipedIdx", 0);
        GameManager.TrialType = ItemTypes.Undefine;
        GameManager.SetSpecialGun(null);
        GameManager.PlusPlayerExp((int)GameManager.LevelExp(level) - (int)GameManager.PlayerExp, () => { });
        GameManager.PlusOrMinusPlayerCash((int)cash - (int)GameManager.PlayerCash);
        GameManager.PlusOrMinusPlayerDiamond((int)diamonds - (int)GameManager.PlayerDiamond);
        GameManager.CurrentPlayingGameMap = GameMapDataBase.Instance.chapterMaps.GetMap(1, 1, 0);
        UIModelState.SaleFlags.Clear();
        UIModelState.SaleFlags.AddRange(Enum.GetNames(typeof(SaleManager.Promotion)));
    }

    /// <summary>
    /// The store screen opened on a tab; the labels are filled once the 0.25 s fade is over.
    /// </summary>
    public static UIModelState OpenStore(string tab)
    {
        GameObject root = new GameObject("UIStore");
        root.SetActive(false);
        UIModelState ui = Child<UIModelState>(root, "UIModelState");
        foreach (FieldInfo f in typeof(UIModelState).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            Type t = f.FieldType;
            if (t == typeof(GameObject)) f.SetValue(ui, Child<UIWidget>(ui.gameObject, f.Name).gameObject);
            else if (t == typeof(FPSGunSlider)) f.SetValue(ui, Bar(ui.gameObject, f.Name));
            else if (t != typeof(Transform) && t != typeof(ModelsSlider) && typeof(Component).IsAssignableFrom(t)) f.SetValue(ui, Child(ui.gameObject, f.Name, t));
        }
        ui.lblUnlockLevel.transform.parent = Child<UIWidget>(ui.gameObject, "UnlockLevel").transform;
        UILabel dpsAdd = Child<UILabel>(ui.gameObject, "tfDPSAdd");
        Child<UISprite>(dpsAdd.gameObject, "Ally1");
        Child<UISprite>(dpsAdd.gameObject, "Ally2");
        ui.tfDPSAdd = dpsAdd.transform;
        UIStoreCtrlButton ctrl = ui.beforeBuy.AddComponent<UIStoreCtrlButton>();
        ctrl.lblOr = Child<UILabel>(ui.beforeBuy, "Or");
        ctrl.btnBuyUseCoin = Child<UISprite>(ui.beforeBuy, "BuyUseCoin");
        ctrl.anchorCoin = ctrl.btnBuyUseCoin.transform;
        ctrl.btnBuyUseDiamond = Child<UISprite>(ui.beforeBuy, "BuyUseDiamond");
        ctrl.anchorDiamond = ctrl.btnBuyUseDiamond.transform;

        ModelsSlider slider = Child<ModelsSlider>(ui.gameObject, "ModelsSlider");
        slider.gameObject.AddComponent<UISprite>();
        slider.slider = Child<UIScrollView>(slider.gameObject, "ScrollView");
        Child<UICenterOnChild>(slider.slider.gameObject, "Center");
        slider.grid = Child<UIGrid>(slider.slider.gameObject, "Grid");
        slider.modelSprite = Child<UISprite>(slider.grid.gameObject, "ModelSprite");
        ui.modelsSlider = slider;

        GameObject model = new GameObject("Model");
        model.transform.parent = root.transform;
        model.AddComponent<PlayMakerFSM>().FsmName = "FSM_Rotate";

        Fsm fsm = ui.gameObject.AddComponent<PlayMakerFSM>().Fsm;
        AbstractModelState[] states = { new PrimaryModelState(), new SecondaryModelState(), new RPGModelState(), new AllyModelState(), new ItemModelState() };
        for (int i = 0; i < Tabs.Length; i++)
        {
            states[i].goModel = model;
            fsm.AddState(Tabs[i], states[i]);
            fsm.AddGlobalTransition(Tabs[i], Tabs[i]);
        }
        fsm.StartState = tab;
        root.SetActive(true);
        FrameLoop.Run(1f);
        return ui;
    }

    /// <summary>
    /// The loadout screen before a mission: one FSM a slot (its "Model" variable is the slot's own),
    /// each a state with the slot's prepare action. Items and allies name their 1-based slot.
    /// </summary>
    public static AbstractPrepareState[] OpenLoadout(int itemSlot)
    {
        GameObject root = new GameObject("UIPrepare");
        root.SetActive(false);
        root.AddComponent<UIStateChange>();
        AbstractPrepareState[] slots =
        {
            new PrimaryPrepareState(), new SecondaryPrepareState(), new RPGPrepareState(),
            new ItemPrepareState { index = itemSlot }, new AllyPrepareState { index = 1 }, new AllyPrepareState { index = 2 },
        };
        foreach (AbstractPrepareState slot in slots)
        {
            GameObject go = new GameObject(slot.GetType().Name);
            go.transform.parent = root.transform;
            slot.lblName = Child<UILabel>(go, "Name");
            AbstractGunPrepareState gun = slot as AbstractGunPrepareState;
            if (gun != null)
            {
                gun.lblLevel = Child<UILabel>(go, "Level");
                gun.TrialSprite = Child<UISprite>(go, "Trial").gameObject;
            }
            ItemPrepareState item = slot as ItemPrepareState;
            if (item != null)
            {
                item.lblOwn = Child<UILabel>(go, "Own");
            }
            go.AddComponent<PlayMakerFSM>().Fsm.AddState("Show", slot);
        }
        root.SetActive(true);
        FrameLoop.Step();
        return slots;
    }

    public static GameObject Model(AbstractPrepareState slot)
    {
        return slot.Fsm.Variables.GetFsmGameObject("Model").Value;
    }

    static FPSGunSlider Bar(GameObject parent, string name)
    {
        UISlider slider = Child<UISlider>(parent, name);
        slider.backgroundWidget = Child<UIWidget>(slider.gameObject, "Background");
        FPSGunSlider bar = slider.gameObject.AddComponent<FPSGunSlider>();
        bar.subSlider = Child<UISlider>(slider.gameObject, "Next");
        bar.label = Child<UILabel>(slider.gameObject, "Label");
        return bar;
    }

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        return (T)Child(parent, name, typeof(T));
    }

    static Component Child(GameObject parent, string name, Type type)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go.AddComponent(type);
    }

    /// <summary>
    /// The popup window (the global "UI_FSM/Popup", FSM "UI_Popup"): an idle state running UIPopup
    /// and a state a popup type, left when the player answers. Popups asked while no window existed
    /// were answered at once (OK) and are dropped.
    /// </summary>
    public class Popups
    {
        readonly PlayMakerFSM fsm;
        readonly FsmInt result = new FsmInt();
        UIPopup popup;

        /// <summary>
        /// The message of the popup last answered.
        /// </summary>
        public string Text { get; private set; }

        public Popups()
        {
            GameObject go = new GameObject("Popup");
            go.SetActive(false);
            fsm = go.AddComponent<PlayMakerFSM>();
            fsm.FsmName = "UI_Popup";
            popup = new UIPopup { storeResult = result };
            FsmState idle = fsm.Fsm.AddState("Idle", popup);
            foreach (FieldInfo f in typeof(UIPopup).GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.FieldType == typeof(FsmEvent))
                {
                    f.SetValue(popup, FsmEvent.GetFsmEvent(f.Name));
                    idle.AddTransition(f.Name, f.Name);
                    fsm.Fsm.AddState(f.Name).AddTransition("Answer", "Idle");
                }
                else if (typeof(AbstractUISale).IsAssignableFrom(f.FieldType))
                {
                    // The sale views stay closed: their pictures are not part of the store jobs.
                    GameObject view = new GameObject(f.Name);
                    view.SetActive(false);
                    view.transform.parent = go.transform;
                    f.SetValue(popup, view.AddComponent<UISaleGoldPack>());
                }
                else if (typeof(Component).IsAssignableFrom(f.FieldType))
                {
                    f.SetValue(popup, Child(go, f.Name, f.FieldType));
                }
            }
            if (!PoolManager.Pools.ContainsKey("POOL_PARTICLE_SYSTEM"))
            {
                PoolManager.Pools.Create("POOL_PARTICLE_SYSTEM", go);
            }
            // A popup an earlier test left open is closed (Cancel) as the window starts.
            result.Value = (int)UIPopupResult.Cancel;
            FsmVariables.GlobalVariables.GetFsmGameObject("UI_FSM/Popup").Value = go;
            go.SetActive(true);
            UIPopup.KillAll();
            FrameLoop.Step();
        }

        /// <summary>
        /// Waits for the next popup, answers it and returns its type.
        /// </summary>
        public string Answer(UIPopupResult answer)
        {
            FrameLoop.RunUntil(() => fsm.ActiveStateName != "Idle", 1f);
            string shown = fsm.ActiveStateName;
            Text = popup.msg_center.text + popup.msg_bottom.text;
            result.Value = (int)answer;
            fsm.SendEvent("Answer");
            FrameLoop.Run(1f);
            return shown;
        }
    }
}
