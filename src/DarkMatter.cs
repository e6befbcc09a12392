using UnityEngine;

/// <summary>
/// A dark matter cloud: particles, the trigger that applies its effect, and its sound, switched on
/// and off together.
/// </summary>
public class DarkMatter : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem _particles;
    [SerializeField]
    private Collider _effectTrigger;
    [SerializeField]
    private AudioSource _audio;

    public void Activate(bool active)
    {
        if (active)
        {
            _particles.Play(true);
            _audio.Play();
        }
        else
        {
            _particles.Stop(true);
            _audio.Stop();
        }
        _effectTrigger.enabled = active;
    }
}
