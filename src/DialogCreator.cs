/*
 * Keeps at most one message bubble for this object. InstantiateDialog replaces any current bubble
 * with a new copy of the canvas's bubble prefab, sets its text and starts a coroutine that moves
 * it to follow this object on screen each frame. With the timer on, the bubble is deleted when
 * timerToDestroy runs out. Disabling or destroying the component also removes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class DialogCreator : MonoBehaviour
{
    private MessageBubbleController curDialogObject;
    private RectTransform dialogRect;
    private float timerToDestroy = 5;
    private Vector3 offsetPosition;
    private Vector3 transformOffset;

    public bool IsDialogActive()
    {
        if (curDialogObject != null)
        {
            return true;
        }
        return false;
    }

    public void DeleteCurDialogObject()
    {
        if (curDialogObject != null)
        {
            // Stops the Showing coroutine, and any other coroutine on this component, before the
            // bubble is destroyed.
            StopAllCoroutines();
            Destroy(curDialogObject.gameObject);
            curDialogObject = null;
            dialogRect = null;
        }
    }

    MessageBubbleController Instantiation(float _timerToDestroy, float _offsetPositionY, float _transformOffsetY, Transform _parentTransform)
    {
        // Clearing the previous bubble first keeps a single bubble and a single Showing coroutine
        // per creator.
        DeleteCurDialogObject();

        timerToDestroy = _timerToDestroy;
        offsetPosition = new Vector3(0, _offsetPositionY, 0);
        transformOffset = new Vector3(0, _transformOffsetY, 0);
        GameObject obj = Instantiate(GUICanvasSoul.Instance.messageBubbleObject, Vector3.zero, Quaternion.identity);
        dialogRect = obj.GetComponent<RectTransform>();
        dialogRect.SetParent(_parentTransform);
        dialogRect.localScale = Vector3.one;

        return obj.GetComponent<MessageBubbleController>();
    }


    public void InstantiateDialog(string _text, bool _timerActive, float _timerToDestroy, float _offsetPositionY, float _transformOffsetY, Transform _parentTransform)
    {
        curDialogObject = Instantiation(_timerToDestroy, _offsetPositionY, _transformOffsetY, _parentTransform);

        curDialogObject.SetText(_text);
     
        StartCoroutine(Showing(_timerActive));
    }

    IEnumerator Showing(bool _timerActive)
    {
        while (curDialogObject != null)
        {
            // The world point above this object is converted to screen space, then shifted by a
            // screen offset. With transformOffsetY 2 and offsetPositionY 20, the bubble sits 20
            // units above the point 2 world units over the object.
            dialogRect.position = Camera.main.WorldToScreenPoint(transform.position + transformOffset) + offsetPosition;

            if (_timerActive)
            {
                // The countdown runs per frame. With timerToDestroy 5, the bubble is deleted on
                // the first frame after about five seconds, once the value drops below zero. The
                // null check in the while then ends the loop.
                if (timerToDestroy >= 0)
                {
                    timerToDestroy -= Time.deltaTime;
                }
                else
                {
                    DeleteCurDialogObject();
                }
            }
            yield return YieldContainer.EndOfFrame;
        }
    }

    void OnDisable()
    {
        DeleteCurDialogObject();
    }

    void OnDestroy()
    {
        DeleteCurDialogObject();
    }
}
