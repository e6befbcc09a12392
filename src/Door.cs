/*
 * Opens and closes a door through Animator triggers and plays a ranged sound for each. It can also
 * fade roof renderers out or in and switch ceiling objects. Activating Active opens the door and
 * moves it to NonActive; activating NonActive closes it and moves it to Active. Error opens and
 * Broken closes without changing State. Each open or close turns the child colliders into triggers
 * for m_ColliderSwitchTime seconds, then restores them.
 */
using System.Collections;
using UnityEngine;

public class Door : ActivatableTerminal
{
	public Animator m_Animator;

	private bool m_Flag = false;

	public Renderer[] m_Roofs;

	public GameObject[] m_Ceilings;

	private Collider[] m_Colliders;

	public string m_CloseSoundID = "DoorOpen";

	public string m_OpenSoundID = "DoorOpen";

	public float m_SoundRadius = 15f;

	[SerializeField]
	private float m_ColliderSwitchTime = 1f;


	public bool m_Fade = true;

	public bool m_Unfade = true;

	protected override TerminalState StateOFF
	{
		get { return TerminalState.Error; }
	}

	protected override TerminalState StateON
	{
		get { return TerminalState.Broken; }
	}

	private void Awake()
	{
		// Colliders are collected only once, so children added later are not switched.
		m_Colliders = GetComponentsInChildren<Collider>();
		if (m_Animator == null)
		{
			m_Animator = GetComponent<Animator>();
		}
		// add sound
		m_Sound = gameObject.AddComponent<Sound>();
	}

	IEnumerator Fade(Renderer l_Renderer)
	{
		// MoveTowards lands exactly on 0, so the loop ends. At 2 alpha per second, a fully opaque
		// roof fades in about half a second, and then its object is deactivated.
		while (l_Renderer.materials[0].color.a != 0)
		{
			foreach (Material mat in l_Renderer.materials)
			{
				Color tempColor = mat.color;
				tempColor.a = Mathf.MoveTowards(tempColor.a, 0, Time.deltaTime * 2);
				mat.color = tempColor;
			}
			yield return YieldContainer.FixedUpdate;
		}
		l_Renderer.gameObject.SetActive(false);
	}

	IEnumerator Unfade(Renderer l_Renderer)
	{
		// The roof is reactivated first so that it is visible while its alpha rises.
		l_Renderer.gameObject.SetActive(true);
		while (l_Renderer.materials[0].color.a != 1)
		{
			foreach (Material mat in l_Renderer.materials)
			{
				Color tempColor = mat.color;
				tempColor.a = Mathf.MoveTowards(tempColor.a, 1, Time.deltaTime * 2);
				mat.color = tempColor;
			}
			yield return YieldContainer.FixedUpdate;
		}
	}

	protected override void ActivateActive()
	{
		Open();
		State = TerminalState.NonActive;
	}

	public override void ActivateNonActive()
	{
		Close();
		State = TerminalState.Active;
	}

	public override void ActivateError()
	{
		Open();
	}

	public override void ActivateBroken()
	{
		Close();
	}

	public void Open()
	{
		m_Flag = true;
		m_Animator.ResetTrigger("Close");
		m_Animator.SetTrigger("Open");
		m_Sound.Play(m_OpenSoundID, m_SoundRadius);
		// With m_Fade false, the door still animates and plays its sound, but roofs, ceilings and
		// colliders are left alone.
		if (!m_Fade)
		{
			return;
		}
		if (m_Ceilings != null)
		{
			foreach (GameObject item in m_Ceilings)
			{
				item.SetActive(false);
			}
		}
		// Stopping by name affects only coroutines started by name, so Fade and Unfade are started
		// with strings. Stopping both keeps a fade and an unfade from driving the same alpha at
		// once.
		StopCoroutine("Unfade");
		StopCoroutine("Fade");
		for (int m = 0; m < m_Roofs.Length; m++)
		{
			StartCoroutine("Fade", m_Roofs[m]);
		}
		StopCoroutine("SwitchCollider");
		StartCoroutine(SwitchCollider());
	}

	public void Close()
	{
		// Close stops any sound still playing before it plays the close sound; Open does not.
		m_Sound.Stop();
		m_Sound.Play(m_CloseSoundID, m_SoundRadius);
		m_Flag = false;
		m_Animator.ResetTrigger("Open");
		m_Animator.SetTrigger("Close");
		if (!m_Unfade)
		{
			return;
		}
		if (m_Ceilings != null)
		{
			foreach (GameObject item in m_Ceilings)
			{
				item.SetActive(true);
			}
		}
		StopCoroutine("Fade");
		StopCoroutine("Unfade");
		for (int m = 0; m < m_Roofs.Length; m++)
		{
			StartCoroutine("Unfade", m_Roofs[m]);
		}
		StopCoroutine("SwitchCollider");
		StartCoroutine(SwitchCollider());
	}

	IEnumerator SwitchCollider()
	{
		foreach (Collider col in m_Colliders)
		{
			col.isTrigger = true;
		}

		// With a time of 0 or less, the coroutine ends here and the colliders stay triggers.
		if (m_ColliderSwitchTime > 0)
		{
			yield return YieldContainer.Get(m_ColliderSwitchTime);
		}
		else
		{
			yield break;
		}

		foreach (Collider col in m_Colliders)
		{
			col.isTrigger = false;
		}

	}
}
