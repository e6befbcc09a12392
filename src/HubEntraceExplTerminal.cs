/*
 * Entrance wreck effect. On Active it triggers the Destroy animation, hides the entrance ceiling
 * and disables the entrance collider. OnEnable performs the current state without sending it, so
 * an object enabled late still shows the wreck.
 */
using UnityEngine;

public class HubEntraceExplTerminal : Terminal
{
    [SerializeField] private GameObject _entraceCeiling;
    [SerializeField] private Collider _effectEntrance;
    private Animator _animator;
    private Animator Animator
    {
        get
        {
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();
            }
            return _animator;
        }
    }
 
    private void OnEnable()
    {
        Perform(false);
    }
 
    protected override void ActivateActive()
    {
        if (Animator == null)
        {
            return;
        }
        
        gameObject.SetActive(true);
        Animator.SetTrigger("Destroy");
        _entraceCeiling.SetActive(false);
        _effectEntrance.enabled = false;
    }
}
