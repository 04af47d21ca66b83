/*
 * Moves the bullet along its local x at bulletSpeed units a second and, past x -12, removes it
 * from the player's list and destroys it; PlaySound plays only while the Sound preference is 0.
 */
using UnityEngine;

[System.Serializable]
public partial class BulletManager : MonoBehaviour
{
    public float bulletSpeed;
    public GameObject explosionObject;
    public AudioClip explosion;
    public GameObject textScore;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        transform.Translate(Time.deltaTime * bulletSpeed, 0, 0);
        if (transform.position.x < -12)
        {
            GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>().RemoveBullet(gameObject);
            Destroy(gameObject);
        }

    }

    public virtual void PlaySound(AudioClip sound)
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            AudioSource.PlayClipAtPoint(sound, Camera.main.transform.position);
        }
    }
}
