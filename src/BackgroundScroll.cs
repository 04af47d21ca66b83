/*
 * Scrolls this renderer's main texture by an offset that grows by scroll each second, wrapping x
 * back below 1. While the player's canSpawn is true, x speed rises every 0.05 seconds up to 0.3
 * above its start value, which ResetScrolls restores.
 */
using UnityEngine;

[System.Serializable]
public partial class BackgroundScroll : MonoBehaviour
{
    public Vector2 scroll = new Vector2(0.05f, 0.05f);
    public Vector2 offset = new Vector2(0, 0);
    public float timeMultiplier = 2;
    float startScroll;
    float nextTime;
    public float objectSpeed;
    public bool isScrolling = true;

    public virtual void Start()
    {
        startScroll = scroll[0];
    }

    public virtual void Update()
    {

        if (isScrolling)
        {

            if ((nextTime < Time.time) && GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>().canSpawn)
            {
                if (scroll.x < 0.3f + startScroll)
                {
                    // With timeMultiplier 2 each step adds 0.0002, 20 steps a second, so the cap
                    // is reached after about 75 seconds.
                    scroll += new Vector2(timeMultiplier / 10000, 0);
                }
                nextTime = Time.time + 0.05f;
            }

            offset += scroll * Time.deltaTime;
            objectSpeed = scroll.x;
            if (offset[0] > 1)
            {
                float leftOver = offset[0] - 1;
                offset[0] = leftOver;
            }
            GetComponent<Renderer>().material.SetTextureOffset("_MainTex", offset);
        }

    }

    public virtual void ResetScrolls()
    {
        scroll[0] = startScroll;
    }
}
