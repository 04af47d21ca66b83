/*
 * Fades a full-screen texture from opaque to clear after start; once nearly clear it sets the
 * CallAd preference and, while NewPlayer is 0, sends a web request whose "succeed" reply stores
 * NewPlayer as 1.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public partial class FadeIn : MonoBehaviour
{
    public Texture2D fadeTexture;
    public float fadeSpeed = 0.2f;
    public int drawDepth = -1000;
    float alpha = 1.0f;
    int fadeDir = 1;
    bool fadeIn;

    public virtual void Start()
    {
        fadeIn = true;
    }

    public virtual void OnGUI()
    {
        if (fadeIn)
        {
            // With fadeSpeed 0.2 alpha falls 0.2 a second, so the fade takes about five seconds.
            alpha -= fadeDir * fadeSpeed * Time.deltaTime;
            alpha = Mathf.Clamp01(alpha);

            var guiColor = GUI.color;
            guiColor.a = alpha;
            GUI.color = guiColor;
            GUI.depth = drawDepth;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTexture);
            if (alpha < 0.001f)
            {
                fadeIn = false;
                PlayerPrefs.SetInt("CallAd", 1);
                if (PlayerPrefs.GetInt("NewPlayer") == 0) { StartCoroutine(NewPlayer()); }
            }
        }
    }




    public virtual IEnumerator NewPlayer()
    {
        var addPlayer = "http://www.games.example/smallgamesroot/billybob/newPlayer.php?sk=YOUR_SECRET_KEY&dev=1";

        var hs_get = new WWW(addPlayer);

        yield return hs_get;

        // On an error or any other reply NewPlayer stays 0, so the request is sent again the next
        // time this fade completes.
        if (!string.IsNullOrEmpty(hs_get.error))
        {
            print("There was an error retrieving games: " + hs_get.error);

        }
        else
        {
            var newString = hs_get.text;
            if (newString == "succeed") { PlayerPrefs.SetInt("NewPlayer", 1); }
            else { print(newString); }
        }

    }
}
