/*
 * Shows "v" plus the application version in the required Text on start.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class BuildVersion : MonoBehaviour
{
    void Start()
    {
        GetComponent<Text>().text = "v" + Application.version;
    }
}
