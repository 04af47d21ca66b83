/*
 * Copies sortingLayer, default 4, into the renderer's sortingOrder once at Start, in edit mode
 * too.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class SortingOrder : MonoBehaviour
{
	public int sortingLayer;

	public SortingOrder()
	{
		sortingLayer = 4;
	}

	public virtual void Start()
	{
		transform.renderer.sortingOrder = sortingLayer;
	}
}
