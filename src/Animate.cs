/*
 * Plays a frame-by-frame sprite animation on this object's SpriteRenderer, advancing one sprite
 * every playSpeed seconds and, after the last sprite, wrapping to the first and waiting delay
 * seconds. Flags add extra behaviour: the goat flags move tagged body and bow objects to a
 * per-frame height, the bow flag plays one cycle, and the wall flag slides the object left until
 * it is destroyed. The cinematic flag sizes the object to the screen and, near the last frame,
 * hands over from Update to OnGUI, which fades to a texture, restarts the game through other
 * tagged objects, then fades back.
 */
using UnityEngine;

[System.Serializable]
public partial class Animate : MonoBehaviour
{
    public Sprite[] images;
    public float playSpeed = 0.02f;
    public float delay;
    public bool loop = true;
    public bool destroyAfterLoop;
    float playTimer;
    /// <summary>
    /// Current sprite index, also used to index bobLocations, so that array needs at least as many
    /// entries as images.
    /// </summary>
    public int i;
    float nextTime;
    float alpha = 1;
    public bool isBowStuff;
    public bool isGoat;
    public bool isGoat2;
    public float[] bobLocations;

    public bool isWall;

    public bool isAnimationCinematic;

    public AudioClip musicClips;

    bool fadingOut;
    bool fadingIn;

    public Texture2D fadeTexture;
    float fadeAlpha;
    int drawDepth = -1000;

    public virtual void Start()
    {
        if (isAnimationCinematic)
        {
            // Scale follows camera height and screen aspect: an orthographic size of 5 gives 0.6,
            // and on a 16:9 screen the width becomes 0.6 × 1.78 ≈ 1.07 on x and y.
            var screenOrthographicSize = (Camera.main.orthographicSize) * (0.3f / 2.5f);
            var cameraAspect = ((float)Screen.width) / ((float)Screen.height);
            var actualWidth = (screenOrthographicSize * cameraAspect);
            transform.localScale = new Vector3(actualWidth, actualWidth, 0.1f);
        }
    }

    public virtual void Update()
    {
        if (loop)
        {
            if (nextTime < Time.time)
            {
                playTimer -= Time.deltaTime;

                // playTimer starts at 0, so the first Update already advances to index 1; each
                // later advance waits playSpeed seconds.
                if (playTimer < 0)
                {
                    i++;
                    playTimer = playSpeed;

                    // Destroy only takes effect at the end of the frame, so the rest of this
                    // Update still runs with i reset to 0.
                    if (i > images.Length - 1)
                    {
                        i = 0;
                        nextTime = Time.time + delay;
                        if (destroyAfterLoop) { Destroy(gameObject); }
                        // With the bow flag the animation stops after one pass; since index 0 is
                        // never drawn for it below, the last sprite stays on screen.
                        if (isBowStuff) { loop = false; }
                    }
                    // Starts the fade once i is within the last five frames, e.g. with 20 sprites
                    // at i = 15; with five sprites or fewer the test is true at once.
                    if ((i > images.Length - 6) && isAnimationCinematic)
                    {
                        loop = false;
                        fadingOut = true;
                    }

                }

                // Runs on every Update after the delay, not only when the frame changes, and looks
                // up the tagged objects each time.
                if (isGoat)
                {
                    var bodyPosition = GameObject.FindGameObjectWithTag("BillyBody").transform.localPosition;
                    bodyPosition.y = bobLocations[i];
                    GameObject.FindGameObjectWithTag("BillyBody").transform.localPosition = bodyPosition;
                    var bowPosition = GameObject.FindGameObjectWithTag("BillyBow").transform.localPosition;
                    bowPosition.y = bobLocations[i];
                    GameObject.FindGameObjectWithTag("BillyBow").transform.localPosition = bowPosition;
                }
                if (isGoat2)
                {
                    var bodyPosition2 = GameObject.FindGameObjectWithTag("BillyBody2").transform.localPosition;
                    bodyPosition2.y = bobLocations[i];
                    GameObject.FindGameObjectWithTag("BillyBody2").transform.localPosition = bodyPosition2;
                    var bowPosition2 = GameObject.FindGameObjectWithTag("BillyBow2").transform.localPosition;
                    bowPosition2.y = bobLocations[i];
                    GameObject.FindGameObjectWithTag("BillyBow2").transform.localPosition = bowPosition2;
                }

                if (isBowStuff)
                {
                    if (i != 0) { GetComponent<SpriteRenderer>().sprite = images[i]; }
                }
                else { GetComponent<SpriteRenderer>().sprite = images[i]; }
            }
        }
        if (isWall)
        {
            transform.Translate(-2 * Time.deltaTime, 0, 0);
            if (transform.position.x < -15) { Destroy(gameObject); }
        }
    }

    public virtual void OnGUI()
    {

        if (fadingOut)
        {
            fadeAlpha += 1.0f * Time.deltaTime;
            fadeAlpha = Mathf.Clamp01(fadeAlpha);

            var guiColor = GUI.color;
            guiColor.a = fadeAlpha;
            GUI.color = guiColor;
            GUI.depth = drawDepth;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture);
            // Exact comparison is reached because Clamp01 pins the value to 1; the fade takes
            // about one second.
            if (fadeAlpha == 1)
            {
                fadingOut = false;
                fadingIn = true;



                // The scene is reset while fully covered; each tagged object and component used
                // here must exist or the lookup throws.
                Camera.main.GetComponent<AudioSource>().clip = musicClips;
                Camera.main.GetComponent<AudioSource>().Play();
                Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, 0, Camera.main.transform.position.z);
                GameObject.FindGameObjectWithTag("Menu").GetComponent<MenuSystem>().ResetGame();
                GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>().playingGame = true;
                GameObject.FindGameObjectWithTag("Platforms").transform.position = new Vector3(GameObject.FindGameObjectWithTag("Platforms").transform.position.x, 0, GameObject.FindGameObjectWithTag("Platforms").transform.position.z);

                GameObject.FindGameObjectWithTag("Bkground").GetComponent<BackgroundScroll>().isScrolling = true;
                GameObject.FindGameObjectWithTag("MidGround").GetComponent<BackgroundScroll>().isScrolling = true;
                GameObject.FindGameObjectWithTag("Foreground2").GetComponent<BackgroundScroll>().isScrolling = true;
            }

        }
        if (fadingIn)
        {
            fadeAlpha -= 1.0f * Time.deltaTime;
            fadeAlpha = Mathf.Clamp01(fadeAlpha);

            var guiColor = GUI.color;
            guiColor.a = fadeAlpha;
            GUI.color = guiColor;
            GUI.depth = drawDepth;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture);
            if (fadeAlpha == 0)
            {
                fadingIn = false;
            }
        }

    }
}
