/*
 * Holds one Text reference that other code fills with an effect label.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReceiptEffectText : MonoBehaviour
{
    public Text effectName;
}
