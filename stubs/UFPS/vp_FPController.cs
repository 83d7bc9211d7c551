// Stand-in for UFPS's player body, camera and input: vp_FPController (answers Position; no
// physics), vp_FPCamera (pitch/yaw look, answers Rotation = (pitch, yaw) in Unity euler degrees),
// vp_FPInput/vp_FPInputMobile (no device input here) and vp_Input (axes from UnityEngine.Input);
// the camera's look adds the player's InputRawLook.
using UnityEngine;

public class vp_FPController : vp_Component
{
	protected Vector3 m_PrevPos;

	protected override void Update()
	{
		base.Update();
		SmoothMove();
	}

	protected virtual void FixedUpdate()
	{
		if (Time.timeScale == 0f) return;
		m_PrevPos = Transform.position;
	}

	protected virtual void SmoothMove() { }

	protected virtual Vector3 OnValue_Position
	{
		get { return Transform.position; }
		set { Transform.position = value; m_PrevPos = value; }
	}
}

public class vp_FPCamera : vp_Component
{
	public Vector2 MouseSensitivity = new Vector2(5f, 5f);
	public Vector2 RotationPitchLimit = new Vector2(90f, -90f);
	public Vector2 RotationYawLimit = new Vector2(-360f, 360f);

	protected Vector2 m_MouseMove;
	float m_Pitch, m_Yaw;

	// (pitch, yaw, 0): setting it turns the camera
	public Vector3 Angle
	{
		get { return new Vector3(m_Pitch, m_Yaw, 0f); }
		set { m_Pitch = Wrap(value.x); m_Yaw = Wrap(value.y); Clamp(); Apply(); }
	}

	protected override void Awake()
	{
		base.Awake();
		Vector3 e = Transform.eulerAngles;
		m_Pitch = Wrap(e.x);
		m_Yaw = Wrap(e.y);
	}

	protected override void Update()
	{
		base.Update();
		UpdateMouseLook();
		Apply();
	}

	protected virtual void UpdateMouseLook()
	{
		m_MouseMove = new Vector2(vp_Input.GetAxisRaw("Mouse X"), vp_Input.GetAxisRaw("Mouse Y"));
		var player = EventHandler as vp_FPPlayerEventHandler;
		if (player != null) m_MouseMove += player.InputRawLook.Get();
		m_Yaw += m_MouseMove.x * MouseSensitivity.x;
		m_Pitch -= m_MouseMove.y * MouseSensitivity.y;
		Clamp();
	}

	void Clamp()
	{
		m_Pitch = Mathf.Clamp(m_Pitch, Mathf.Min(RotationPitchLimit.x, RotationPitchLimit.y), Mathf.Max(RotationPitchLimit.x, RotationPitchLimit.y));
		if (Mathf.Abs(RotationYawLimit.x) < 360f || Mathf.Abs(RotationYawLimit.y) < 360f)
			m_Yaw = Mathf.Clamp(m_Yaw, Mathf.Min(RotationYawLimit.x, RotationYawLimit.y), Mathf.Max(RotationYawLimit.x, RotationYawLimit.y));
		else
			m_Yaw = Wrap(m_Yaw);
	}

	void Apply()
	{
		Transform.rotation = Quaternion.Euler(m_Pitch, m_Yaw, 0f);
	}

	static float Wrap(float a)
	{
		a %= 360f;
		if (a > 180f) a -= 360f;
		if (a <= -180f) a += 360f;
		return a;
	}

	protected virtual Vector2 OnValue_Rotation
	{
		get { return new Vector2(m_Pitch, m_Yaw); }
		set { Angle = new Vector3(value.x, value.y, 0f); }
	}
}

// turns device input into player events; no device input exists here, so it does nothing
public class vp_FPInput : vp_Component
{
}

public class vp_FPInputMobile : vp_FPInput
{
}

public static class vp_Input
{
	public static float GetAxisRaw(string axis)
	{
		return Input.GetAxisRaw(axis);
	}
}
