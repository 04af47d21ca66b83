using UnityEngine;

[System.Serializable]
public partial class GuardManager : MonoBehaviour
{
    public float guardSpeed;
    GameObject guardSpawn;

    public virtual void Start()
    {
        guardSpawn = GameObject.FindGameObjectWithTag("GuardSpawner");
    }

    public virtual void Update()
    {
        // The term (2 - guardSpawnSpeed) * 6 is in units a second, scaled by time like guardSpeed, so
        // the speed is the same at any frame rate. For example, a spawn speed of 1.5 adds 3 units a
        // second (0.05 a frame at 60 frames a second).
        transform.Translate(Time.deltaTime * (guardSpeed + (2 - ((GuardSpawn)(guardSpawn.GetComponent(typeof(GuardSpawn)))).guardSpawnSpeed) * 6), 0, 0);
        // Guards leave the list in GuardSpawn before they are destroyed, once they pass x = 12.
        if (transform.position.x > 12)
        {
            ((GuardSpawn)(guardSpawn.GetComponent(typeof(GuardSpawn)))).RemoveGuard(gameObject);
            Destroy(gameObject);
        }

    }
}
