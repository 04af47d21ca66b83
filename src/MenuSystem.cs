/*
 * Runs the title menu and the fades between screens in a 2D Unity scene. Each frame Update
 * raycasts at the pointer. Pressing a listed button highlights it and plays a sound. A type 0
 * button fires on release and starts a fade-out, and a type 1 button toggles a panel prefab. The
 * Music and Sound settings flip PlayerPrefs ints. OnGUI draws the full-screen fade, and at full
 * black it moves the camera and runs the chosen screen's setup before fading back in. whichHit
 * carries the choice from Update to OnGUI, and 90 stands for a click on the opening animation.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public partial class MenuSystem : MonoBehaviour
{
    /// <summary>
    /// Index 0 of buttonTextures is the idle sprite and index 1 the pressed one. buttonTextColours
    /// uses the same 0/1 split for the label text, while buttonTextureColours is a pool that each
    /// press picks a tint from at random.
    /// </summary>
    public Sprite[] buttonTextures;
    public Color[] buttonTextureColours;
    public Color[] buttonTextColours;
    public AudioClip buttonPressSound;

    /// <summary>
    /// buttonObjects and buttonType are parallel arrays. The index a press finds in buttonObjects
    /// selects buttonType (0 fires on release, 1 toggles a panel), cameraPosition, spawnedObject
    /// and spawnedObjectPosition.
    /// </summary>
    public List<GameObject> buttonObjects;
    public int[] buttonType;

    public Vector2[] cameraPosition;
    public GameObject[] spawnedObject;
    public Vector2[] spawnedObjectPosition;

    /// <summary>
    /// currentHit is the button being held and whichHit is its index. hitting stays true from a
    /// press until ResetButton or ResetButtonsAll clears it, and the release check needs it.
    /// </summary>
    GameObject currentHit;
    int whichHit;
    bool hitting;

    /// <summary>
    /// spawnedObjectCurrent is the panel opened by a type 1 button, at most one at a time. switchUp
    /// is 1 while a toggle is armed to show one.
    /// </summary>
    GameObject spawnedObjectCurrent;
    int switchUp;

    /// <summary>
    /// fadingOut and fadingIn run in that order, and OnGUI switches from one to the other when
    /// alpha reaches 1.
    /// </summary>
    bool fadingOut;
    bool fadingIn;

    public Texture2D fadeTexture;
    float alpha;
    /// <summary>
    /// Lower GUI.depth values draw in front, so -1000 keeps the fade texture over other OnGUI
    /// drawing.
    /// </summary>
    int drawDepth = -1000;

    /// <summary>
    /// While cannotMove is true, Update ignores all clicks.
    /// </summary>
    bool cannotMove;
    bool rolling;

    public GameObject wallObject;
    public GameObject explosionObject;

    /// <summary>
    /// explosionTimes holds the earliest Time.time for the next explosion, and explosionInt counts
    /// spawns in the current burst.
    /// </summary>
    float explosionTimes;
    bool exploding;
    int explosionInt;

    public TextMesh quoteTextMesh;

    public GameObject animationOpening;

    /// <summary>
    /// A one-frame flag from Start that lets Update set the music volume.
    /// </summary>
    bool musicAwake;

    public Sprite[] settingsDownTextures;
    public GameObject[] settingsButtons;

    /// <summary>
    /// OnGUI sets this after the whichHit 0 fade. Until then, clicks on animationOpening are
    /// ignored.
    /// </summary>
    bool canDestroy;

    /// <summary>
    /// Clip 0 plays on entering play from the opening, clip 1 on entering the opening, and clip 2
    /// is the explosion sound.
    /// </summary>
    public AudioClip[] musicClips;

    public GameObject randomQuotes;
    GameObject randomQuoteSpawned;

    public TextMesh clickToSkip;

    public virtual void Start()
    {
        // The quote object goes at a fixed world position, while the buttons are placed relative
        // to the viewport.
        randomQuoteSpawned = (GameObject)Instantiate(randomQuotes, new Vector3(-8.617004f, 4.433809f, 0), Quaternion.identity);

        // Viewport x 0.8 and y 0.8, 0.6, 0.4 and 0.2 stack the first four buttons down the right
        // side. z 10 puts them 10 units in front of the main camera.
        buttonObjects[0].transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0.8f, 0.8f, 10));
        buttonObjects[1].transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0.8f, 0.6f, 10));
        buttonObjects[2].transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0.8f, 0.4f, 10));
        buttonObjects[3].transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0.8f, 0.2f, 10));

        // This replaces any inspector value with two null slots. They stay null until button 2's
        // panel opens and fills them by tag, so the settings click checks below cannot match
        // before then.
        settingsButtons = new GameObject[2];

        // A stored 1 means muted, because the settings click that stores 1 also zeroes the volume.
        // So only an unmuted start sets musicAwake.
        if (PlayerPrefs.GetInt("Music") == 1)
        {
        }

        else
        {
            musicAwake = true;
        }

        if (PlayerPrefs.GetInt("Sound") == 1)
        {

        }

    }

    public virtual void Update()
    {
        // Runs on the first frame after an unmuted Start and sets the camera's AudioSource to half
        // volume.
        if (musicAwake)
        {
            ((Camera.main.GetComponent(typeof(AudioSource))) as AudioSource).volume = 0.5f;
            musicAwake = false;
        }

        // If the pointer has left currentHit or hits nothing, the button gets its idle sprite back
        // and rolling clears.
        if (rolling == true)
        {
            RaycastHit2D hitChecker = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

            if (hitChecker.transform != null)
            {
                if (hitChecker.transform.gameObject != currentHit)
                {
                    if (currentHit != null)
                        (currentHit.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite = buttonTextures[0];

                    rolling = false;
                }
            }

            else
            {
                if (currentHit != null)
                    (currentHit.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite = buttonTextures[0];

                rolling = false;
            }
        }

        if (cannotMove == false)
        {
            if (Input.GetMouseButtonDown(0) == true)
            {
                // A Physics2D ray with zero direction returns the collider under the pointer, if
                // there is one.
                RaycastHit2D hitChecker = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

                if (hitChecker.transform != null)
                {
                    if (buttonObjects.Contains(hitChecker.transform.gameObject) == true)
                    {
                        // Pressing any menu button closes a panel that is already open, and clears
                        // every button's highlight first. A type 0 press also disarms the toggle.
                        if (spawnedObjectCurrent != null)
                        {
                            ResetButtonsAll();
                            Destroy(spawnedObjectCurrent);
                        }

                        // The new press replaces the previous button. If a panel was open,
                        // ResetButtonsAll above has already cleared the old highlight.
                        currentHit = hitChecker.transform.gameObject;
                        whichHit = buttonObjects.IndexOf(currentHit);

                        (currentHit.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite = buttonTextures[1];
                        (currentHit.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).color = buttonTextureColours[UnityEngine.Random.Range(0, buttonTextureColours.Length)];
                        (currentHit.transform.Find("Text").GetComponent(typeof(TextMesh)) as TextMesh).color = buttonTextColours[1];

                        PlaySound(buttonPressSound);

                        hitting = true;

                        // Toggle trace: the first press on a type 1 button sets switchUp to 1, and
                        // the block below spawns its panel. The next press finds switchUp at 1, so
                        // it clears the highlight and panel and sets switchUp back to 0. With one
                        // panel open, pressing a different type 1 button also lands here, so it
                        // only closes the open panel, and a further press opens the new one.
                        if (buttonType[whichHit] == 1)
                        {
                            if (switchUp == 0)
                                switchUp = 1;

                            else
                            {
                                // ResetButton sets whichHit to 0, so the spawn check below then
                                // reads buttonType[0].
                                ResetButton();

                                if (spawnedObjectCurrent != null)
                                    Destroy(spawnedObjectCurrent);

                                switchUp = 0;
                            }
                        }

                        else
                            switchUp = 0;

                    }

                    // 90 is not a button index. The spawn check below and OnGUI's camera move both
                    // skip it.
                    if (hitChecker.transform.gameObject == animationOpening && canDestroy == true)
                    {
                        whichHit = 90;
                        fadingOut = true;
                    }

                    // A stored 0 means playing. A click then mutes (volume 0, sprite 2) and stores
                    // 1. A click while muted restores volume 1 and sprite 0, and stores 0.
                    if (hitChecker.transform.gameObject == settingsButtons[0])
                    {
                        if (PlayerPrefs.GetInt("Music") == 0)
                        {
                            (settingsButtons[0].GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite = settingsDownTextures[2];
                            (Camera.main.GetComponent(typeof(AudioSource)) as AudioSource).volume = 0;
                            PlayerPrefs.SetInt("Music", 1);
                        }

                        else
                        {
                            (settingsButtons[0].GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite = settingsDownTextures[0];
                            (Camera.main.GetComponent(typeof(AudioSource)) as AudioSource).volume = 1;
                            PlayerPrefs.SetInt("Music", 0);
                        }

                        PlaySound(buttonPressSound);
                    }

                    // Storing 1 silences PlaySound and storing 0 enables it. Sprites 3 and 1 mark
                    // the two states.
                    if (hitChecker.transform.gameObject == settingsButtons[1])
                    {
                        if (PlayerPrefs.GetInt("Sound") == 0)
                        {
                            (settingsButtons[1].GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite = settingsDownTextures[3];
                            PlayerPrefs.SetInt("Sound", 1);
                        }

                        else
                        {
                            (settingsButtons[1].GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite = settingsDownTextures[1];
                            PlayerPrefs.SetInt("Sound", 0);
                        }

                        // PlaySound reads the value just stored, so the click that turns sound off
                        // is silent and the click that turns it on is heard.
                        PlaySound(buttonPressSound);
                    }
                }

                // This runs on every click frame, even when nothing was hit. It spawns only when
                // the armed toggle has no panel yet.
                if (whichHit != 90)
                {
                    if (buttonType[whichHit] == 1 && switchUp == 1 && spawnedObjectCurrent == null)
                    {
                        // The panel takes the same random tint the pressed button just received.
                        spawnedObjectCurrent = (GameObject)Instantiate(spawnedObject[whichHit], spawnedObjectPosition[whichHit], Quaternion.identity);
                        (spawnedObjectCurrent.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).color = (currentHit.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).color;

                        // Button 2's panel holds the Music and Sound controls, found by tag. Only
                        // a stored 1 changes their sprites here, to the muted or silenced look.
                        if (whichHit == 2)
                        {
                            settingsButtons[0] = GameObject.FindGameObjectWithTag("Music");
                            settingsButtons[1] = GameObject.FindGameObjectWithTag("Sound");

                            if (PlayerPrefs.GetInt("Music") == 1)
                                (settingsButtons[0].GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite = settingsDownTextures[2];

                            if (PlayerPrefs.GetInt("Sound") == 1)
                                (settingsButtons[1].GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite = settingsDownTextures[3];
                        }

                    }
                }
            }
        }

        // While a type 0 button is held and no fade is running, sliding the pointer off it cancels
        // the press. ResetButton clears hitting, so the release below then does nothing.
        if (hitting)
        {
            if (buttonType[whichHit] == 0 && fadingOut == false && fadingIn == false)
            {
                RaycastHit2D hitChecker = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

                if (hitChecker.transform != null)
                {
                    if (hitChecker.transform.gameObject != currentHit)
                        ResetButton();
                }

                else
                    ResetButton();
            }
        }

        // Releasing on a held type 0 button starts the fade-out. whichHit still holds that
        // button's index, and OnGUI uses it when the screen goes black.
        if (Input.GetMouseButtonUp(0) == true)
        {
            if (hitting)
            {
                if (buttonType[whichHit] == 0)
                {
                    fadingOut = true;

                    // Button 0 also stores 1 under "HideAd".
                    if (whichHit == 0)
                    {
                        PlayerPrefs.SetInt("HideAd", 1);
                    }
                }
            }
        }

        // One burst works like this: every 0.03 s an explosion spawns at a random x from -8 to -4
        // (the int overload excludes the maximum), and clip 2 plays. explosionInt reaches 19 on
        // the 19th spawn, which ends the burst and resets the count.
        if (exploding == true)
        {
            if (explosionTimes >= Time.time) { }

            else
            {
                Instantiate(explosionObject, new Vector3(UnityEngine.Random.Range(-8, -3), UnityEngine.Random.Range(4, -5), 0), Quaternion.identity);

                PlaySound(musicClips[2]);

                explosionTimes = Time.time + 0.03f;

                explosionInt++;

                if (explosionInt > 18)
                {
                    explosionInt = 0;

                    exploding = false;
                }
            }
        }
    }

    public virtual void OnGUI()
    {
        if (fadingOut == true)
        {
            cannotMove = true;

            // Each call adds Time.deltaTime until the clamp stops alpha at 1. For example, at 0.02
            // s per call the fade takes 50 calls.
            alpha += 1 * Time.deltaTime;
            alpha = Mathf.Clamp01(alpha);

            Color GUIColor = GUI.color;

            GUIColor.a = alpha;
            GUI.color = GUIColor;

            GUI.depth = drawDepth;

            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture);

            // Clamp01 returns exactly 1 once alpha passes it, so this equality does hold. It runs
            // once per fade, because fadingOut is cleared inside.
            if (alpha == 1)
            {
                fadingOut = false;
                fadingIn = true;

                // This is skipped for 90, which is not an index into cameraPosition. The 90 branch
                // below sets the camera's y itself.
                if (whichHit != 90)
                    Camera.main.transform.position = new Vector3(cameraPosition[whichHit].x, cameraPosition[whichHit].y, -10);

                // Button 0 leads to the opening: its music, the opening animation set to loop, and
                // the skip prompt near the bottom right.
                if (whichHit == 0)
                {
                    (Camera.main.GetComponent(typeof(AudioSource)) as AudioSource).clip = musicClips[1];
                    (Camera.main.GetComponent(typeof(AudioSource)) as AudioSource).Play();

                    (animationOpening.GetComponent(typeof(Animate)) as Animate).loop = true;

                    clickToSkip.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0.8f, 0.05f, 10));

                    // Arms the opening for click-to-skip; input stays locked until the fade clears.
                    canDestroy = true;
                }

                // Button 4 raises the platforms to y 12, stores 1 under "ShowAd" and stops the
                // three scrolling layers.
                if (whichHit == 4)
                {
                    var platformsPosition = GameObject.FindGameObjectWithTag("Platforms").transform.position;
                    platformsPosition.y = 12;
                    GameObject.FindGameObjectWithTag("Platforms").transform.position = platformsPosition;

                    PlayerPrefs.SetInt("ShowAd", 1);

                    (GameObject.FindGameObjectWithTag("Bkground").GetComponent(typeof(BackgroundScroll)) as BackgroundScroll).isScrolling = false;
                    (GameObject.FindGameObjectWithTag("MidGround").GetComponent(typeof(BackgroundScroll)) as BackgroundScroll).isScrolling = false;
                    (GameObject.FindGameObjectWithTag("Foreground2").GetComponent(typeof(BackgroundScroll)) as BackgroundScroll).isScrolling = false;
                }

                if (whichHit == 5)
                {
                    this.ResetGame();
                }

                // Leaving the opening plays clip 0, stops the animation looping with its i set to
                // 0, and returns the camera to y 0. It then clears the field through the
                // MenuSystem tagged Menu and sets the player, platforms and layers for play.
                if (whichHit == 90)
                {
                    (Camera.main.GetComponent(typeof(AudioSource)) as AudioSource).clip = musicClips[0];
                    (Camera.main.GetComponent(typeof(AudioSource)) as AudioSource).Play();

                    (animationOpening.GetComponent(typeof(Animate)) as Animate).loop = false;
                    (animationOpening.GetComponent(typeof(Animate)) as Animate).i = 0;

                    var position = Camera.main.transform.position;
                    position.y = 0;
                    Camera.main.transform.position = position;

                    (GameObject.FindGameObjectWithTag("Menu").GetComponent(typeof(MenuSystem)) as MenuSystem).ResetGame();

                    (GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(PlayerController)) as PlayerController).playingGame = true;

                    position = GameObject.FindGameObjectWithTag("Platforms").transform.position;
                    position.y = 0;
                    GameObject.FindGameObjectWithTag("Platforms").transform.position = position;

                    (GameObject.FindGameObjectWithTag("Bkground").GetComponent(typeof(BackgroundScroll)) as BackgroundScroll).isScrolling = true;
                    (GameObject.FindGameObjectWithTag("MidGround").GetComponent(typeof(BackgroundScroll)) as BackgroundScroll).isScrolling = true;
                    (GameObject.FindGameObjectWithTag("Foreground2").GetComponent(typeof(BackgroundScroll)) as BackgroundScroll).isScrolling = true;
                }

                // This runs while the screen is still black. It clears the held button and resets
                // whichHit to 0 before the fade-in starts.
                ResetButton();
            }
        }

        if (fadingIn == true)
        {
            alpha -= 1 * Time.deltaTime;
            alpha = Mathf.Clamp01(alpha);

            Color GUIColor = GUI.color;

            GUIColor.a = alpha;
            GUI.color = GUIColor;

            GUI.depth = drawDepth;

            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture);

            // Unlocks input.
            if (alpha == 0)
            {
                fadingIn = false;
                cannotMove = false;
            }
        }
    }

    /// <summary>
    /// Clears the three spawners found by tag. The powerup spawner is also an ObjectSpawn, so both
    /// use the same scene-wide DestroyAll.
    /// </summary>
    public virtual void DestroySpawned()
    {
        (GameObject.FindGameObjectWithTag("ObjectSpawner").GetComponent(typeof(ObjectSpawn)) as ObjectSpawn).DestroyAll();
        (GameObject.FindGameObjectWithTag("GuardSpawner").GetComponent(typeof(GuardSpawn)) as GuardSpawn).DestroyAll();
        (GameObject.FindGameObjectWithTag("PowerupSpawner").GetComponent(typeof(ObjectSpawn)) as ObjectSpawn).DestroyAll();
    }

    /// <summary>
    /// Clears the field for a new game: the spawned things go and the three background layers
    /// return to their start speed.
    /// </summary>
    public virtual void ResetGame()
    {
        DestroySpawned();

        (GameObject.FindGameObjectWithTag("Bkground").GetComponent(typeof(BackgroundScroll)) as BackgroundScroll).ResetScrolls();
        (GameObject.FindGameObjectWithTag("MidGround").GetComponent(typeof(BackgroundScroll)) as BackgroundScroll).ResetScrolls();
        (GameObject.FindGameObjectWithTag("Foreground2").GetComponent(typeof(BackgroundScroll)) as BackgroundScroll).ResetScrolls();
    }

    /// <summary>
    /// Returns only the held button to its idle sprite, idle text colour and white tint, then
    /// clears the press state. With no button held, it only clears the flags.
    /// </summary>
    public virtual void ResetButton()
    {
        if (currentHit != null)
        {
            (currentHit.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite = buttonTextures[0];
            (currentHit.transform.Find("Text").GetComponent(typeof(TextMesh)) as TextMesh).color = buttonTextColours[0];

            (currentHit.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).color = Color.white;
        }

        hitting = false;

        currentHit = null;
        whichHit = 0;
    }

    public virtual void ResetButtonsAll()
    {
        // The fixed count of 6 means buttonObjects needs at least six entries, or this loop
        // throws.
        for (int i = 0; i < 6; ++i)
        {
            (buttonObjects[i].GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite = buttonTextures[0];
            (buttonObjects[i].transform.Find("Text").GetComponent(typeof(TextMesh)) as TextMesh).color = buttonTextColours[0];

            (buttonObjects[i].GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).color = Color.white;
        }

        hitting = false;

        currentHit = null;
        whichHit = 0;
    }

    public virtual void PlaySound(AudioClip sound)
    {
        // Plays a one-shot at the camera only while "Sound" is 0. The settings toggle stores 1 to
        // silence it.
        if (PlayerPrefs.GetInt("Sound") == 0 && buttonPressSound != null)
            AudioSource.PlayClipAtPoint(sound, Camera.main.transform.position);
    }
}
