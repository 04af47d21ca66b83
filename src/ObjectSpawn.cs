/*
 * Spawns lane obstacles on a shrinking timer while the player is alive and
 * PlayerController.canSpawn is true. Each spawn picks lane 0, 1 or 2 and a random prefab from that
 * lane's array. It places the object at x 12 and the lane's y, scales it by the lane's factor,
 * sets its ObjectManager lane, flips about half of them and adds it to spawnedObjects.
 * ObjectManager calls RemoveObject before destroying itself, GoThroughList refreshes sort orders,
 * and DestroyAll clears tagged objects for a reset.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class ObjectSpawn : MonoBehaviour
{
    /// <summary>
    /// Each lane array needs at least one prefab. lanePositions and laneScales need at least three
    /// entries each, indexed by lane.
    /// </summary>
    public GameObject[] lane0Prefabs;
    public GameObject[] lane1Prefabs;
    public GameObject[] lane2Prefabs;

    public float[] laneScales;

    /// <summary>
    /// objectSpawnSpeed is the number of seconds between spawns. nextSpawnTime is the earliest
    /// Time.time for the next spawn.
    /// </summary>
    public float objectSpawnSpeed;
    public float[] lanePositions;

    float nextSpawnTime;

    public List<GameObject> spawnedObjects;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        if ((GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(PlayerController)) as PlayerController).isDead == false)
        {
            if ((GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(PlayerController)) as PlayerController).canSpawn == true)
            {
                if (Time.time > nextSpawnTime)
                {
                    // Each spawn cuts the interval by 2% while it is above 1, so 2 becomes 1.96,
                    // then 1.9208. A value just over 1, such as 1.01, drops to 0.9898 and then
                    // stays there, so the floor lies between 0.98 and 1.
                    if (objectSpawnSpeed > 1)
                        objectSpawnSpeed -= objectSpawnSpeed * 0.02f;

                    // An int range gives 0 or 1, and 0 flips the object 180° around y. It faces the
                    // other way but keeps travelling left.
                    var whichDirection = UnityEngine.Random.Range(0, 2);

                    // The int overload excludes 3, so the lane is 0, 1 or 2 and one of the
                    // branches below always runs.
                    var whichLane = UnityEngine.Random.Range(0, 3);

                    if (whichLane == 0)
                    {
                        GameObject currentObject = (GameObject)Instantiate(lane0Prefabs[UnityEngine.Random.Range(0, lane0Prefabs.Length)], new Vector3(12, lanePositions[0], 0), Quaternion.identity);
                        spawnedObjects.Add(currentObject);
                        (currentObject.GetComponent(typeof(ObjectManager)) as ObjectManager).whichLane = 0;
                        // Here whichLane equals the branch's lane, so all three axes use
                        // laneScales at that index.
                        currentObject.transform.localScale = new Vector3(laneScales[whichLane], laneScales[whichLane], laneScales[whichLane]);

                        if (whichDirection == 0)
                        {
                            // The whichDirection of -1 set next must go with this flip. A flipped
                            // object left at 1 would move right in world space, because
                            // ObjectManager translates along its own axes.
                            var flippedAngles = new Vector3(0, 180, 0);
                            Quaternion rotation = currentObject.transform.rotation;
                            rotation.eulerAngles = flippedAngles;
                            currentObject.transform.rotation = rotation;

                            (currentObject.GetComponent(typeof(ObjectManager)) as ObjectManager).whichDirection = -1;

                            print("yea");
                        }
                    }

                    else if (whichLane == 1)
                    {
                        // Same steps as lane 0, using lane 1's prefabs and y.
                        GameObject currentObject = (GameObject)Instantiate(lane1Prefabs[UnityEngine.Random.Range(0, lane1Prefabs.Length)], new Vector3(12, lanePositions[1], 0), Quaternion.identity);
                        spawnedObjects.Add(currentObject);
                        (currentObject.GetComponent(typeof(ObjectManager)) as ObjectManager).whichLane = 1;
                        currentObject.transform.localScale = new Vector3(laneScales[whichLane], laneScales[whichLane], laneScales[whichLane]);

                        if (whichDirection == 0)
                        {
                            var flippedAngles = new Vector3(0, 180, 0);
                            Quaternion rotation = currentObject.transform.rotation;
                            rotation.eulerAngles = flippedAngles;
                            currentObject.transform.rotation = rotation;

                            (currentObject.GetComponent(typeof(ObjectManager)) as ObjectManager).whichDirection = -1;

                            print("yea");
                        }
                    }

                    else if (whichLane == 2)
                    {
                        // Same steps as lane 0, using lane 2's prefabs and y.
                        GameObject currentObject = (GameObject)Instantiate(lane2Prefabs[UnityEngine.Random.Range(0, lane2Prefabs.Length)], new Vector3(12, lanePositions[2], 0), Quaternion.identity);
                        spawnedObjects.Add(currentObject);
                        (currentObject.GetComponent(typeof(ObjectManager)) as ObjectManager).whichLane = 2;
                        currentObject.transform.localScale = new Vector3(laneScales[whichLane], laneScales[whichLane], laneScales[whichLane]);

                        if (whichDirection == 0)
                        {
                            var flippedAngles = new Vector3(0, 180, 0);
                            Quaternion rotation = currentObject.transform.rotation;
                            rotation.eulerAngles = flippedAngles;
                            currentObject.transform.rotation = rotation;

                            (currentObject.GetComponent(typeof(ObjectManager)) as ObjectManager).whichDirection = -1;

                            print("yea");
                        }
                    }

                    // This is set after the interval shrinks, so the shorter interval already
                    // applies to the next spawn.
                    nextSpawnTime = Time.time + objectSpawnSpeed;
                }
            }
        }

        // While spawning is paused, the next spawn time is pushed forward every frame. Spawning
        // therefore resumes one full interval after canSpawn turns true again.
        if ((GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(PlayerController)) as PlayerController).canSpawn == false)
            nextSpawnTime = Time.time + objectSpawnSpeed;
    }

    public virtual void RemoveObject(GameObject whichObject)
    {
        // List.Remove drops the first match and leaves the list unchanged if the object is not in
        // it.
        spawnedObjects.Remove(whichObject);
    }

    public virtual void GoThroughList()
    {
        // Unity objects destroyed without RemoveObject compare equal to null, so those entries are
        // skipped.
        foreach (GameObject currentObject in spawnedObjects)
        {
            if (currentObject != null)
            {
                (currentObject.GetComponent(typeof(ObjectManager)) as ObjectManager).UpdatePosition();
            }
        }
    }

    public virtual void DestroyAll()
    {
        // The tag search covers the whole scene, not just this list, so one call clears objects
        // from any spawner. RemoveObject on an object that is not in this list has no effect.
        GameObject[] objects = GameObject.FindGameObjectsWithTag("Object");

        for (int i = 0; i < objects.Length; i++)
        {
            RemoveObject(objects[i]);
            Destroy(objects[i]);
        }

        GameObject[] arrowPowerups = GameObject.FindGameObjectsWithTag("ArrowPowerup");

        for (int i = 0; i < arrowPowerups.Length; i++)
        {
            RemoveObject(arrowPowerups[i]);
            Destroy(arrowPowerups[i]);
        }

        GameObject[] shieldPowerups = GameObject.FindGameObjectsWithTag("ShieldPowerup");

        for (int i = 0; i < shieldPowerups.Length; i++)
        {
            RemoveObject(shieldPowerups[i]);
            Destroy(shieldPowerups[i]);
        }
    }
}
