using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps idle PoolObjects by id and hands them out again instead of instantiating. A new instance
/// is cloned from the prefab storage, or, for ids registered by a PoolGroup, from a copy of the
/// group's own child. With the pool disabled every Pop instantiates and every Push destroys.
/// </summary>
public class Pool
{
	public static Pool Instance { get; } = new Pool();

	public bool Enabled = true;
	public int Created { get; private set; }
	public int Pushed { get; private set; }

	private readonly Dictionary<string, Stack<PoolObject>> idle = new Dictionary<string, Stack<PoolObject>>();
	private readonly Dictionary<string, Transform> groups = new Dictionary<string, Transform>();
	private readonly Dictionary<string, PoolObject> templates = new Dictionary<string, PoolObject>();
	private Transform root;

	private Pool()
	{
	}

	public static void SetGroup(string id, Transform parent)
	{
		Instance.groups[id] = parent;
	}

	public static T Pop<T>(string id) where T : PoolObject
	{
		return Instance.DoPop(id) as T;
	}

	public static void Push(PoolObject obj)
	{
		Instance.DoPush(obj);
	}

	private PoolObject DoPop(string id)
	{
		PoolObject obj = null;
		Stack<PoolObject> stack;
		if (Enabled && idle.TryGetValue(id, out stack))
		{
			// Objects destroyed while idle (with their scene) compare equal to null and are dropped.
			while (obj == null && stack.Count > 0)
				obj = stack.Pop();
		}

		if (obj == null)
		{
			PoolObject source;
			if (!templates.TryGetValue(id, out source) || source == null)
				source = Prefab.Get<PoolObject>(id);
			if (source == null)
				return null;

			Transform parent;
			obj = groups.TryGetValue(id, out parent) && parent != null ? Object.Instantiate(source, parent) : Object.Instantiate(source);
			obj.id = id;
			Created++;
		}

		obj.OnPop();
		return obj;
	}

	private void DoPush(PoolObject obj)
	{
		if (obj == null || obj.inPool)
			return;

		Pushed++;
		if (!Enabled)
		{
			Object.Destroy(obj.gameObject);
			return;
		}

		string id = string.IsNullOrEmpty(obj.id) ? obj.name : obj.id;
		obj.OnPush();

		Transform parent;
		if (groups.TryGetValue(id, out parent) && parent != null)
		{
			obj.transform.SetParent(parent, false);
			// A group's first child becomes the idle template for later clones.
			if (!templates.ContainsKey(id) || templates[id] == null)
			{
				templates[id] = Object.Instantiate(obj, parent);
				templates[id].id = id;
			}
		}
		else
		{
			if (root == null)
				root = new GameObject("Pool").transform;
			obj.transform.SetParent(root, false);
		}

		Stack<PoolObject> stack;
		if (!idle.TryGetValue(id, out stack))
			idle[id] = stack = new Stack<PoolObject>();
		stack.Push(obj);
	}
}
