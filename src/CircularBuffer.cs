/*
 * Fixed-size ring in which index 0 is the newest push and higher indices go back in time. Push
 * overwrites the oldest slot, and enumeration yields all Size slots newest first, including
 * unfilled default values.
 */
using System.Collections;
using System.Collections.Generic;
using System;

public class CircularBuffer<T> : IEnumerable<T>
{
    T[] data;
    int last;
    public readonly int Size;

    public CircularBuffer(int size)
    {
        Size = size;
        data = new T[Size];
    }

    int Wrap(int x)
    {
        // Adding Size before the second modulo maps negatives into range, so with Size 4 an input
        // of -1 becomes 3.
        return (x % Size + Size) % Size;
    }

    int Index(int i)
    {
        return Wrap(last - i);
    }

    public T this[int i]
    {
        get { return data[Index(i)]; }
        set { data[Index(i)] = value; }
    }

    public void Push(T x)
    {
        last = Wrap(last + 1);
        data[last] = x;
    }

    public IEnumerator<T> GetEnumerator()
    {
        for (int i = 0; i < Size; i++) yield return this[i];
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
