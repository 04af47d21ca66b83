/*
 * Each frame copies whichObject's x position onto this object, keeping its own y and z, and stops
 * following once whichObject is null or destroyed.
 */
using UnityEngine;

[System.Serializable]
public partial class FollowItsEnemy : MonoBehaviour
{
    public GameObject whichObject;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        if (whichObject != null)
        {
            transform.position = new Vector3(whichObject.transform.position.x, transform.position.y, transform.position.z);
        }
    }
}
