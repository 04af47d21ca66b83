using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public partial class PlayerController : MonoBehaviour
{
    public bool playingGame;
    public bool canSpawn;
    public bool isDead;
    // The player's lane, 0 to 2, which ObjectManager.UpdatePosition sorts the objects by.
    public int currentPosition;
    public List<GameObject> bullets;

    public virtual void Update()
    {
        // Spawning, the scrolling speed-up and the score run only while a game is played and the
        // player is alive.
        canSpawn = playingGame && !isDead;

        if (Input.GetKeyDown(KeyCode.UpArrow) && currentPosition > 0)
        {
            currentPosition--;
            ((ObjectSpawn)(GameObject.FindGameObjectWithTag("ObjectSpawner").GetComponent(typeof(ObjectSpawn)))).GoThroughList();
        }
        if (Input.GetKeyDown(KeyCode.DownArrow) && currentPosition < 2)
        {
            currentPosition++;
            ((ObjectSpawn)(GameObject.FindGameObjectWithTag("ObjectSpawner").GetComponent(typeof(ObjectSpawn)))).GoThroughList();
        }
    }

    public virtual void RemoveBullet(GameObject whichBullet)
    {
        bullets.Remove(whichBullet);
    }
}
