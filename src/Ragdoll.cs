using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Starts inactive: Awake sets m_Active true first so that Active(false) passes its no-change check
/// and really makes the body kinematic and the joints inactive.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class Ragdoll : MonoBehaviour {
	private Rigidbody m_Body;
	private BoxCollider m_BoxCollider;
	private CapsuleCollider m_CapsuleCollider;
	private bool m_Active;
	private List<RagdollJoint> m_Joints;

	private void Awake() {
		m_Body = GetComponent<Rigidbody>();
		m_BoxCollider = GetComponent<BoxCollider>();
		m_CapsuleCollider = GetComponent<CapsuleCollider>();
		// Every CharacterJoint below this object gets a RagdollJoint, which saves the joint
		// settings in its own Awake so the joint can be destroyed and rebuilt later.
		var joints = GetComponentsInChildren<CharacterJoint>();
		m_Joints = new List<RagdollJoint>();
		foreach (var joint in joints)
			m_Joints.Add(joint.gameObject.AddComponent<RagdollJoint>());
		m_Active = true;
		Active(false);
	}

	/// <summary>
	/// Switches between an animated, kinematic body and a physics ragdoll; the capsule collider and
	/// the box collider are always in opposite states, and calls that repeat the current state do
	/// nothing.
	/// </summary>
	public void Active(bool active) {
		if (m_Active == active)
			return;
		m_Active = active;
		m_Body.isKinematic = !active;
		// m_CapsuleCollider can be null
		if (m_CapsuleCollider != null)
			m_CapsuleCollider.enabled = !active;
		// Unlike the capsule collider, the box collider is required here; a ragdoll without one
		// throws when toggled.
		m_BoxCollider.enabled = active;
		foreach (var joint in m_Joints)
			joint.Active(active);
	}

	/// <summary>
	/// Same switch as Active(bool), but this overload leaves the box collider alone, sets gravity
	/// on each joint body and clears their velocity so the limbs start at rest.
	/// </summary>
	public void Active(bool active, bool gravity) {
		if (m_Active == active)
			return;
		m_Active = active;
		m_Body.isKinematic = !active;
		// m_CapsuleCollider can be null
		if (m_CapsuleCollider != null)
			m_CapsuleCollider.enabled = !active;
		foreach (var joint in m_Joints) {
			joint.Active(active);
			var body = joint.GetComponent<Rigidbody>();
			if (body != null) {
				body.useGravity = gravity;
				body.velocity = Vector3.zero;
			}
		}
	}
}

public partial class RagdollJoint : MonoBehaviour {
	/// <summary>
	/// INTERNAL: reference to the rigidbody component.
	/// </summary>
	private Rigidbody body;

	/// <summary>
	/// INTERNAL: reference to the collider component.
	/// </summary>
	private new Collider collider;

	/// <summary>
	/// INTERNAL: reference to the character joint component.
	/// </summary>
	private CharacterJoint joint;

	/// <summary>
	/// The linked body referenced by the joint.
	/// </summary>
	private Rigidbody connectedBody;

	/// <summary>
	/// Automatically configure the connected anchor of the joint.
	/// </summary>
	private bool autoConfigureConnectedAnchor;

	/// <summary>
	/// The joint's anchor, axis, connected anchor and swing axis.
	/// </summary>
	private Vector3 anchor, axis, connectedAnchor, swingAxis;

	/// <summary>
	/// The lower restriction limit in degrees.
	/// </summary>
	private SoftJointLimit lowTwistLimit;

	/// <summary>
	/// The higher restriction limit in degrees.
	/// </summary>
	private SoftJointLimit highTwistLimit;

	/// <summary>
	/// The limit of the joint on the Y axis in degrees.
	/// </summary>
	private SoftJointLimit swing1Limit;

	/// <summary>
	/// The limit of the joint on the Z axis in degrees.
	/// </summary>
	private SoftJointLimit swing2Limit;

	/// <summary>
	/// The force the joint can withstand before breaking.
	/// </summary>
	private float breakForce;

	/// <summary>
	/// The torque the joint can withstand before breaking.
	/// </summary>
	private float breakTorque;

	/// <summary>
	/// Toggle to allow/disallow collision between the linked bodies.
	/// </summary>
	private bool enableCollision;

	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	private void Awake() {
		// get the joint component
		joint = GetComponent<CharacterJoint>();

		// get collider
		collider = GetComponent<Collider>();

		// get the rigidbody
		body = GetComponent<Rigidbody>();

		// store all settings
		connectedBody = joint.connectedBody;
		anchor = joint.anchor;
		axis = joint.axis;
		autoConfigureConnectedAnchor = joint.autoConfigureConnectedAnchor;
		connectedAnchor = joint.connectedAnchor;
		swingAxis = joint.swingAxis;
		lowTwistLimit = joint.lowTwistLimit;
		highTwistLimit = joint.highTwistLimit;
		swing1Limit = joint.swing1Limit;
		swing2Limit = joint.swing2Limit;
		breakForce = joint.breakForce;
		breakTorque = joint.breakTorque;
		enableCollision = joint.enableCollision;
	}

	/// <summary>
	/// Register if the object should be active or not.
	/// </summary>
	/// <param name="active">Whether the object is active</param>
	/// <remarks>
	/// In active mode the character joint is created and the
	/// rigidbody is freed from the kinematic state. When inactive
	/// the joint is destroyed and the rigidbody is forced in a kinematic
	/// state.
	/// </remarks>
	public void Active(bool active) {
		// no change needed
		if (active == (joint != null))
			return;

		// switch states
		body.isKinematic = !active;
		// The collider follows the joint state, so an inactive limb neither collides nor
		// simulates.
		collider.enabled = active;
		// Settings are kept in fields because the joint is destroyed while inactive and a fresh
		// one has to be configured each time.
		if (active) CreateJoint();
		else Destroy(joint);
	}

	/// <summary>
	/// Creates a new character joint and configures it using
	/// the previously set settings.
	/// </summary>
	private void CreateJoint() {
		// add new joint component
		joint = gameObject.AddComponent<CharacterJoint>();
		joint.connectedBody = connectedBody;
		joint.anchor = anchor;
		joint.axis = axis;
		joint.autoConfigureConnectedAnchor = autoConfigureConnectedAnchor;
		joint.connectedAnchor = connectedAnchor;
		joint.swingAxis = swingAxis;
		joint.lowTwistLimit = lowTwistLimit;
		joint.highTwistLimit = highTwistLimit;
		joint.swing1Limit = swing1Limit;
		joint.swing2Limit = swing2Limit;
		joint.breakForce = breakForce;
		joint.breakTorque = breakTorque;
		joint.enableCollision = enableCollision;
	}
}
