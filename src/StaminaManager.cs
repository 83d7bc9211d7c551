using System;
using UnityEngine;

public class StaminaManager : MonoBehaviour
{
	public const int MAX_STAMINA = 10;
	public const int STAMINE_RECOVERY_TIME_IN_SECONDS = 300;
	public const int STAMINE_DIAMOND_PRICE = 20;

	public delegate void OnStaminaChange(int before, int after);
	public static event OnStaminaChange OnStaminaChangeEvent;

	public static StaminaManager Instance {
		get { return Singleton<StaminaManager>.Instance; }
	}

	bool isSendNotification = false;
	DateTime staminaStartingRecoveryTime;
	vp_Timer.Handle handler = new vp_Timer.Handle();

	private int stamina = MAX_STAMINA;

	public int Stamina
	{
		get { return stamina; }
		private set {
			if( stamina != value ){
				int before = stamina;
				stamina = value;

				xDataPrefs.Set("UserDocument", "Stamina", stamina);
				if (before == MAX_STAMINA && stamina < MAX_STAMINA) {
					StartNewRecoverying();
				}

				if( OnStaminaChangeEvent != null )
					OnStaminaChangeEvent( before, stamina );
			}
		}
	}

	public void OnApplicationPause (bool pause)
	{
		if (pause) {
			sendStamimaRecoverNotification();
		} else {
			isSendNotification = false;
			Awake();
		}
	}

	public void OnApplicationQuit ()
	{
		sendStamimaRecoverNotification();
	}

	private void sendStamimaRecoverNotification() {
		if (isSendNotification == false) {
			isSendNotification = true;
			if (Stamina >= MAX_STAMINA) {
				return;
			}
			var time = DateTime.Now.AddSeconds(SecondsLeft + Mathf.Clamp(MAX_STAMINA - Stamina - 1, 0, MAX_STAMINA) * STAMINE_RECOVERY_TIME_IN_SECONDS);
			NotificationManager.Instance.NotificationMessage(Localization.Get("msg-push-engery-full"), time, false);
		}
	}

	public bool UseStamina(int cost)
	{
		if(Stamina >= cost) {
			Stamina -= cost;
			return true;
		}
		return false;
	}

	public DateTime StaminaStartingRecoveryTime {
		get {
			return staminaStartingRecoveryTime;
		}
		set {
			if (this.staminaStartingRecoveryTime != value) {
				this.staminaStartingRecoveryTime = value;
				xDataPrefs.Set("UserDocument", "StaminaStartRecoveryTime", this.staminaStartingRecoveryTime.Ticks);
			}
		}
	}

	void Awake ()
	{
		stamina = xDataPrefs.Get<int>("UserDocument", "Stamina", MAX_STAMINA);
		if (Stamina < MAX_STAMINA) {
			long startingRecoverTimeTicks = xDataPrefs.Get<long>("UserDocument", "StaminaStartRecoveryTime", 0);
			StaminaStartingRecoveryTime = new DateTime(startingRecoverTimeTicks);
			WaitUntilNetworkTime();
		}
	}

	void WaitUntilNetworkTime ()
	{
		TimeSpan ts = DateTime.UtcNow - StaminaStartingRecoveryTime;
		double totalSeconds = ts.TotalSeconds;
		Stamina = Mathf.Clamp((Stamina + (int)(totalSeconds / STAMINE_RECOVERY_TIME_IN_SECONDS)), 0, MAX_STAMINA);
		if (Stamina < MAX_STAMINA) {
			float secondsLeft = (float) (totalSeconds % STAMINE_RECOVERY_TIME_IN_SECONDS);
			StaminaStartingRecoveryTime = DateTime.UtcNow.AddSeconds(-secondsLeft);
		}
	}

	void Update ()
	{
		if (Stamina < MAX_STAMINA && SecondsLeft <= 0) {
			Recovery1Stamina();
		}
	}

	void Recovery1Stamina ()
	{
		Stamina = Mathf.Clamp((Stamina + 1), 0, MAX_STAMINA);
		StaminaStartingRecoveryTime = DateTime.UtcNow;
	}

	private void StartNewRecoverying()
	{
		if (Stamina < MAX_STAMINA) {
			StaminaStartingRecoveryTime = DateTime.UtcNow;
		}
	}

	public void Fill() {
		Stamina = MAX_STAMINA;
		StaminaStartingRecoveryTime = DateTime.UtcNow;
	}

	public float SecondsLeft
	{
		get {
			if (Stamina >= MAX_STAMINA) { return STAMINE_RECOVERY_TIME_IN_SECONDS; }
			return STAMINE_RECOVERY_TIME_IN_SECONDS - (float)(DateTime.UtcNow - StaminaStartingRecoveryTime).TotalSeconds;
		}
	}

	public float Progress
	{
		get { return (1f - Mathf.Clamp01(SecondsLeft / STAMINE_RECOVERY_TIME_IN_SECONDS)); }
	}

	public void ShowPurchaseStamina(string prefixMsg = null)
	{
		if(Stamina == MAX_STAMINA) {
			UIPopup.ShowCustomized(UIPopup.Type.PowerIsFull, "msg-PowerIsFull", null);
		} else {
			if(!string.IsNullOrEmpty(prefixMsg)) {
				prefixMsg += "\n";
			}

			UIPopup.ShowCustomized(UIPopup.Type.NotEnoughPower,
				prefixMsg + Localization.Format("msg-NotEnoughPower", STAMINE_DIAMOND_PRICE),
				(result) => {
					if (result == UIPopupResult.OK) {
						GameManager.SpecialPurchase(StaminaManager.STAMINE_DIAMOND_PRICE,
							new Action<bool>((ret) => {
								if(ret) {
									Fill();
								}
							}),
							true
						);
					} else if (result == UIPopupResult.Done) {
						DEBUG.LogError("[AD] Free Stamina!!!");
					}
				}
			);
		}
	}

	private void BACKUP(string prefixMsg = null)
	{
		// 沒體力了，可以用 IAP 或 20鑽去推薦
		if(GameManager.PlayerDiamond >= StaminaManager.STAMINE_DIAMOND_PRICE) {
			UIPopup.ShowCustomized(UIPopup.Type.NotEnoughPower,
				prefixMsg + Localization.Format("msg-NotEnoughPower", STAMINE_DIAMOND_PRICE),
				(result) => {
					if(result == UIPopupResult.OK) {
						if(GameManager.PlusOrMinusPlayerDiamond(-StaminaManager.STAMINE_DIAMOND_PRICE)) {
							Fill();
						}
					}
					else if(result == UIPopupResult.Done) {
						DEBUG.LogError("[AD] Free Stamina!!!");
					}
			});
		}
		else {
			UIPopup.ShowCustomized(UIPopup.Type.NotEnoughPower,
				prefixMsg + Localization.Format("msg-NotEnoughPower-IAP", IAP.IAPInitialize.GetIAPInfo(IAPSKU.RecoverStamina).Details.Price),
				(result) => {
					if(result == UIPopupResult.OK) {
						// buy stamina
                        if(IAP.IAPInitialize.Purchase(IAPSKU.RecoverStamina, (sku, sucess, errorCode, errorMsg) => {
							UIPopup.StopActivityIndicator();
							if(sucess) {
								Fill();
							}
							// Purchasing (Check Network when is play in background or foreground )
							#if UNITY_IPHONE
							else if(errorCode == IPhoneErrorCode.UnknownError) {}
							#elif UNITY_ANDROID
							else if(errorCode == AndroidErrorCode.Purchasing) {}
							#else
							#endif
                            else {
                                UIPopup.ShowMessage(string.Format("{0}\n{1}", Localization.Get("msg-purchase-failed"), errorMsg));
                            }
						})) {
                            UIPopup.StartActivityIndicator();
						}
					}
					else if(result == UIPopupResult.Done) {
						DEBUG.LogError("[AD] Free Stamina!!!");
					}
			});
		}
	}
}
