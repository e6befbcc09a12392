/*
 * Drives a follow camera whose camera sits as a child of a rig transform: each frame the parent
 * rig eases toward the local player (or a chosen transform) and turns about the vertical axis,
 * while the camera slides along a fixed local direction to set its zoom distance. Mouse-wheel
 * input moves a zoom target, and ChangeRotation/ResetRotation move a rotation target. Update
 * smooths zoom and rotation toward those targets, so callers only ever set targets. The player's
 * Detection stat is subscribed on the first Update with a player and caps the zoom distance. A
 * separate coroutine fades the vignette darkness.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using Colorful;

public partial class CameraMovement : MonoBehaviour
{
	float speed = 5;
	float _rotation;
	float moveSpeed = 5;
	float shootSpeed = 1;


	public Camera cam;

	public Transform targetTransform;

	//Zoom
	float scrollFactor = 3;
	float zoom;
    float zoomTarget;
	float zoomMin;
	public float zoomMax;

	float zoomTimeScroll = 0.25f;
	float zoomTimeOut = 2f;

	float zoomVelocity;
	float zoomTime;
	float zoomThreashold = 0.01f;

	//Rotation
	float rotationTarget;
	float rotationTime = 0.35f;
	float rotationThreashold = 0.1f;
	float rotationVelocity;

	//Detection
	Stat detection;

	Vector3 zoomOffset;
	Vector3 target;

	/// <summary>
	/// Cached yaw-only rotation about Y, kept in step with rotation by its setter; e.g. rotation 90
	/// gives a matrix that turns world forward (0,0,1) into (1,0,0).
	/// </summary>
	Matrix4x4 _rotationMatrix = Matrix4x4.identity;

	public static CameraMovement instance { get; set; }

	public float rotation
    {
		get { return _rotation; }
		private set
        {
            // Rebuilding the matrix only on a real change avoids a TRS call on frames where the
            // value is unchanged.
            if (value == _rotation)
                return;

			_rotation = value;
			_rotationMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0f, value, 0f), Vector3.one);
        }
    }

	public Matrix4x4 rotationMatrix { get { return _rotationMatrix; } } 

	private Transform parent { get { return this.transform.parent; } }
	private Player player { get { return Player.local; } }

	[HideInInspector]
	public bool targetNotPlayer = false;

	public Colorful.FastVignette vignette;

	void Awake()
	{
		instance = this;

		vignette = GetComponent<Colorful.FastVignette>();

		cam = this.GetComponent<Camera>();

		// The camera's starting local offset defines both the zoom direction and the longest
		// distance; e.g. a local position of (0,6,-8) gives direction (0,0.6,-0.8), zoomMax 10,
		// and zoomMin, zoom and the start position at 5 units, i.e. (0,3,-4).
		zoomOffset = transform.localPosition.normalized;
		zoomMax = transform.localPosition.magnitude;
		zoom = zoomTarget = zoomMin = zoomMax / 2f;

		transform.localPosition = zoomMin * zoomOffset;
		rotation = 0f;
	}

	void OnEnable()
	{
		cam.enabled = true;
	}
	
	void OnDisable()
    {
		cam.enabled = false;
        if (detection != null)
            detection.onChange -= DetectionChanged;
        // Cleared so Update subscribes again after a re-enable.
        detection = null;
    }

	public void DetectionChanged(Stat detection)
    {
		// Raising or lowering detection resets the zoom ceiling and eases the camera straight to
		// it; zoomMin stays at half the initial distance.
		zoomTarget = zoomMax = detection.value;
    }

    void Update()
    {
		if (player == null)
			return;

        // Subscribed lazily, because the local player may not exist yet in Awake; OnDisable
        // removes the handler.
        if (detection == null)
        {
            detection = player.Get(StatType.Detection);
            detection.onChange += DetectionChanged;
        }

		// Wheel up (positive y) gives a negative delta, so the camera moves closer; one notch
		// changes the target by 3 units, clamped to [zoomMin, zoomMax], and is ignored while any
		// pause, window, chat, console or move blocker is active.
		var zoomDelta = -Input.mouseScrollDelta.y * scrollFactor;
		if(zoomDelta != 0 && !GUICanvasSoul.IsPause && GUICanvasSoul.Instance.IsNoOpenWindows() && !GUICanvasSoul.Instance.gameChatOpen && !GUICanvasSoul.Instance.consoleOpen && !GUICanvasSoul.Instance.windowWithInputOpen && !GUICanvasSoul.Instance.moveBlocker)
		{
			zoomTarget = Mathf.Clamp(zoomTarget + zoomDelta, zoomMin, zoomMax);
			// Scroll zooms ease with a short smoothing time; ZoomOut sets a longer one.
			zoomTime = zoomTimeScroll;
		}

		// Once within 0.01 of the target the position stops being rewritten, so zoomVelocity keeps
		// its last value until the next change.
		if(Mathf.Abs(zoom - zoomTarget) > zoomThreashold)
		{
			zoom = Mathf.SmoothDampAngle(zoom, zoomTarget, ref zoomVelocity, zoomTime);
			transform.localPosition = zoomOffset * (zoom);
		}

		// DeltaAngle measures the short way round, e.g. rotation 350 and target 10 give 20, so the
		// rig turns through 0 instead of back 340 degrees.
		if(Mathf.Abs(Mathf.DeltaAngle(rotation, rotationTarget)) > rotationThreashold)
        {
			rotation = Mathf.SmoothDampAngle(rotation, rotationTarget, ref rotationVelocity, rotationTime);
			parent.eulerAngles = new Vector3(0f, rotation);
			// Reading the angle back from the transform keeps rotation in the [0,360) range Unity
			// uses, even when rotationTarget has grown past 360 through repeated ChangeRotation
			// calls.
			rotation = parent.eulerAngles.y;

			GUICanvasSoul.Instance.GameInterface.Compas.rotation = rotation;
		}

		speed = moveSpeed;

		// With targetNotPlayer set but no targetTransform, target keeps its last value and the rig
		// stays put.
		if (!targetNotPlayer)
		{
			target = player.position;
		}
		else if (targetTransform != null)
		{
			target = targetTransform.position;
		}

		if (!player.isDead && player.control.canShoot && player.abilities.Contains("Sniper"))
		{
			// A living Sniper who can shoot gets the view shifted 4 units toward the aim point,
			// and the follow speed drops from 5 to 1.
			target += (player.Input.AimPoint - player.position).normalized * 4f;
			speed = shootSpeed;
		}
			

		// Closes a fraction of the remaining gap each frame; at 60 fps and speed 5 that is about 8
		// percent, giving a frame-rate-scaled ease rather than a fixed-duration move.
		parent.position = Vector3.Lerp(parent.position, target, Time.deltaTime * speed);
	}

	/// <summary>
	/// Adds to the target rather than setting it, so repeated calls stack and Update turns the rig
	/// toward the total.
	/// </summary>
	public void ChangeRotation(float angle)
    {
		rotationTarget += angle;
    }

	public void ResetPosition()
	{
		if (player == null)
			return;
		parent.position = player.position;
	}

	

	/// <summary>
	/// Needs the local player to exist; snaps the rig onto it, jumps the camera to the closest
	/// zoom, then lets Update ease out to zoomMax with a 2 second smoothing time.
	/// </summary>
	public void ZoomOut()
	{
		parent.position = player.position;
		transform.localPosition = zoomMin * zoomOffset;
		zoom = zoomMin;
		zoomTarget = zoomMax;
		zoomTime = zoomTimeOut;
	}

	public void SetVignette(bool state)
	{
		if (curVignetteState == state)
			return;

		curVignetteState = state;

		// Stops any vignette fade still running so two fades never fight over Darkness; this also
		// stops every other coroutine on this component.
		StopAllCoroutines();
		StartCoroutine(setVignette(state));
	}

	bool curVignetteState;

	IEnumerator setVignette(bool state)
	{
		float time = 0;
		var curValue = vignette.Darkness;

		// Runs at least one frame and reaches 15 (on) or 0 (off) after about one second, starting
		// from whatever darkness was current.
		do {
			time += Time.deltaTime;
			vignette.Darkness = Mathf.Lerp(curValue, state ? 15 : 0, time);
			yield return null;
		}
		while (time < 1);
	}
	

	public void ResetRotation()
	{
		rotationTarget = 0.0f;
	}
}
