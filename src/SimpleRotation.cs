using UnityEngine;

public partial class SimpleRotation : MonoBehaviour
{
	[SerializeField]
	private float m_angle = 30f;
	
	[SerializeField]
	private RoatationPivotType m_rotationType = RoatationPivotType.BoundsCenter;

	[SerializeField]
	private Vector3 m_rotationAxis = Vector3.right; //Use the applicable axis' direction. Eg) up, right, forward.

	[SerializeField]
	private Vector3 m_startEulerAngles;

	[SerializeField]
	private GameObject m_toRotate;
	private Quaternion m_initialLocalRotation = Quaternion.identity;

	/// <summary>
	/// The rest rotation is captured here, and SetActive(false) restores it.
	/// </summary>
	private void Awake() {
		m_initialLocalRotation = m_toRotate.transform.localRotation;
	}

	private bool m_active = false;
	private enum RoatationPivotType
	{
		Axis,
		BoundsCenter
	}

	private Renderer m_Renderer;

	private Renderer renderer
	{
		get
		{
			return m_Renderer ?? (m_Renderer = m_toRotate.GetComponent<Renderer>());
		}
	}

	private Vector3 Center
	{
		get
		{
			// In BoundsCenter mode the pivot is the world bounds centre of the renderer; otherwise
			// it is this transform's world position, used as a point.
			return m_rotationType == RoatationPivotType.BoundsCenter
				? this.renderer.bounds.center
				: this.transform.position;
		}
	}

	private void Update()
	{
		if (!m_active)
		{
			return;
		}

		// This turns by m_angle every frame, so the speed depends on frame rate.
		m_toRotate.transform.RotateAround(
			this.Center,
			this.transform.TransformVector(m_rotationAxis),
			m_angle);
	}

    public void SetActive(bool value) {
        // Turning on snaps to the start angles, and turning off returns to the captured rest
        // rotation.
        m_toRotate.transform.localRotation = value ? Quaternion.Euler(m_startEulerAngles) : m_initialLocalRotation;
        m_active = value;
    }
}
