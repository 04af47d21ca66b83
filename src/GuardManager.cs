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
        // The term (2 - guardSpawnSpeed)/10 is added once per frame and is not scaled by time. For
        // example, a spawn speed of 1.5 adds 0.05 units every frame.
        transform.Translate(Time.deltaTime * guardSpeed + (2 - ((GuardSpawn)(guardSpawn.GetComponent(typeof(GuardSpawn)))).guardSpawnSpeed) / 10, 0, 0);
        // Guards leave the list in GuardSpawn before they are destroyed, once they pass x = 12.
        if (transform.position.x > 12)
        {
            ((GuardSpawn)(guardSpawn.GetComponent(typeof(GuardSpawn)))).RemoveGuard(gameObject);
            Destroy(gameObject);
        }

    }
}
