using System;
using UnityEngine;

/// <summary>
/// Window of the main or pause menu. Open shows it and Close hides it; Init runs once, when the
/// window object first wakes, so a window saved inactive sets itself up on its first Open.
/// </summary>
public abstract class MainMenuWindow : MonoBehaviour
{
    public event Action Opened = delegate { };
    public event Action Closed = delegate { };

    public bool IsOpen { get; private set; }

    protected virtual void Init()
    {
    }

    private void Awake()
    {
        Init();
    }

    public virtual void Open()
    {
        gameObject.SetActive(true);
        IsOpen = true;
        Opened();
    }

    /// <summary>
    /// Closed is raised only when the window was open.
    /// </summary>
    public virtual void Close()
    {
        gameObject.SetActive(false);
        if (IsOpen)
        {
            IsOpen = false;
            Closed();
        }
    }
}
