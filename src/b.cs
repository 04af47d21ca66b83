using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class b : MonoBehaviour
{
	public int sortingLayer;

	public b()
	{
		sortingLayer = 4;
	}

	public virtual void Start()
	{
		transform.renderer.sortingOrder = sortingLayer;
	}

	public virtual void Main()
	{
	}
}
