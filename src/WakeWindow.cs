using UnityEngine;

/// <summary>
/// HUD panel shown while the player sleeps in the shelter. Going to sleep pays sleepCost from the
/// local player's inventory; in single player the day runs sleepTimeScale times faster until the
/// player wakes. The wake button raises onWake, which the shelter uses to reopen.
/// </summary>
public class WakeWindow : MonoBehaviour
{
    public delegate void WakeDelegate();
    public event WakeDelegate onWake;

    public Cost sleepCost = new Cost();

    [SerializeField]
    private GameObject window;
    [SerializeField]
    private float sleepTimeScale = 10f;

    private bool sleeping;

    private void Awake()
    {
        window.SetActive(false);
    }

    private void Update()
    {
        // Single player: no manager, or the room-less one that hosts a single-player game.
        if (sleeping && (MultiplayerManager.instance == null || MultiplayerManager.instance.roomName == null) && DayNightControl.Instance != null)
        {
            DayNightControl.Instance.time += Time.deltaTime * (sleepTimeScale - 1f);
        }
    }

    public void StartSleep()
    {
        sleepCost.Pay(Player.local.inventory);
        sleeping = true;
        window.SetActive(true);
    }

    public void EndSleep()
    {
        sleeping = false;
        window.SetActive(false);
    }

    public void WakeButton()
    {
        EndSleep();
        if (onWake != null)
        {
            onWake();
        }
    }
}
