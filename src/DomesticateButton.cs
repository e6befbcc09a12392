/*
 * Places a button over a creature in the world and records it in a static dictionary keyed by the
 * creature uid, so Close can find and remove it later. Create and Close also forward to WorldSync
 * unless the caller passes sync as false. Update enables the button only while the local player is
 * within InteractDistance of the target. Press builds a DomesticateCreatureInfo from the target
 * and sends it to the manager as a request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DomesticateButton : MonoBehaviour
{
    /// <summary>
    /// Maps creature uid to its button object; Create writes entries here and Close removes them.
    /// </summary>
    static Dictionary<uint, GameObject> _buttons = new Dictionary<uint, GameObject>();

    Button _button;
    private Button Button
    {
        get { return _button ?? (_button = GetComponent<Button>()); }
    }

    public Creature Target { get; private set; }

    const float InteractDistance = 2f;

    public static void Create(uint uid, bool sync = true)
    {
        Creature creature = ObjectData.Get(uid).model as Creature;
        // The as-cast yields null when the model is not a Creature, and then no button is made and
        // nothing is synced.
        if(creature == null) return;

        Transform target = creature.transform;

        GameObject buttonObject = Instantiate(GUICanvasSoul.Instance.domesticateButtonObject, Vector3.zero, Quaternion.identity);

        RectTransform rectTransform = buttonObject.GetComponent<RectTransform>();
        rectTransform.SetParent(GUICanvasSoul.Instance.GameInterface.Rect);
        rectTransform.SetAsFirstSibling();
        rectTransform.localScale = Vector3.one;

        DomesticateButton domButton = buttonObject.GetComponent<DomesticateButton>();
        domButton.Target = creature;
        // Keeps the button 2.6 units above the creature's transform.
        TransformLinker.Link(domButton, target, Vector3.up * 2.6f);

        _buttons[uid] = buttonObject;

        if (MultiplayerManager.instance == null)
        {
            TutorialHintSystem.Instance.DomesticateHint.Start();
        }

        if (sync)
        {
            WorldSync.CreateDomesticateButton(uid);
        }
    }

    public static void Close(uint uid, bool sync = true)
    {
        // For an unknown uid nothing is destroyed and the hint is not completed, but the sync call
        // below still runs when sync is true.
        if (_buttons.ContainsKey(uid))
        {
            Destroy(_buttons[uid]);
            _buttons.Remove(uid);
            TutorialHintSystem.Instance.DomesticateHint.Complete();
        }
        
        if (sync)
        {
            WorldSync.CloseDomesticateButton(uid);
        }
    }

    void Update()
    {
        if (Target != null)
        {
            // Compares squared distances to avoid a square root: the limit is 2² = 4, so a player
            // 1.5 away (2.25) can press, and one exactly 2 away cannot.
            Button.interactable = (Player.local.transform.position - Target.position).sqrMagnitude < Math.Pow(InteractDistance, 2);
        }
    }

    public void Press()
    {
        DomesticateCreatureInfo info = new DomesticateCreatureInfo(Target);
        DomesticateCreaturesManager.GetInstance().DomesticateRequest(info);
    }
}
