/*
 * Shows one thought, speech or chat bubble at a time above this object. Each Instantiate call
 * destroys the current bubble and spawns a new one from the GUI canvas prefab under the message
 * bubble bay. It then starts a coroutine that follows the object's screen position each frame
 * until the timer runs out. Offsets and the timer live in fields because the coroutine reads them
 * every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class MindCreator : MonoBehaviour
{
    MindObjectController curMindObject;
    RectTransform mindRect;
    private float timerToDestroy = 5f;
    private Vector3 offsetPosition;
    private Vector3 transformOffset;


    /// <summary>
    /// Clearing curMindObject ends the Showing loop; StopAllCoroutines stops every coroutine on
    /// this component, not only the bubble's.
    /// </summary>
    void DeleteCurMindObject()
    {
        if (curMindObject != null)
        {
            StopAllCoroutines();
            Destroy(curMindObject.gameObject);
            curMindObject = null;
            mindRect = null;
        }
    }

    /// <summary>
    /// The old bubble is removed first, so its leftover timer and offsets never apply to the new
    /// one.
    /// </summary>
    private MindObjectController Instantiation(float _timerToDestroy, float _offsetPositionY, float _transformOffsetY)
    {
        DeleteCurMindObject();
        
        timerToDestroy = _timerToDestroy;
        offsetPosition = new Vector3(0, _offsetPositionY, 0);
        transformOffset = new Vector3(0, _transformOffsetY, 0);

        GameObject obj = Instantiate(GUICanvasSoul.Instance.mindObject, Vector3.zero, Quaternion.identity);
        mindRect = obj.GetComponent<RectTransform>();
        mindRect.SetParent(GUICanvasSoul.Instance.GameInterface.MessageBubbleBay);
        mindRect.localScale = Vector3.one;
        return obj.GetComponent<MindObjectController>();
    }

    public void InstantiateMind(string _text, float _timerToDestroy, float _offsetPositionY, float _transformOffsetY)
    {
        curMindObject = Instantiation(_timerToDestroy, _offsetPositionY, _transformOffsetY);
        curMindObject.SetMind(_text);
        StartCoroutine(Showing());
    }

    public void InstantiateSpeech(string _text, float _timerToDestroy, float _offsetPositionY, float _transformOffsetY)
    {
        curMindObject = Instantiation(_timerToDestroy, _offsetPositionY, _transformOffsetY);
        curMindObject.SetSpeech(_text);
        StartCoroutine(Showing());
    }

    public void InstantiateChat(string _text, float _timerToDestroy, float _offsetPositionY, float _transformOffsetY)
    {
        curMindObject = Instantiation(_timerToDestroy, _offsetPositionY, _transformOffsetY);
        curMindObject.SetChat(_text);
        StartCoroutine(Showing());
    }

    private IEnumerator Showing()
    {
        while (curMindObject != null)
        {
            // transformOffset is added in world space before projection and offsetPosition in
            // screen pixels after it, e.g. a 2-unit lift above the head, then a 30-pixel nudge.
            mindRect.position = Camera.main.WorldToScreenPoint(transform.position + transformOffset) + offsetPosition;
            
            // Counts down by frame time; once the timer drops below zero the bubble is destroyed
            // and curMindObject becomes null, ending the loop.
            if (timerToDestroy >= 0)
            {
                timerToDestroy -= Time.deltaTime;
            }
            else
            {
                DeleteCurMindObject();
            }
            yield return YieldContainer.EndOfFrame;
        }
    }

    /// <summary>
    /// The bubble lives under the canvas, not under this object, so it has to be destroyed
    /// explicitly along with its owner.
    /// </summary>
    private void OnDestroy()
    {
        DeleteCurMindObject();
    }
}
