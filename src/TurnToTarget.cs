/*
 * Tweens an object to face the FSM target over 0.2 seconds and finishes when the tween completes.
 * Except on attack-component objects, the pitch goes to verticalAngle and the object only yaws,
 * while trucks get a further 90 degrees of yaw. TimeManager's callback, added on enter and removed
 * on exit, keeps the tween's speed on the game time scale.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using DG.Tweening;

#pragma warning disable 153
#pragma warning restore 168

[ActionCategory("FPS")]
public class TurnToTarget : FsmStateAction
{
	public FsmOwnerDefault gameObject;
	public FsmVector3 spawnPosition;
	public FsmVector3 targetPosition;
	public FsmBool moveAttack;
	public FsmFloat verticalAngle;

	GameObject go;
	Vector3 rotateToPosition;
	Tween turnToTween = null;

	public override void OnEnter()
	{
		go = gameObject.OwnerOption == OwnerDefaultOption.UseOwner ? Owner : gameObject.GameObject.Value;
		if (go == null)
		{
			return;
		}

		DoTurnTo();
		OnTimeScaleChange();

		TimeManager.Callback += OnTimeScaleChange;
	}

	private void OnTimeScaleChange()
	{
		if (turnToTween != null && turnToTween.IsActive())
			turnToTween.timeScale = TimeManager.TimeScale;
	}

	void DoTurnTo()
	{
		// With no target set nothing tweens, and the action finishes at once.
		if (!targetPosition.IsNone)
		{
			rotateToPosition = targetPosition.Value;

			var trans = go.transform;
			var lookDirection = rotateToPosition - (trans.position + new Vector3(0f, 1.29f, 0f));
			var angle = Quaternion.LookRotation(lookDirection).eulerAngles;

			//只需要卡车绕y轴旋转到对应位置，避免出现翻转
			if (!go.name.StartsWith(GameController.Instance.SpecialModelName["AttackComponent"]))
			{
				verticalAngle.Value = angle.x;
				// Euler x comes back in the 0–360 range, so the pitch is remapped to a signed
				// value: 350 becomes -10.
				if (verticalAngle.Value > 180)
					verticalAngle.Value -= 360f;

				else if (verticalAngle.Value < -180)
					verticalAngle.Value += 360f;

				angle.x = 0f;
			}

			if (go.name.StartsWith(GameController.Instance.SpecialModelName["Truck"]))
			{
				var offsetFromSpawn = trans.position - spawnPosition.Value;

				// A truck on the +x side of its spawn loses 90 degrees of yaw; otherwise it gains
				// 90.
				if (offsetFromSpawn.x > 0)
					angle.y -= 90f;

				else
					angle.y += 90f;
			}

			// OnKill clears the field, so OnTimeScaleChange and OnExit skip a tween that has
			// ended.
			turnToTween = trans.DORotate(angle, 0.2f, RotateMode.Fast)
				.OnKill(() => turnToTween = null)
				.OnComplete(OnFinish);
		}
		else
		{
			Finish();
		}

	}

	private void OnFinish()
	{
		Finish();
	}

	public override void OnExit()
	{
		base.OnExit();
		TimeManager.Callback -= OnTimeScaleChange;
		// A turn still running must not finish a later run of this state.
		if (turnToTween != null)
			turnToTween.Kill();
	}
}
