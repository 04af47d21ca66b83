/*
 * Runs a menu of sprite buttons found by mouse raycasts. Start places the first two buttons in
 * viewport space and copies the tint palette from MenuSystem. Update highlights hovered buttons,
 * and on a press tints the button, plays a sound and marks it held; type 0 buttons act on release,
 * type 1 buttons toggle a spawned object. OnGUI fades to a texture, moves the camera to the
 * pressed button's cameraPosition at full cover and fades back, blocking input with cannotMove.
 * ResetButton clears the press state that Update and OnGUI share.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public partial class FacebookButtons : MonoBehaviour
{
    /// <summary>
    /// Index 0 is the normal button sprite and index 1 the highlighted or pressed one.
    /// </summary>
    public Sprite[] buttonTextures;
    public Color[] buttonTextureColours;

    /// <summary>
    /// Index 0 is the normal text colour and index 1 the pressed one.
    /// </summary>
    public Color[] buttonTextColours;

    public AudioClip buttonPressSound;
    /// <summary>
    /// A button's index here also selects its entries in buttonType, cameraPosition, spawnedObject
    /// and spawnedObjectPosition.
    /// </summary>
    public List<GameObject> buttonObjects;

    /// <summary>
    /// Type 0 acts when the mouse is released over the button; type 1 toggles a spawned object on
    /// each press.
    /// </summary>
    public int[] buttonType;

    public Vector2[] cameraPosition;

    bool fadingOut;
    bool fadingIn;

    public Texture2D fadeTexture;
    float alpha;
    int drawDepth = -1000;


    public GameObject[] spawnedObject;

    public Vector2[] spawnedObjectPosition;

    GameObject spawnedObjectCurrent;
    int switchUp = 0;
    bool hitting;

    /// <summary>
    /// Set for the whole fade-out and cleared only when the fade-in ends, so clicks are ignored
    /// during a transition.
    /// </summary>
    bool cannotMove;

    bool rolling;

    public GameObject wallObject;

    public GameObject explosionObject;
    float explosionTimes;

    bool exploding;

    int explosionInt;

    GameObject currentHit;
    int whichHit;
    public TextMesh quoteTextMesh;

    public GameObject moreGames;

    public virtual void Start()
    {

        // Viewport z of 10 places the buttons 10 units in front of the camera, 10% across and 20%
        // or 40% up.
        buttonObjects[0].transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0.1f, 0.2f, 10));
        buttonObjects[1].transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0.1f, 0.4f, 10));

        var menu = GameObject.FindGameObjectWithTag("Menu");
        buttonTextureColours = new Color[((MenuSystem)(menu.GetComponent(typeof(MenuSystem)))).buttonTextureColours.Length];
        for (int i = 0; i < buttonTextureColours.Length; i++)
        {
            buttonTextureColours[i] = ((MenuSystem)(menu.GetComponent(typeof(MenuSystem)))).buttonTextureColours[i];
        }

    }

    public virtual void Update()
    {

        if (rolling)
        {

            var rollHit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (rollHit.transform != null)
            {
                if (rollHit.transform.gameObject != currentHit)
                {
                    // The hover check below may re-highlight a different button in the same frame.
                    if (currentHit != null) { ((SpriteRenderer)(currentHit.GetComponent(typeof(SpriteRenderer)))).sprite = buttonTextures[0]; }
                    rolling = false;
                }

            }
            else { if (currentHit != null) { ((SpriteRenderer)(currentHit.GetComponent(typeof(SpriteRenderer)))).sprite = buttonTextures[0]; } rolling = false; }
        }
        // While a press is held, the pressed button stays currentHit.
        var hoverHit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
        if (hoverHit.transform != null)
        {
            // Skipped while a press is active so hovering cannot replace the pressed button.
            if (buttonObjects.Contains(hoverHit.transform.gameObject) && !hitting)
            {
                currentHit = hoverHit.transform.gameObject;
                ((SpriteRenderer)(currentHit.GetComponent(typeof(SpriteRenderer)))).sprite = buttonTextures[1];
                rolling = true;
            }
        }
        if (!cannotMove)
        {
            if (Input.GetMouseButtonDown(0))
            {
                var hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                if (hit.transform != null)
                {
                    if (buttonObjects.Contains(hit.transform.gameObject))
                    {
                        currentHit = hit.transform.gameObject;

                        whichHit = buttonObjects.IndexOf(currentHit);
                        ((SpriteRenderer)(currentHit.GetComponent(typeof(SpriteRenderer)))).sprite = buttonTextures[1];
                        ((SpriteRenderer)(currentHit.GetComponent(typeof(SpriteRenderer)))).color = buttonTextureColours[Random.Range(0, buttonTextureColours.Length)];
                        ((SpriteRenderer)(currentHit.transform.Find("Text").GetComponent(typeof(SpriteRenderer)))).color = buttonTextColours[1];
                        PlaySound(buttonPressSound);
                        hitting = true;
                        // First press sets switchUp to 1; a second press restores the button,
                        // destroys the spawned object and sets it back to 0.
                        if (buttonType[whichHit] == 1)
                        {
                            if (switchUp == 0) { switchUp = 1; }
                            else
                            {
                                ResetButton();
                                if (spawnedObjectCurrent != null) { Destroy(spawnedObjectCurrent); }
                                switchUp = 0;
                            }
                        }
                    }
                }
                // Runs on every click while input is allowed, using the last whichHit; spawns at
                // most one object, tinted like the pressed button.
                if (((buttonType[whichHit] == 1) && (switchUp == 1)) && (spawnedObjectCurrent == null))
                {

                    spawnedObjectCurrent = (GameObject)Instantiate(spawnedObject[whichHit], spawnedObjectPosition[whichHit], Quaternion.identity);
                    spawnedObjectCurrent.GetComponent<SpriteRenderer>().color = currentHit.GetComponent<SpriteRenderer>().color;
                }

            }
        }


        // Dragging off a pressed type 0 button cancels the press, so releasing elsewhere does
        // nothing; not checked during fades.
        if (hitting && (buttonType[whichHit] == 0) && (!fadingOut) && (!fadingIn)) //Rollover
        {
            var dragHit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (dragHit.transform != null)
            {
                if (dragHit.transform.gameObject != currentHit)
                {
                    ResetButton();
                }

            }
            else { ResetButton(); }

        }

        // Button 0 opens a web page and is released at once; other type 0 buttons keep hitting and
        // whichHit so OnGUI can use them after the fade-out.
        if ((Input.GetMouseButtonUp(0)) && hitting && (buttonType[whichHit] == 0))
        {
            if (whichHit == 0)
            {

                Application.OpenURL("http://link.example/goat");
                ResetButton();
            }
            else
            {
                fadingOut = true;
            }
        }


        // Spawns an explosion every 0.03 seconds at a random spot; explosionInt counts 1 to 19, so
        // a burst has 19 explosions before it resets.
        if (exploding)
        {
            if (explosionTimes < Time.time)
            {
                Instantiate(explosionObject, new Vector3(Random.Range(-8, -3), Random.Range(4, -5), 0), Quaternion.identity);
                explosionTimes = Time.time + 0.03f;
                explosionInt += 1;
                if (explosionInt > 18) { explosionInt = 0; exploding = false; }
            }
        }
    }

    public virtual void OnGUI()
    {
        if (fadingOut)
        {
            cannotMove = true;
            alpha += 1.0f * Time.deltaTime;
            alpha = Mathf.Clamp01(alpha);

            var guiColor = GUI.color;
            guiColor.a = alpha;
            GUI.color = guiColor;
            GUI.depth = drawDepth;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture);
            // The camera must move before ResetButton, which sets whichHit back to 0; any button
            // but 0 also places moreGames and stores HideAd as 1.
            if (alpha == 1)
            {
                fadingOut = false;
                fadingIn = true;
                Camera.main.transform.position = new Vector3(cameraPosition[whichHit].x, cameraPosition[whichHit].y, -10);
                if (whichHit == 0)
                {
                }
                else
                {
                    Instantiate(moreGames, new Vector3(0, 24, 0), Quaternion.identity);
                    PlayerPrefs.SetInt("HideAd", 1);
                }
                ResetButton();
            }
        }
        if (fadingIn)
        {
            alpha -= 1.0f * Time.deltaTime;
            alpha = Mathf.Clamp01(alpha);

            var guiColor = GUI.color;
            guiColor.a = alpha;
            GUI.color = guiColor;
            GUI.depth = drawDepth;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture);
            // Input is given back only when the cover is fully clear.
            if (alpha == 0)
            {
                fadingIn = false;
                cannotMove = false;
            }
        }

    }

    /// <summary>
    /// Calls DestroyAll on the spawners found by three tags; the powerup spawner is read through
    /// its GuardSpawn component.
    /// </summary>
    public virtual void DestroySpawned()
    {
        ((ObjectSpawn)(GameObject.FindGameObjectWithTag("ObjectSpawner").GetComponent(typeof(ObjectSpawn)))).DestroyAll();
        ((GuardSpawn)(GameObject.FindGameObjectWithTag("GuardSpawner").GetComponent(typeof(GuardSpawn)))).DestroyAll();
        ((GuardSpawn)(GameObject.FindGameObjectWithTag("PowerupSpawner").GetComponent(typeof(GuardSpawn)))).DestroyAll();
    }

    /// <summary>
    /// Restores the normal sprite, text colour and white tint when a button is held, then clears
    /// the press so whichHit falls back to 0.
    /// </summary>
    public virtual void ResetButton()
    {

        if (currentHit != null)
        {
            ((SpriteRenderer)(currentHit.GetComponent(typeof(SpriteRenderer)))).sprite = buttonTextures[0];

            ((SpriteRenderer)(currentHit.transform.Find("Text").GetComponent(typeof(SpriteRenderer)))).color = buttonTextColours[0];

            ((SpriteRenderer)(currentHit.GetComponent(typeof(SpriteRenderer)))).color = Color.white;

        }

        hitting = false;
        currentHit = null;
        whichHit = 0;
    }

    /// <summary>
    /// Plays the given clip only while the Sound preference is 0 and buttonPressSound is assigned.
    /// </summary>
    public virtual void PlaySound(AudioClip sound)
    {
        if (PlayerPrefs.GetInt("Sound") == 0)
        {
            if (buttonPressSound != null)
            {
                AudioSource.PlayClipAtPoint(sound, Camera.main.transform.position);
            }
        }
    }
}
