/*
 * Moves one spawned obstacle left along its lane while the player is alive, at the speed of the
 * matching background layer. Once past x -12, it removes itself from the ObjectSpawner's list and
 * is destroyed. UpdatePosition sets its sorting order from its lane and the player's
 * currentPosition. Start runs it once, and ObjectSpawn.GoThroughList reruns it for every listed
 * object.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectManager : MonoBehaviour
{
    public float objectSpeed;
    /// <summary>
    /// ObjectSpawn sets whichLane right after instantiation, before Start runs. It picks the layer:
    /// 0 Bkground, 1 MidGround, 2 Foreground2.
    /// </summary>
    public int whichLane;
    public int whichDirection = 1;

    GameObject objectSpawn;
    
    public virtual void Start()
    {
        objectSpawn = GameObject.FindGameObjectWithTag("ObjectSpawner");
        this.UpdatePosition();
    }

    /// <summary>
    /// Each object moves at its layer's scroll speed times 18. A flipped object faces the other way
    /// and Translate works in its own axes, so whichDirection of -1 keeps it travelling left.
    /// </summary>
    public virtual void Update()
    {
        if ((GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(PlayerController)) as PlayerController).isDead == false)
        {
            // Example: an objectSpeed of 0.5 at 0.02 s per frame moves 0.5 × 0.02 × 18 = 0.18
            // units a frame. Going from the spawn x of 12 to -12 then takes about 133 frames.
            if (whichLane == 0)
                transform.Translate(-(GameObject.FindGameObjectWithTag("Bkground").GetComponent(typeof(BackgroundScroll)) as BackgroundScroll).objectSpeed * Time.deltaTime * 18 * whichDirection, 0, 0);

            else if (whichLane == 1)
                transform.Translate(-(GameObject.FindGameObjectWithTag("MidGround").GetComponent(typeof(BackgroundScroll)) as BackgroundScroll).objectSpeed * Time.deltaTime * 18 * whichDirection, 0, 0);

            else if (whichLane == 2)
                transform.Translate(-(GameObject.FindGameObjectWithTag("Foreground2").GetComponent(typeof(BackgroundScroll)) as BackgroundScroll).objectSpeed * Time.deltaTime * 18 * whichDirection, 0, 0);

            // The object leaves the list before Destroy, so GoThroughList no longer holds it.
            if (transform.position.x < -12)
            {
                (objectSpawn.GetComponent(typeof(ObjectSpawn)) as ObjectSpawn).RemoveObject(gameObject);
                Destroy(gameObject);
            }
        }
    }

    /// <summary>
    /// Destroys any shield or arrow powerup it touches and leaves itself in place.
    /// </summary>
    public virtual void OnCollisionEnter(Collision hit)
    {
        if (hit.gameObject.tag == "ShieldPowerup")
            Destroy(hit.gameObject);

        if (hit.gameObject.tag == "ArrowPowerup")
            Destroy(hit.gameObject);
    }

    public virtual void UpdatePosition()
    {
        // Player position 0 gives lanes 0, 1 and 2 the orders 6, 7 and 8. Position 1 drops lane 0
        // to 1. Any other position gives 6 to every lane except lane 1, which gets 1. In the first
        // two cases, lanes outside 0–2 keep their current order.
        if ((GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(PlayerController)) as PlayerController).currentPosition == 0)
        {
            if (whichLane == 0)
                (GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sortingOrder = 6;

            else if (whichLane == 1)
                (GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sortingOrder = 7;

            else if (whichLane == 2)
                (GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sortingOrder = 8;
        }

        else if ((GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(PlayerController)) as PlayerController).currentPosition == 1)
        {
            if (whichLane == 0)
                (GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sortingOrder = 1;

            else if (whichLane == 1)
                (GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sortingOrder = 7;

            else if (whichLane == 2)
                (GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sortingOrder = 8;
        }

        else
        {
            (GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sortingOrder = 6;

            if (whichLane == 1)
                (GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sortingOrder = 1;
        }
    }
}
