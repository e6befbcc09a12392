/*
 * Projectile item that explodes on hitting anything other than another missile. It hides its mesh,
 * zeroes its rigidbody velocity, and plays particles, a sound and a light flash. Five seconds
 * later, Remove restores the mesh and clears the light, particles and sound before the base
 * removal.
 */
using System.Collections;
using UnityEngine;
using SideQuest1;

namespace SideQuest1
{
	public class Missile : ItemModel
	{
		public Light m_Light;
		public ParticleSystem m_Parts;
		public Renderer m_Mesh;
		private Sound m_Sound;

		protected override void Start()
		{
			base.Start();
			m_Sound = gameObject.AddComponent<Sound>();
		}

		void OnCollisionEnter(Collision collision)
		{
			if (collision.collider.GetComponent<Missile>())
			{
				return;
			}
			m_Mesh.enabled = false;
			StartCoroutine(Destroying());
			GetComponent<Rigidbody>().velocity = Vector3.zero;
		}

		IEnumerator Destroying()
		{
			m_Parts.Play();
			m_Sound.Play("RocketExplosion", 35f, true);
			// Intensity steps 0, 1, … 8, which is nine steps of 0.05 s, so the flash lasts about
			// 0.45 s before it drops to 0.
			for (var l_Intensity = 0f; l_Intensity <= 8f; l_Intensity++)
			{
				m_Light.intensity = l_Intensity;
				yield return YieldContainer.Get(0.05f);
			}
			m_Light.intensity = 0f;
			yield return YieldContainer.Get(5f);
			Remove();
		}

		public override void Remove()
		{
			StopCoroutine("Destroying");
			m_Parts.Stop();
			m_Sound.Stop();
			m_Light.intensity = 0f;
			m_Mesh.enabled = true;
			Debug.Log("Removing missile");
			base.Remove();
		}
	}
}
