/*
 * Shows a notice that another player is connecting. Init starts the icon spin, writes the player's
 * name followed by the localized text, and turns on the blur effect of the main camera. OnDestroy
 * turns that same camera's blur off again, so Init has to run for either effect to happen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class OtherPlayerConnectingMessage : MonoBehaviour 
{
    [SerializeField]
    Text _text;

    [SerializeField]
    Image _image;

    Camera _mainCamera;

    WaitForSecondsRealtime _rotatorDelay;

    public void Init(string connectedPlayerName)
    {
        // A realtime wait keeps the icon turning even when Time.timeScale is 0.
        _rotatorDelay = new WaitForSecondsRealtime(0.1f);
        if(_image != null) StartCoroutine(IconRotator());
        if(_text != null) _text.text = string.Format("{0} {1}", connectedPlayerName, "MainMenu:Multiplayer:Message:Connecting".T());

        _mainCamera = Camera.main;
        if (_mainCamera != null)
        {
            UnityStandardAssets.ImageEffects.BlurOptimized _blur = _mainCamera.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>();
            if (_blur != null) _blur.enabled = true;
        }
    }

    void OnDestroy()
    {
        if (_mainCamera != null)
        {
            UnityStandardAssets.ImageEffects.BlurOptimized _blur = _mainCamera.GetComponent<UnityStandardAssets.ImageEffects.BlurOptimized>();
            if (_blur != null) _blur.enabled = false;
        }
    }


    IEnumerator IconRotator()
    {
        RectTransform iconRect = _image.GetComponent<RectTransform>();
        // Turns 15 degrees clockwise every 0.1 s, about 150 degrees a second. The do-while runs at
        // least once and stops once the object is inactive in the hierarchy.
        do
        {
            iconRect.Rotate(0, 0, -15);
            yield return _rotatorDelay;
        } while (gameObject.activeInHierarchy);
    }
}
