/*
 * Base FSM action for a screen that browses item models one at a time. Subclasses supply the list
 * through Amount and Current and build the model in Draw. Next, Previous and the slider callback
 * move index, redraw, and send an effect event to goModel's "FSM_Effects" FSM. After a 0.25 s
 * timer, Hide and then OnShow update the labels and arrows. The models live in global FSM
 * variables, so other FSMs share them. Awake must run before OnEnter because it caches the
 * UIModelState that the show and hide methods use.
 */
using System;
using DG.Tweening;
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("UI/ModelState")]
public abstract class AbstractModelState : FsmStateAction, IModelState
{
    [RequiredField]
    public GameObject goModel;
    public float delayRotate;

    /// <summary>
    /// Assigned only in Awake while playing, so OnShow, OnHide and OnEnter need Awake to have run
    /// first.
    /// </summary>
    protected UIModelState ui { get; private set; }

    protected UIStateChange uisc
    {
        get { return Fsm.GameObject.GetComponentInParent<UIStateChange>(); }
    }

    /// <summary>
    /// Position in the subclass's item list, kept within 0..Amount-1 by the clamps in Next,
    /// Previous and OnEnter; a subclass may preset it before calling base OnEnter.
    /// </summary>
    protected int index { get; set; }

    /// <summary>
    /// Global rather than per-FSM, so every state reading "UIModel/Last" sees the same object.
    /// </summary>
    protected GameObject LastModel
    {
        get { return FsmVariables.GlobalVariables.GetFsmGameObject("UIModel/Last").Value; }
        set { FsmVariables.GlobalVariables.GetFsmGameObject("UIModel/Last").Value = value; }
    }

    protected GameObject CurrentModel
    {
        get { return FsmVariables.GlobalVariables.GetFsmGameObject("UIModel/Current").Value; }
        set { FsmVariables.GlobalVariables.GetFsmGameObject("UIModel/Current").Value = value; }
    }

    protected abstract ItemTypes type { get; }

    protected abstract int Amount { get; }

    protected abstract BaseItemModel Current { get; }

    protected abstract void Draw();

	#region IModelState implementation
	public void Next ()
	{
        // With Amount 5 and index 4, newIdx clamps back to 4 and nothing is shown, so the call has
        // no effect at the end of the list.
        int newIdx = Mathf.Clamp(index + 1, 0, Amount - 1);
        if (index != newIdx)
        {
	        index = newIdx;
	        Show(() =>
	        {
		        Fsm.SendEventToFsmOnGameObject( goModel, "FSM_Effects", "ShowNext" );
	        });
        }
    }

    public void Previous ()
    {
        int newIdx = Mathf.Clamp(index - 1, 0, Amount - 1);
        if (index != newIdx)
        {
	        index = newIdx;
	        Show(() =>
	        {
		        Fsm.SendEventToFsmOnGameObject( goModel, "FSM_Effects", "ShowPrevious" );
	        });
        }
    }
	#endregion

    private void Show(Action action)
    {
        // Captured before Draw replaces CurrentModel, so the outgoing model stays reachable
        // through the Last variable.
        LastModel = CurrentModel;
        
        Draw();
        
        action();
        
        // Hide and OnShow run after 0.25 s, so the label refresh follows the effect event rather
        // than the moment of the switch.
        PersistentCoroutine.Timer(0.25f, () =>
                                  {
                                      Hide();
                                      OnShow();
                                  }, PCTType.Idle, true).Start();
    }

    private void Hide()
    {
        OnHide();
    }

    /// <summary>
    /// Arrows fade in only where movement is possible: with 3 items and index 0, only the right
    /// arrow shows.
    /// </summary>
    protected virtual void OnShow()
    {
        ui.lblName.text = Current.LocalizedName;

        ui.lblName._TweenAlpha(true, 0.25f);
        ui.modelsSlider.Show(index, type);
        ui.arrowLeft._TweenAlpha(index > 0, 0.25f);
        ui.arrowRight._TweenAlpha(index < Amount - 1, 0.25f);
    }

    protected virtual void OnHide()
    {
        ui.lblName._TweenAlpha(false, 0.25f);
        ui.buttons._TweenAlpha(false, 0f);
        ui.tagLock._TweenAlpha(false, 0f);
        ui.CtrlButton.Reset();
    }

    /// <summary>
    /// The static SaleFlags set makes each promotion appear only the first time its key is seen.
    /// </summary>
    protected void SaleShow(SaleManager.Promotion key, Action action)
    {
        if (!UIModelState.SaleFlags.Contains(key.ToString()))
        {
            UIModelState.SaleFlags.Add(key.ToString());
            var sale = new SaleItem { promotion = key };
            sale.ShowSale(action);
        }
    }

    #region IModelState Command implementation
    public virtual void PurchaseWithCoins()
    {
        // An item above the player's level is sold for diamonds with its unlock level passed
        // along, except during a guide; otherwise the cash price is charged.
        if (Current.UnlockLevel > GameManager.PlayerLevel && !GameManager.IsGuiding)
        {
            GameManager.PurchaseActionWithDiamond(Current.DiamondPrice, OnPurchase, Current.UnlockLevel);
        }
        else
        {
            GameManager.PurchaseActionWithCash(Current.CashPrice, OnPurchase);
        }
    }

    public virtual void PurchaseWithDiamonds()
    {
        GameManager.PurchaseActionWithDiamond(Current.DiamondPrice, OnPurchase, 0);
    }
	#endregion

	public abstract void Equip(bool isEquiped);

	public abstract void Upgrade();

    public override void Awake ()
    {
        if (Application.isPlaying)
        {
            ui = Owner.GetComponent<UIModelState>();
            OnHide();
        }
    }

    public override void OnEnter()
    {
        if (uisc)
        {
            uisc.OnStateChange += OnStateChange;
        }

        // Copies delayRotate into the "Delay" float of goModel's "FSM_Rotate" FSM on every entry.
        ActionHelpers.GetGameObjectFsm(goModel, "FSM_Rotate").FsmVariables.GetFsmFloat("Delay").Value = delayRotate;

        // The slider callback is replaced on each entry and picks the effect direction by
        // comparison, e.g. moving from 2 to 4 sends "ShowNext".
        ui.modelsSlider.ShowModels = (idx) =>
        {
	        if (index != idx)
	        {
		        bool next = index < idx;
		        index = idx;
		        Show(() =>
		        {
			        Fsm.SendEventToFsmOnGameObject( goModel, "FSM_Effects", next ? "ShowNext" : "ShowPrevious" );
		        });
	        }
        };

        // Clamping covers an index carried over from an earlier visit or preset by a subclass,
        // including -1 when Amount is at least 1.
        index = Mathf.Clamp(index, 0, Amount - 1);
        Show(() =>
        {
            Fsm.SendEventToFsmOnGameObject(goModel, "FSM_Effects", "Show");
        });
    }

    public override void OnExit()
    {
        if (uisc)
        {
            uisc.OnStateChange -= OnStateChange;
        }

        // Hide runs on exit so labels and buttons are faded out before the next state.
        Hide();
    }

    private void OnStateChange(UIState state)
    {
        if (state == UIState.AWAKE)
        {
            refresh();
        }
    }

    protected abstract void refresh();

    protected abstract void OnUpgrade();

    protected abstract void OnPurchase();
}
