using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Pooled particle effect. Play shows it for lifeTime seconds, then calls the optional callback
/// and returns it to the pool; an effect popped without Play stays until pushed by its owner.
/// </summary>
public class VisualEffect : PoolObject
{
    public float lifeTime = 1f;

    private ParticleSystem[] m_Particles;

    private ParticleSystem[] Particles
    {
        get { return m_Particles ?? (m_Particles = GetComponentsInChildren<ParticleSystem>(true)); }
    }

    public void Play(Vector3 position)
    {
        Play(position, null);
    }

    public void Play(Vector3 position, Action onEnd)
    {
        transform.position = position;
        StartCoroutine(Playing(onEnd));
    }

    /// <summary>
    /// Plays at the target's origin, following it until the effect ends.
    /// </summary>
    public void ParticlePlayLocal(GameObject target)
    {
        transform.SetParent(target.transform, false);
        transform.localPosition = Vector3.zero;
        StartCoroutine(Playing(null));
    }

    private IEnumerator Playing(Action onEnd)
    {
        foreach (var particle in Particles)
        {
            particle.Play();
        }
        yield return new WaitForSeconds(lifeTime);
        foreach (var particle in Particles)
        {
            particle.Stop();
        }
        if (onEnd != null)
        {
            onEnd();
        }
        Pool.Push(this);
    }
}
