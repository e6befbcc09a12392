/*
 * Base for every settings entry. Subclasses supply Load, Apply and stepping, call UpdateValue to
 * notify listeners, and may release resources in DoDispose, which Dispose runs at most once.
 */
using System;
using UnityEngine;

public abstract class Option :IDisposable
{
    private bool disposed;

    /// <summary>
    /// Starting with an empty delegate lets UpdateValue invoke it without a null check, and
    /// removing subscribers never removes it.
    /// </summary>
    private Action onValueChange = () => { }; 

    public event Action OnValueChange
    {
        add
        {
            Action prevHandler;
            Action curHandler = onValueChange;
            // Retries until no other thread has swapped the delegate between the read and the
            // exchange.
            do
            {
                prevHandler = curHandler;
                Action newHandler = (Action) Delegate.Combine(prevHandler, value);
                curHandler = System.Threading.Interlocked.CompareExchange(ref onValueChange, newHandler, prevHandler);
            } while (curHandler != prevHandler);
        }
        remove
        {
            Action prevHandler;
            Action curHandler = onValueChange;
            do
            {
                prevHandler = curHandler;
                Action newHandler = (Action)Delegate.Remove(prevHandler, value);
                curHandler = System.Threading.Interlocked.CompareExchange(ref onValueChange, newHandler, prevHandler);
            } while (curHandler != prevHandler);
        }
    }

    protected Option()
    {
        // This runs before the derived constructor bodies, so any fields they assign are still
        // default at this point.
        Load();
    }

    // Meat

    public abstract void Load();

    public abstract string Name { get; }

    public abstract void Apply();

    public abstract void Increase();

    public abstract void Decrease();

    protected void UpdateValue()
    {
        onValueChange();
    }

    protected virtual void DoDispose()
    {
        
    }

    public void Dispose()
    {
        if (!disposed)
        {
            DoDispose();
            disposed = true;
        }
    }
}
