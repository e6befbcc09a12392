/*
 * Extension helpers that search a transform hierarchy for components, set a layer recursively, and
 * get or add a component. A search builds a lazy sequence of transforms: the object itself, then
 * all ancestors and all descendants, with SeekPriority deciding which group comes first. It then
 * flattens the components of type T found on each, so FindComponentInGameObject stops at the first
 * match.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ComponentHelper
{
    public enum SeekPriority
    {
        Parent,
        Child
    }

    private static IEnumerable<Transform> ParentSequence(Transform t)
    {
        while (true)
        {
            // Walks upward from the nearest parent to the root, never yielding t itself.
            t = t.parent;
            if (t == null) break;
            yield return t;
        }
    }

    private static IEnumerable<Transform> ChildSequence(Transform t)
    {
        // Depth-first pre-order: each child is followed by its whole subtree before the next
        // sibling. For example, children A (which has child A1) and B yield A, A1, B.
        for (var i = 0; i < t.childCount; i++)
        {
            var kid = t.GetChild(i);
            if (kid == null) continue;
            yield return kid;
            foreach (var teen in ChildSequence(kid))
                yield return teen;
        }
    }

    private static IEnumerable<Transform> SeekSequence(Transform t,SeekPriority priority)
    {
        yield return t;

        switch (priority)
        {
            case SeekPriority.Child:
                foreach (var c in ChildSequence(t)) yield return c;
                foreach (var p in ParentSequence(t)) yield return p;
                break;
            case SeekPriority.Parent:
                foreach (var p in ParentSequence(t)) yield return p;
                foreach (var c in ChildSequence(t)) yield return c;
                break;
        }

        yield break;
    }

    private static IEnumerable<T> FindComponentsInSequence<T>(IEnumerable<Transform> sequence)
    {
        // The Where drops null entries returned by GetComponents.
        return sequence.SelectMany(i => i.GetComponents<T>())
            .Where(i => i != null);
    }

    public static IEnumerable<T> FindComponentsInGameObject<T>(this GameObject gameObject,SeekPriority priority = SeekPriority.Child)
    {
        var t = gameObject.transform;
        return FindComponentsInSequence<T>(SeekSequence(t,priority));
    }

    public static T FindComponentInGameObject<T>(this GameObject gameObject, SeekPriority priority)
    {
        return FindComponentsInGameObject<T>(gameObject,priority).FirstOrDefault();
    }

    public static void ChangeLayer(Transform root, int layer)
    {
        // Sets the root first, then recurses into every descendant.
        root.gameObject.layer = layer;
        foreach(Transform child in root)
        {
            ChangeLayer(child, layer);
        }
    }

    public static T GetOrAddComponent<T>(this Component component) where T : Component
    {
        // Returns the existing component if there is one; otherwise adds a new one to the same
        // GameObject.
        T result = component.GetComponent<T>();
        if (result == null)
        {
            result = component.gameObject.AddComponent<T>();
        }
        return result;
    }
}
