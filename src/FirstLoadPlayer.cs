/*
 * When no PlayerID is stored, picks a random name, saves it and registers it with a server through
 * a coroutine, keeping loading true until the reply arrives. The request sends the name, the
 * stored high score, a key and an MD5 hash of those joined with fixed text.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public partial class FirstLoadPlayer : MonoBehaviour
{
    public bool loading;
    public string[] randomStartNames;

    public virtual void Start()
    {
        if (!PlayerPrefs.HasKey("PlayerID"))
        {
            // Overwrites any saved PlayerName; the integer Random.Range excludes its upper bound,
            // so every index can be chosen.
            PlayerPrefs.SetString("PlayerName", randomStartNames[Random.Range(0, randomStartNames.Length)]);
            loading = true;
            StartCoroutine(AddPlayerToDatabase());
        }
    }

    public virtual IEnumerator AddPlayerToDatabase()
    {

        string n = PlayerPrefs.GetString("PlayerName", "None");
        int t = PlayerPrefs.GetInt("PlayerHighscore");


        string playerAddURL = "http://games.example/smallgamesroot/billybob/firstplayerload.php?";

        var sk = "YOUR_SECRET_KEY";

        // The order and the literal separators in this string fix the md value sent with the
        // request.
        var tempToEncrypt = n + "22" + t + "s1" + sk + "sfdfds";

        //MD5 the string
        var md = md5functions.Md5Sum(tempToEncrypt);

        var playerURLSetup = playerAddURL + "n=" + WWW.EscapeURL(n) + "&t=" + t + "&sk=" + sk + "&md=" + md;

        var playerURLGet = new WWW(playerURLSetup);

        yield return playerURLGet;
        print(playerAddURL + "n=" + WWW.EscapeURL(n) + "&t=" + t);
        // With an error no PlayerID is saved, so the next launch registers again under a new
        // random name.
        if (!string.IsNullOrEmpty(playerURLGet.error))
        {

            print("There was an error retrieving single score: " + playerURLGet.error);

        }
        else
        {
            var newString = playerURLGet.text;
            if (newString != string.Empty)
            {
                print("The player's global ID is: " + newString);
                // Only a numeric reply is kept as the ID; "failed" or any other text leaves none,
                // so the next launch registers again.
                int id;
                if (newString != "failed" && int.TryParse(newString, out id))
                {
                    PlayerPrefs.SetInt("PlayerID", id);
                }
            }
            else { print("Nothing back"); }
        }
        loading = false;
    }

}
