/*
 * Instantiates its serialized prefab once as a child of this object and keeps that copy. Creation
 * happens in Start, or earlier on the first read of Instanced or the first implicit conversion to
 * T, whichever comes first.
 */
using System;
using UnityEngine;

public class PrefabHolder<T> : MonoBehaviour where T : MonoBehaviour
{
	[SerializeField]
	private T prefab;
	private T instanced;

	public T Instanced
	{
		get
		{
			CreateIfNecessary();

			return instanced;
		}
	}

	void Start()
	{
		CreateIfNecessary();
	}

	protected void CreateIfNecessary()
	{
		// Unity's overloaded null check also treats a destroyed instance as null, so a destroyed
		// copy is created again on the next access.
		if(instanced == null)
			instanced = Instantiate(prefab, transform, false);
	}

	public Type Type
	{
		get { return typeof(T); }
	}

	public static implicit operator T(PrefabHolder<T> holder)
	{
		return holder.Instanced;
	}
}
