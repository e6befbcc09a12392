/*
 * Abstract MonoBehaviour base for a settings tab: subclasses supply its name, type and options,
 * and the tab shows or hides by toggling its GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tab owns options.
/// </summary>
public abstract class OptionsTab : MonoBehaviour, ITabController
{
    public abstract string Name { get; }
    public abstract TabType TabType { get; }
    public abstract IEnumerable<Option> AllOptions { get; }

    public abstract void Init();

    public void SetActive(bool active)
    {
        // Deactivating the GameObject also hides its child objects and stops its components'
        // updates while hidden.
        gameObject.SetActive(active);
    }
}
