using UnityEngine;

/// <summary>
/// Keeps a UI element over a world transform: each frame the element moves to the screen point of
/// the target plus a world offset. Linking again re-targets the same element.
/// </summary>
public class TransformLinker : MonoBehaviour
{
	private Transform target;
	private Vector3 offset;
	private bool hideBehindCamera;
	private bool destroyWithTarget;

	public static void Link(Component element, Transform target, Vector3 offset)
	{
		Link(element, target, offset, false, false);
	}

	/// <summary>
	/// hideBehindCamera hides the element while the target is behind the camera; destroyWithTarget
	/// destroys the element once the target is gone.
	/// </summary>
	public static void Link(Component element, Transform target, Vector3 offset, bool hideBehindCamera, bool destroyWithTarget)
	{
		var linker = element.GetOrAddComponent<TransformLinker>();
		linker.target = target;
		linker.offset = offset;
		linker.hideBehindCamera = hideBehindCamera;
		linker.destroyWithTarget = destroyWithTarget;
		linker.LateUpdate();
	}

	private void LateUpdate()
	{
		if (target == null)
		{
			if (destroyWithTarget)
				Destroy(gameObject);
			return;
		}

		Camera camera = Camera.main;
		if (camera == null)
			return;

		Vector3 point = camera.WorldToScreenPoint(target.position + offset);
		// Behind the camera the projected point mirrors, so the element is moved off screen.
		if (hideBehindCamera && point.z < 0)
			point = new Vector3(-10000f, -10000f, 0f);
		transform.position = new Vector3(point.x, point.y, 0f);
	}
}
