/*
 * Steps a SpriteRenderer through images, one frame whenever a playSpeed-second countdown runs out,
 * wrapping to the start; nothing advances while loop is false.
 */
using System;
using UnityEngine;

[Serializable]
public class MoreGamesAnimate : MonoBehaviour
{
	public Sprite[] images;
	public float playSpeed;
	public bool loop;
	private float playTimer;
	private int i;

	public MoreGamesAnimate()
	{
		playSpeed = 0.02f;
		loop = true;
	}

	public virtual void Update()
	{
		if (loop)
		{
			playTimer = playTimer - Time.deltaTime;
			if (playTimer < 0)
			{
				playTimer = playSpeed;
				// Incremented before use, so images[1] shows first when there are two or more.
				i++;
				if (i > images.Length - 1)
				{
					i = 0;
				}
				((SpriteRenderer)transform.GetComponent(typeof(SpriteRenderer))).sprite = images[i];
			}
		}
	}
}
