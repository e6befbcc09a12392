using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a player stat's value and follows its changes.
/// </summary>
public class ResourceStatListener : MonoBehaviour
{
    public Text myText;
    public StatType type;
    public Stat listeningStat;

    void ValueChanged(Stat sender)
    {
        myText.text = sender.value.ToString();
    }

    // Use this for initialization
    void Start()
    {
        listeningStat = Player.local.Get(type);
        myText.text = listeningStat.value.ToString();
        listeningStat.onChange += ValueChanged;
    }

    private void OnDestroy()
    {
        if (listeningStat != null)
            listeningStat.onChange -= ValueChanged;
    }
}
