/*
 * Tracks spawned guard objects and clears them. DestroyAll finds every object tagged "Guard",
 * takes each out of the list and destroys it. PlaySound plays a clip at the main camera's
 * position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GuardSpawn : MonoBehaviour
{
    public GameObject guardPrefab;
    public float guardSpawnSpeed;
    public float[] lanePositions;
    public float[] laneScales;
    private float nextSpawnTime;
    public List<GameObject> spawnedGuards;
    public Color[] guardColours;
    public bool menuGuards;
    public GameObject explosionObject;
    public AudioClip explosion;

    public virtual void Start()
    {
    }

    public virtual void RemoveGuard(GameObject whichGuard)
    {
        spawnedGuards.Remove(whichGuard);
    }

    public virtual void DestroyAll()
    {
        GameObject[] guards = GameObject.FindGameObjectsWithTag("Guard");
        for (var index = 0; index < guards.Length; index++)
        {
            var guard = guards[index];
            // A tagged guard that is not in the list is simply not removed, and it is still
            // destroyed.
            RemoveGuard(guard);
            UnityEngine.Object.Destroy(guard);
        }
    }

    public virtual void PlaySound(AudioClip sound)
    {
        // GetInt returns 0 for a missing key, so sound plays until "Sound" is set to another
        // value.
        if ((PlayerPrefs.GetInt("Sound") == 0))
        {
            AudioSource.PlayClipAtPoint(sound, Camera.main.transform.position);
        }
    }
}
