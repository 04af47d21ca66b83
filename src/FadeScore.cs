/*
 * One second after start, lowers the TextMesh alpha by 2 a second, so opaque text vanishes in
 * about half a second before the object is destroyed.
 */
using UnityEngine;

[System.Serializable]
public partial class FadeScore : MonoBehaviour
{
    float nextTime;

    public virtual void Start()
    {
        nextTime = Time.time + 1.0f;
    }

    public virtual void Update()
    {
        if (Time.time > nextTime)
        {
            var c = ((TextMesh)(GetComponent(typeof(TextMesh)))).color;
            c.a = c.a - (2 * Time.deltaTime);
            ((TextMesh)(GetComponent(typeof(TextMesh)))).color = c;

            if (c.a <= 0.01f)
            {
                Destroy(gameObject);
            }
        }
    }
}
