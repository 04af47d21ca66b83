/*
 * Builds a scrollable list of other games from a server list cached in PlayerPrefs. Start launches
 * GetNewGames, which merges changed records into the cache keyed by sort index and saves their
 * icons as PNGs, then hands off to SpawnGames. SpawnGames spawns one row per enabled record other
 * than whichGame, fills in icons and player texts, sets the scroll limit maxY and finally sets
 * canMove. Update handles taps on the close button, the banner and each game button, and drags
 * moreGamesParent once canMove is set.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class MoreGamesManager : MonoBehaviour
{
	/// <summary>
	/// Id (field 0) of the running game; SpawnGames skips the record with this id, and a nonzero
	/// value also reduces the counted games by one.
	/// </summary>
	public int whichGame;
	public Color[] nameColours;
	public GameObject gameObjectPrefab;
	public GameObject background;
	private int currentRow;
	private bool dragging;
	private float touchY;
	public GameObject close;
	public GameObject avertPress;
	public GameObject moreGamesParent;
	private float maxY;
	private bool canMove;
	public GameObject logo;
	public Color colourPress;
	public string[] testStrings;
	/// <summary>
	/// Indexed by sort index rather than row, sized highest sort plus one, so GetPlayers can reach
	/// a row from the index it is given.
	/// </summary>
	private TextMesh[] currentPlayersObject;
	private int disabledAmount;
	public GameObject loadingObject;

	public virtual void Start()
	{
		logo.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0.05f, 0.925f, 10f));
		close.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0.95f, 0.925f, 10f));
		StartCoroutine_Auto(GetNewGames());
	}

	public virtual void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			touchY = Input.mousePosition.y;
			// 256 is bit 8, so only colliders on layer 8 respond to taps.
			LayerMask layerMask = 256;
			RaycastHit2D raycastHit2D = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 100f, layerMask);
			if (raycastHit2D.transform != null)
			{
				if (raycastHit2D.transform.gameObject == close)
				{
					Camera.main.transform.position = new Vector3(0f, 12f, -10f);
					PlayerPrefs.SetInt("ShowAd", 1);
					Destroy(gameObject);
				}
				else if (raycastHit2D.transform.gameObject == avertPress)
				{
					Application.OpenURL("http://www.publisher.example/games");
				}
				else if (raycastHit2D.transform.gameObject.tag == "MoreGamesButton")
				{
					// SpawnGames renamed each button to its record's sort index, the same suffix
					// its cached record is stored under; field 6 is the opened link and field 0
					// the id sent to AddOne.
					string[] gameDetails = PlayerPrefs.GetString("MoreGamesEntire" + raycastHit2D.transform.gameObject.name).Split('|');
					( (SpriteRenderer)raycastHit2D.transform.gameObject.GetComponent(typeof(SpriteRenderer))).color = colourPress;
					Application.OpenURL(gameDetails[6]);
					StartCoroutine_Auto(AddOne(int.Parse(gameDetails[0])));
				}
			}
		}
		if (Input.GetMouseButton(0))
		{
			RaycastHit2D dragHit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
			// Dragging starts only when held over background, then stays true until release even
			// if the pointer leaves it.
			if (dragHit.transform != null && dragHit.transform.gameObject == background)
			{
				dragging = true;
			}
		}
		else
		{
			dragging = false;
		}
		if (canMove && dragging)
		{
			// Measured from the press point, not the last frame, so speed grows with distance: at
			// 60 fps a 200-pixel drag moves about 200 × 0.05/60 ≈ 0.17 units per frame.
			float dragDistance = Input.mousePosition.y - touchY;
			moreGamesParent.transform.position = new Vector3(moreGamesParent.transform.position.x, Mathf.Lerp(moreGamesParent.transform.position.y, moreGamesParent.transform.position.y + dragDistance, Time.deltaTime * 0.05f), moreGamesParent.transform.position.z);
			moreGamesParent.transform.position = new Vector3(moreGamesParent.transform.position.x, Mathf.Clamp(moreGamesParent.transform.position.y, transform.position.y, -maxY), moreGamesParent.transform.position.z);
		}
	}

	public virtual IEnumerator GetNewGames()
	{
		string games_url = "http://www.publisher.example/moregamesroot/getGames.php?";
		WWW hs_get = new WWW(games_url);
		yield return hs_get;
		if (!string.IsNullOrEmpty(hs_get.error))
		{
			print("There was an error retrieving games: " + hs_get.error);
		}
		else
		{
			string newString = hs_get.text;
			if (newString != string.Empty)
			{
				string[] splitNewGames = newString.Split('~');
				// The piece after the final '~' is not counted: "a~b~" splits into three pieces,
				// giving two games.
				int amountOfNewGames = splitNewGames.Length - 1;
				PlayerPrefs.SetInt("MoreGamesActualAmount", amountOfNewGames);
				testStrings = new string[amountOfNewGames];
				for (int n = 0; n < testStrings.Length; n++)
				{
					// Seeds each slot with the cached record under that slot's stored sort index;
					// missing keys read as 0 or empty.
					testStrings[n] = PlayerPrefs.GetString("MoreGamesEntire" + PlayerPrefs.GetInt("MoreGamesSort" + n));
				}
				for (int newGame = 0; newGame < amountOfNewGames; newGame++)
				{
					string[] splitIndividualGame = splitNewGames[newGame].Split('|');
					// Field 2 is the sort index and field 9 the enabled flag; a slot is refreshed
					// only when either differs from what is stored for it.
					if (int.Parse(splitIndividualGame[2]) != PlayerPrefs.GetInt("MoreGamesSort" + newGame) || int.Parse(splitIndividualGame[9]) != PlayerPrefs.GetInt("MoreGamesEnabled" + newGame))
					{
						// Drops the record under the old sort index before the slot is repointed,
						// so it does not linger under its old key.
						PlayerPrefs.DeleteKey("MoreGamesEntire" + PlayerPrefs.GetInt("MoreGamesSort" + newGame));
						testStrings[newGame] = splitNewGames[newGame];
						PlayerPrefs.SetInt("MoreGamesSort" + newGame, int.Parse(splitIndividualGame[2]));
						string iconUrlGet = splitIndividualGame[3];
						WWW wwwIcon = new WWW(iconUrlGet);
						yield return wwwIcon;
						if (string.IsNullOrEmpty(wwwIcon.error))
						{
							Texture2D myTexture = wwwIcon.texture;
							byte[] bytes = myTexture.EncodeToPNG();
							// Saved under the game id, the same path SpawnGames reads back; a
							// failed download leaves any earlier file in place.
							File.WriteAllBytes(Application.persistentDataPath + "/MoreGameIcon" + int.Parse(splitIndividualGame[0]) + ".png", bytes);
							Destroy(myTexture);
						}
						if (int.Parse(splitIndividualGame[2]) > PlayerPrefs.GetInt("MoreGamesAmountOfNewGames"))
						{
							PlayerPrefs.SetInt("MoreGamesAmountOfNewGames", int.Parse(splitIndividualGame[2]));
						}
						PlayerPrefs.SetInt("MoreGamesEnabled" + newGame, int.Parse(splitIndividualGame[9]));
					}
				}
				for (int n = 0; n < testStrings.Length; n++)
				{
					PlayerPrefs.SetString("MoreGamesEntire" + PlayerPrefs.GetInt("MoreGamesSort" + n), testStrings[n]);
				}
			}
		}
		// Runs even after a request error, so the list is built from whatever is already cached.
		StartCoroutine_Auto(SpawnGames());
	}

	public virtual IEnumerator SpawnGames()
	{
		int amountOfNew = PlayerPrefs.GetInt("MoreGamesAmountOfNewGames");
		GameObject firstObject = null;
		GameObject firstButtonObject = null;
		currentPlayersObject = new TextMesh[amountOfNew + 1];
		for (int newGame = 0; newGame <= amountOfNew; newGame++)
		{
			string[] splitIndividualGame = PlayerPrefs.GetString("MoreGamesEntire" + newGame).Split('|');
			// Empty cache slots split into a single empty field and are skipped before any
			// parsing.
			if (splitIndividualGame[0] != string.Empty && int.Parse(splitIndividualGame[0]) != whichGame)
			{
				if (int.Parse(splitIndividualGame[9]) == 1)
				{
					// Rows step 2.3 units down by currentRow, which counts only spawned rows, so
					// skipped records leave no gaps.
					GameObject tempGame = (GameObject)Instantiate(gameObjectPrefab, new Vector3(transform.position.x, transform.position.y - currentRow * 2.3f, 0f), transform.rotation);
					Transform tempIcon = tempGame.transform.Find("Icon");
					((TextMesh)tempIcon.transform.Find("Name").GetComponent(typeof(TextMesh))).text = splitIndividualGame[1];
					((TextMesh)tempIcon.transform.Find("Name").GetComponent(typeof(TextMesh))).color = nameColours[Random.Range(0, nameColours.Length)];
					Transform tempButton = tempGame.transform.Find("Button");
					tempButton.name = splitIndividualGame[2];
					currentPlayersObject[newGame] = (TextMesh)tempIcon.transform.Find("Players").GetComponent(typeof(TextMesh));
					TextMesh cost = (TextMesh)tempGame.transform.Find("Cost").GetComponent(typeof(TextMesh));
					// Field 7 is the price: "0" and "-1" pick fixed labels, anything else follows
					// a dollar sign, e.g. "0.99" becomes "$0.99".
					if (splitIndividualGame[7] == "0")
					{
						cost.text = "FREE";
					}
					else if (splitIndividualGame[7] == "-1")
					{
						cost.text = "FACEBOOK";
					}
					else
					{
						cost.text = "$" + splitIndividualGame[7];
					}
					tempGame.transform.Find("Cost").parent = tempButton;
					if (currentRow == 0)
					{
						tempIcon.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0.08f, 0.715f, 10f));
						tempButton.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(0.86f, 0.715f, 11f));
						firstObject = tempIcon.gameObject;
						firstButtonObject = tempButton.gameObject;
					}
					tempIcon.transform.position = new Vector3(firstObject.transform.position.x, tempIcon.transform.position.y, tempIcon.transform.position.z);
					tempButton.transform.position = new Vector3(firstButtonObject.transform.position.x, tempButton.transform.position.y, tempButton.transform.position.z);
					tempGame.transform.parent = moreGamesParent.transform;
					WWW wwwDisplay = new WWW("file://" + Application.persistentDataPath + "/MoreGameIcon" + int.Parse(splitIndividualGame[0]) + ".png");
					yield return wwwDisplay;
					if (string.IsNullOrEmpty(wwwDisplay.error))
					{
						Texture2D myTextureDisplay = wwwDisplay.texture;
						Rect rect = new Rect(0f, 0f, myTextureDisplay.width, myTextureDisplay.height);
						Sprite sprite = Sprite.Create(myTextureDisplay, rect, new Vector2(0.5f, 0.5f));
						((SpriteRenderer)tempGame.transform.Find("Icon").GetComponent(typeof(SpriteRenderer))).sprite = sprite;
					}
					if (splitIndividualGame[8] == "-1")
					{
						currentPlayersObject[newGame].text = "Like and follow on Facebook!";
					}
					else if (splitIndividualGame[8] != "0")
					{
						currentPlayersObject[newGame].text = "Loading..";
						StartCoroutine_Auto(GetPlayers(splitIndividualGame[8], newGame));
					}
					else
					{
						currentPlayersObject[newGame].text = "Free game!";
					}
					currentRow++;
				}
				else
				{
					disabledAmount++;
				}
			}
			int actualAmountOfGames = PlayerPrefs.GetInt("MoreGamesActualAmount");
			if (whichGame != 0)
			{
				actualAmountOfGames--;
			}
			actualAmountOfGames -= disabledAmount;
			if (actualAmountOfGames < 4)
			{
				maxY = transform.position.y;
			}
			else if (actualAmountOfGames == 4)
			{
				maxY = -1.021308f - transform.position.y;
			}
			else
			{
				// E.g. 6 countable games with this object at y 0: maxY = -1.021308 - 2 × 2.294214
				// = -5.609736, so Update lets the list rise to 5.609736.
				maxY = -1.021308f - (actualAmountOfGames - 4) * 2.294214f - transform.position.y;
			}
		}
		Destroy(loadingObject);
		// Until here Update ignores drags, so the list cannot scroll while rows are still loading.
		canMove = true;
	}

	public virtual IEnumerator GetPlayers(string url, int objectnum)
	{
		WWW hs_get = new WWW(url);
		yield return hs_get;
		if (!string.IsNullOrEmpty(hs_get.error))
		{
			print("There was an error retrieving games: " + hs_get.error);
			currentPlayersObject[objectnum].text = "Get the game on Google Play!";
			yield break;
		}
		string newString = hs_get.text;
		// Only a non-empty reply under 35 characters is shown; errors, empty or longer replies get
		// the fixed store message.
		if (newString != string.Empty && newString.Length < 35)
		{
			currentPlayersObject[objectnum].text = newString;
			yield break;
		}
		currentPlayersObject[objectnum].text = "Get the game on Google Play!";
	}

	public virtual IEnumerator AddOne(int whichHit)
	{
		// Reports a tap on game id whichHit to the server; failures are only logged.
		string addHit = "http://www.publisher.example/moregamesroot/addHit.php?id=" + whichHit + "&sk=YOUR_SECRET_KEY";
		WWW hs_get = new WWW(addHit);
		yield return hs_get;
		if (!string.IsNullOrEmpty(hs_get.error))
		{
			print("There was an error retrieving games: " + hs_get.error);
		}
	}
}
