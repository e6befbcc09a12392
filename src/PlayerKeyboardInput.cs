/*
 * Mouse-and-keyboard version of BaseInput. Facing, and optionally move direction, come from the
 * cursor's screen offset from the player. Aim and interaction targets come from camera raycasts
 * against masks, and the other actions from KeyBindManager bindings. Update ramps MoveIntensity
 * toward 1 while a direction is held and toward 0 otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PlayerKeyboardInput : BaseInput {
	float m_MoveIntensity = 0;

	public override float RotateAngle
	{
		get
		{
            Vector3 playerPos = PlayerScreenPosition;
            // The angle runs clockwise from screen-up. Atan only covers ±90°, so a cursor below
            // the player adds 180: dx=1, dy=-1 gives -45+180=135°. Results range from -90 to 270.
            float rotate = Mathf.Atan((Input.mousePosition.x - playerPos.x) / (Input.mousePosition.y - playerPos.y)) * Mathf.Rad2Deg;
			if (Input.mousePosition.y < playerPos.y) {
				rotate += 180;
			}

            return rotate;
		}
	}

	public override Vector3 AimPoint
	{
		get 
		{
			RaycastHit hit;
			// The raycast's bool result is not checked: with no hit within 100 units on m_AimMask,
			// hit keeps its default and the point is the zero vector.
			Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100, m_AimMask);
            return hit.point;
        }
	}

	private float InputActionToAxis(InputAction action){
		// Turns a binding's bool into 1 or 0 so that opposite keys can be subtracted into an axis.
		return System.Convert.ToSingle(KeyBindManager.Instance.GetKey(action));
	}

	public override Vector3 MoveDirection
	{
		get
		{
			if (KeyBindManager.Instance.GetKey(InputAction.MoveToCursor))
			{
                Vector3 playerPos = PlayerScreenPosition;
                float rotate = Mathf.Atan((Input.mousePosition.x - playerPos.x) / (Input.mousePosition.y - playerPos.y)) * Mathf.Rad2Deg;
				if (Input.mousePosition.y - playerPos.y < 0) {
					rotate += 180;
				}

				// Wraps the RotateAngle-style angle into 0–360; sin gives x and cos gives z, so
				// screen-up maps to +z and screen-right to +x.
				if (rotate < 0) {
					rotate += 360;
				}

                Vector3 direction = new Vector3(Mathf.Sin(rotate * Mathf.Deg2Rad), 0, Mathf.Cos(rotate * Mathf.Deg2Rad));
				return direction.normalized;
			}
			// Right-Left and Up-Down each give -1, 0 or 1; diagonals normalize to length 1, and
			// with no keys held the result is the zero vector.
			Vector3 direction2 = new Vector3(InputActionToAxis(InputAction.Right) - InputActionToAxis(InputAction.Left), 0, InputActionToAxis(InputAction.Up) - InputActionToAxis(InputAction.Down));
			return direction2.normalized;
		}
	}

	public override float MoveIntensity
	{
		get
		{
			return m_MoveIntensity;
		}
	}

	public override bool Sprint
	{
		get
		{
            return KeyBindManager.Instance.GetKey(InputAction.Sprint);
        }
	}
	public override bool LeftAction{
		get
		{
            return KeyBindManager.Instance.GetKey(InputAction.LeftAction);
        }
	}
	public override bool RightAction{
		get
		{
            return KeyBindManager.Instance.GetKey(InputAction.RightAction);
        }
	}

	public override IEnumerable<Usable> SelectedUsables()
	{
		// Nothing is selectable while the pointer is over a UI element.
		if (EventSystem.current.IsPointerOverGameObject()) return null;

		RaycastHit hit;
		if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 30, m_InteracteMask)){
			
			// The hit collider's object, within 30 units on m_InteracteMask, is searched for
			// Usables with child priority.
			return ComponentHelper.FindComponentsInGameObject<Usable>(hit.collider.gameObject, ComponentHelper.SeekPriority.Child);
		}

		return null;
	}

	protected override void Update()
	{
		base.Update();
		// Rises 4 per second while a direction is held and falls 4 per second otherwise, clamped
		// to 0–1, so full intensity comes after 0.25 s.
		m_MoveIntensity = Mathf.Clamp01(m_MoveIntensity + Time.deltaTime * ( MoveDirection.sqrMagnitude == 0 ? -4 : 4));
	}
}
