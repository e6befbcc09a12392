/*
 * Shows a sign's text as a dialog when the pointer hovers the sign and a ray from the local player
 * hits layerMask within usableDistance. The dialog is removed when the player walks beyond that
 * distance or the pointer leaves.
 */
using System.Collections;
using UnityEngine;

public class SignPopup : MonoBehaviour, ISelectorHandler
{
	private Building sign;
	public LayerMask layerMask;
	private DialogCreator m_DialogCreator;
	private Coroutine m_UpdatePopupRoutine;

	public float usableDistance = 3f;

	private void Start()
	{
		m_DialogCreator = gameObject.AddComponent<DialogCreator>();
	}

	public void MouseEnter()
	{
		if(IsView())
		{
			// Removes any open dialog and stops its watcher before a new one is created.
			MouseExit();

			sign = gameObject.GetComponent<Building>();
			string signText = "...";
			// Falls back to "..." when SignWindow holds no non-empty text for this building's uid.
			if(SignWindow.texts.Keys.Count > 0 && SignWindow.texts.ContainsKey(sign.uid) && SignWindow.texts[sign.uid] != string.Empty)
			{
				signText = SignWindow.texts[sign.uid];
			}

			GUICanvasSoul.Instance.InstDialog( gameObject, signText, false, 5f, 30f, 0f, false );
			m_UpdatePopupRoutine = StartCoroutine( UpdatePopup() );
		}
	}

	private IEnumerator UpdatePopup() 
	{
		while( true ) 
		{
			if( m_DialogCreator.IsDialogActive() 
				&& Vector3.Distance( Player.local.transform.position, gameObject.transform.position ) > usableDistance ) 
			{
				MouseExit();
			}
			// Checks once per physics step; the loop ends only when MouseExit stops it.
			yield return YieldContainer.FixedUpdate;
		}
	}

	public void MouseExit()
	{
		if( m_DialogCreator != null && m_DialogCreator.IsDialogActive() ) 
		{
			m_DialogCreator.DeleteCurDialogObject();
			if( m_UpdatePopupRoutine != null )
			{
				StopCoroutine( m_UpdatePopupRoutine );
				m_UpdatePopupRoutine = null;
			}
		}
	}

	public bool IsView() 
	{
		if(!Player.local)
			return false;

		Vector3 player =  Player.local.transform.position;
		Vector3 dialogPos = this.gameObject.transform.position;

		// Normalised direction toward this object; any collider on layerMask within usableDistance
		// counts as a hit.
		Vector3 direction = ( dialogPos - player ) / Vector3.Distance(player, dialogPos);
		Ray ray = new Ray( player, direction );
		RaycastHit hit = new RaycastHit();
		
		if( Physics.Raycast( ray, out hit, usableDistance, layerMask ) ) 
		{
			return true;
		}

		return false;
	}
}
