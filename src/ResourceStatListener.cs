using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a player stat's value, read once on Start; ValueChanged updates the text when called.
/// </summary>
public class ResourceStatListener : MonoBehaviour
{
    public Text myText;
    public StatType type;
    public Stat listeningStat;

    /// <summary>
    /// Signature matches a stat change callback taking sender and new value.
    /// </summary>
    void ValueChanged(Stat sender, float value)
    {
        myText.text = value.ToString();
    }

    // Use this for initialization
    void Start()
    {
        listeningStat = Player.local.Get(type);
        myText.text = listeningStat.value.ToString();
    }

    private void OnDestroy()
    {
    }
}
