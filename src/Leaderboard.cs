/*
 * Drives an online leaderboard panel: it fetches a score string from a web server, splits it into
 * the player's own entry and a list of leaders, and writes a nine-row window of TextMesh rows
 * starting at a scroll offset. Start sends any pending player update, then requests scores;
 * GetScore stores the reply in leaderString and CreateTexts redraws from it, so scrolling or
 * jumping only works once a reply has loaded. Update handles clicks by raycast: arrows step the
 * offset and repeat while held, the player row jumps to the player's rank, and the name row opens
 * an on-screen keyboard whose result is saved and sent by UpdatePlayer. PlayerPrefs holds the ID,
 * name, highscore and a pending-update flag that these requests share.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public partial class Leaderboard : MonoBehaviour {

	public GameObject theCamera;

	//Which button in the main menu was selected
	public GameObject leaderBoardMenuButton, backToGame;

	//Up and down buttons 
	public GameObject[] upAndDown;

	//Up and down vars
	int upAndDownCount, amountOfLeaders;

	//Hovers to highlight menus when selected
	bool selecting;

	//Variable to hold which button we are hovering over
	GameObject selectedButton;

	//Variable to hold our chosen colour
	Color currentColour;

	//Leader row GameObjects
	public GameObject[] leaderRank, leaderName, leaderScore;

	//String returned from server to apply to scoreboard
	string leaderString;

	//Bools to determine which vertical direction to move
	bool[] moveUpAndDown = new bool[2];
	
	//Time to wait to move up or down the leaderboard scores
	float nextTime;

	//Bool to not have the player select the menu object by mistake
	bool selectedArrowButton;

	//Set colour for ranks 1,2,3
	public Color[] leaderFontColours;

	//Speed to move scoreboard up and down
	float scrollSpeed;

	//GameObject for our "You" row
	public GameObject rowYou;



	//Players info and textures
	public TextMesh actionText;
	/// <summary>
	/// The player's numeric rank, taken from the reply in CreateTexts; it keeps its old value when
	/// the reply gives the rank as "Ban" or "None".
	/// </summary>
	int playersRank;
	/// <summary>
	/// Index 0 shows the player's name (also the live preview while typing) and index 1 shows their
	/// stored highscore.
	/// </summary>
	public TextMesh[] playersTexts;
		
	//Hit detection
	public GameObject hitYou;			

	//To determine the hit states of other object via 'whichHit'
	public int whichHit;

	GameObject currentHit;

	//Are we scrolling
	bool rolling;

	//Scroll outline
	public GameObject scrollOutline;

	//Hit textures
	public Sprite[] hitTextures;

	//change name
	public GameObject changeName;

	/// <summary>
	/// True from the click on changeName until the keyboard reports done, so Update keeps reading
	/// keyboard text only during that time.
	/// </summary>
	bool amTyping;
	/// <summary>
	/// Both strings mirror the current keyboard text, cut to at most 7 characters.
	/// </summary>
	string kBoardString = string.Empty, tempString = string.Empty;

	iPhoneKeyboard keyboard;
	/// <summary>
	/// iskBoardOpen makes Update open the keyboard once per typing session instead of on every
	/// frame.
	/// </summary>
	bool iskBoardOpen, newName;

	/// <summary>
	/// Only one branch runs the pending update, and only when an ID exists and UpdateOnline is 1;
	/// UpdatePlayer sets the flag back to 0 on success, so a failed update is tried again on the
	/// next Start.
	/// </summary>
	public virtual void Start () {
		//Check first online ID exists and update player. Stored since this is the primary/important function of the game
		if(PlayerPrefs.HasKey("PlayerID") && PlayerPrefs.GetInt("UpdateOnline") == 1)
			StartCoroutine(UpdatePlayer());
		
		//Set all buttons to default material (not highlighted)
		ClearButtonTextures();


		//set vars
		whichHit = 0;

		//Load scores
		StartCoroutine(GetScore("http://games.example/smallgamesroot/billybob/getLargeSingleLeader.php?", 0));

		//Display Player's identifying stats for us to see
		playersTexts[0].text = PlayerPrefs.GetString("PlayerName");
		// "n0" formats the number with group separators and no decimals, for example 12345 becomes
		// "12,345" in an English culture.
		playersTexts[1].text = "SCORE: " + PlayerPrefs.GetInt("PlayerHighscore").ToString("n0");
		
		//set up buttons colour and displayed texture
		upAndDown[0].GetComponent<SpriteRenderer>().color = GetComponent<SpriteRenderer>().color;
		upAndDown[1].GetComponent<SpriteRenderer>().color = GetComponent<SpriteRenderer>().color;
		// Both arrows start with the panel colour and hitTextures[1], the look used elsewhere when
		// an arrow can't move further, until a reply loads.
		upAndDown[0].GetComponent<SpriteRenderer>().sprite = hitTextures[1];
		upAndDown[1].GetComponent<SpriteRenderer>().sprite = hitTextures[1];

		//And the scrolling line outline in the panel that shows where the player is on the scoreboards
		scrollOutline.GetComponent<SpriteRenderer>().color = GetComponent<SpriteRenderer>().color;
	}


	/// <summary>
	/// Runs every frame, in this order: name entry, click handling, release handling, hover check,
	/// then the hold-to-repeat scrolling.
	/// </summary>
	public virtual void Update () {
		if(amTyping) {
			if(!iskBoardOpen) {
				tempString = PlayerPrefs.GetString("PlayerName");
				// The prompt text matches the 7-character cut used below.
				keyboard = iPhoneKeyboard.Open(tempString, iPhoneKeyboardType.Default, false, false, false, false, "Enter a name with a maximum of 7 letters.");
				iskBoardOpen = true;
			}
			if(keyboard.done) {
				// Only a name of 1 to 6 characters is accepted as typed; it is shown, saved in
				// PlayerPrefs and sent to the server.
				if(keyboard.text.Length < 7 && keyboard.text.Length != 0) {
					kBoardString = keyboard.text;
					tempString = kBoardString;
					playersTexts[0].text = kBoardString;
					PlayerPrefs.SetString("PlayerName", kBoardString);
					StartCoroutine(UpdatePlayer());
					amTyping = false;
					iskBoardOpen = false;
				}
				else if(keyboard.text.Length == 0) {
					// An empty entry falls back to the stored name, and nothing is sent.
					kBoardString = PlayerPrefs.GetString("PlayerName");
					tempString = kBoardString;
					playersTexts[0].text = kBoardString;
					amTyping = false;
					iskBoardOpen = false;
				}
				else {
					// Text of 7 or more characters is cut to its first 7, then saved and sent the
					// same way as a short name.
					keyboard.text = keyboard.text.Substring(0, 7);
					kBoardString = keyboard.text;
					tempString = kBoardString;
					playersTexts[0].text = kBoardString;
					PlayerPrefs.SetString("PlayerName", kBoardString);
					StartCoroutine(UpdatePlayer());
					amTyping = false;
					iskBoardOpen = false;
				}
			}
			else {
				// While the keyboard is still open, the preview follows the typed text and cuts it
				// to 7 characters as it goes.
				if(keyboard.text.Length < 7) {
					kBoardString = keyboard.text;
					tempString = kBoardString;
					playersTexts[0].text = kBoardString;
				}
				else {
					keyboard.text = keyboard.text.Substring(0, 7);
					kBoardString = keyboard.text;
					tempString = kBoardString;
					playersTexts[0].text = kBoardString;
				}
			}
		}
		if(amTyping && Input.GetKeyDown(KeyCode.A))
			playersTexts[0].text += "A";
		
		//Determine which menu object is selected by using ray cast
		if(Input.GetMouseButtonDown(0)) {
			// A zero-length 2D ray at the click's world point returns the 2D collider under the
			// cursor, if there is one.
			RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
			if (hit.transform != null) { // False if no object was hit with the raycast
				if(hit.collider.gameObject == changeName) {
					if(!amTyping) {
						print("hit");
						amTyping = true;
					}
				}

				if(hit.collider.gameObject == hitYou) {
					// Jumping to the player needs a real rank, so a "None" or "Ban" entry in row 0
					// leaves the view as it is.
					if(leaderRank[0].GetComponent<TextMesh>().text != "None" && leaderRank[0].GetComponent<TextMesh>().text != "Ban") {
						upAndDown[0].GetComponent<SpriteRenderer>().color = Color.white;
						upAndDown[0].GetComponent<SpriteRenderer>().sprite = hitTextures[0];
						upAndDown[1].GetComponent<SpriteRenderer>().color = Color.white;
						upAndDown[1].GetComponent<SpriteRenderer>().sprite = hitTextures[0];
						// Nine rows is the widest window, so the offset can't go past
						// amountOfLeaders - 9. For example, with 50 leaders, rank 45 is above 41,
						// so the offset is 41 and the last rows show; rank 10 gives offset 9,
						// which puts the player in the top leader row.
						if(playersRank > amountOfLeaders - 9) {
							upAndDownCount = Mathf.Max(0, amountOfLeaders - 9);
							CreateTexts(upAndDownCount);
						}
						else {
							upAndDownCount = playersRank - 1;
							CreateTexts(playersRank - 1);
						}
					}
				}

				// Up steps once straight away, then gives Down its active look and itself the end
				// look until the button is released. Holding starts only if the top hasn't been
				// reached yet.
				if(hit.collider.gameObject == upAndDown[0] && upAndDownCount != 0) {
					upAndDownCount--;
					upAndDown[1].GetComponent<SpriteRenderer>().color = Color.white;
					upAndDown[1].GetComponent<SpriteRenderer>().sprite = hitTextures[0];

					upAndDown[0].GetComponent<SpriteRenderer>().color = GetComponent<SpriteRenderer>().color;
					upAndDown[0].GetComponent<SpriteRenderer>().sprite = hitTextures[1];
					CreateTexts(upAndDownCount);
					
					if(upAndDownCount != 0) {
						selectedArrowButton = true;
						scrollSpeed = 0.2f;

						// The first repeat waits 0.2 s, so a quick click moves just one row.
						nextTime = Time.time + 0.2f;	
						
						moveUpAndDown[0] = true;
					}
				}
				// Down mirrors Up, with amountOfLeaders - 9 as the upper limit of the offset.
				if(hit.collider.gameObject == upAndDown[1] && upAndDownCount < amountOfLeaders - 9) {
					upAndDownCount++;
					upAndDown[0].GetComponent<SpriteRenderer>().color = Color.white;
					upAndDown[0].GetComponent<SpriteRenderer>().sprite = hitTextures[0];

					upAndDown[1].GetComponent<SpriteRenderer>().color = GetComponent<SpriteRenderer>().color;
					upAndDown[1].GetComponent<SpriteRenderer>().sprite = hitTextures[1];
					CreateTexts(upAndDownCount);
					
					if(upAndDownCount != amountOfLeaders - 9) {
						selectedArrowButton = true;
						scrollSpeed = 0.2f;
						
						nextTime = Time.time + 0.2f;					
	
						moveUpAndDown[1] = true;
					}
				}
			}
		}
		
		//Once we let go of selected GameObject
		if(Input.GetMouseButtonUp(0)) {
			if(selecting == true) {
				if(selectedButton == leaderBoardMenuButton) {
					// This reload asks a different endpoint than Start, and the camera's z then
					// moves to -40 to show this panel.
					StartCoroutine(GetScore("http://games.example/radialchampionroot/getLargeSingleLeader.php?", 0));
					theCamera.transform.position = new Vector3(theCamera.transform.position.x,
				                                            theCamera.transform.position.y,
				                                            -40);

					
					selecting = false;
					selectedButton = null;
				}
				
				if(selectedButton == backToGame) {
					theCamera.transform.position = new Vector3(theCamera.transform.position.x,
				                                            theCamera.transform.position.y,
				                                            -2.871419f);
					
					selecting = false;
					selectedButton = null;
				}
			}

			// Releasing the mouse ends any hold-scroll and gives both arrows their active look.
			if(selectedArrowButton == true) {
				upAndDown[0].GetComponent<SpriteRenderer>().color = Color.white;
				upAndDown[1].GetComponent<SpriteRenderer>().color = Color.white;
				upAndDown[0].GetComponent<SpriteRenderer>().sprite = hitTextures[0];
				upAndDown[1].GetComponent<SpriteRenderer>().sprite = hitTextures[0];
				selectedArrowButton = false;
				moveUpAndDown[0] = false;
				moveUpAndDown[1] = false;
			}
		}
		
		//Still hovering?
		if(selecting == true) {
			// A 3D raycast: if it hits something other than the remembered button, the hover
			// choice is dropped, so a release no longer triggers that button.
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition );
			RaycastHit hit = new RaycastHit();
			if (Physics.Raycast (ray, out hit, 10000) && hit.collider.gameObject != selectedButton) {
				selecting = false;
				selectedButton = null;
			}
		}

		//Let the game know we are over the up button
		if(moveUpAndDown[0] == true && upAndDownCount != 0 && !(nextTime >= Time.time)) {
			upAndDownCount--;
			CreateTexts(upAndDownCount);	

			// At the top, the Up arrow takes its end look and the hold ends.
			if(upAndDownCount == 0) {
				upAndDown[0].GetComponent<SpriteRenderer>().color = GetComponent<SpriteRenderer>().color;
				upAndDown[0].GetComponent<SpriteRenderer>().sprite = hitTextures[1];
				selectedArrowButton = false;
				moveUpAndDown[0] = false;
				moveUpAndDown[1] = false;
			}
			else
				selectedArrowButton = true;

			nextTime = Time.time + scrollSpeed;			
			if(scrollSpeed > 0.01f)
				scrollSpeed -= 2 * Time.deltaTime;
		}

		//Let the game know we are over the down button
		if(moveUpAndDown[1] == true && upAndDownCount < amountOfLeaders - 9 && !(nextTime >= Time.time)) {
			upAndDownCount++;
			CreateTexts(upAndDownCount);	

			// At the last window offset, the Down arrow takes its end look and the hold ends.
			if(upAndDownCount == amountOfLeaders - 9) {
				upAndDown[1].GetComponent<SpriteRenderer>().color = GetComponent<SpriteRenderer>().color;
				upAndDown[1].GetComponent<SpriteRenderer>().sprite = hitTextures[1];
				selectedArrowButton = false;
				moveUpAndDown[0] = false;
				moveUpAndDown[1] = false;
			}
			else
				selectedArrowButton = true;

			nextTime = Time.time + scrollSpeed;			
			if(scrollSpeed > 0.01f)
				scrollSpeed -= 2 * Time.deltaTime;
		}
	}

	public virtual IEnumerator AddPlayerToDatabase() {
		string n = PlayerPrefs.GetString("PlayerName", "None");
		int t = PlayerPrefs.GetInt("PlayerHighscore");
		string sk = "YOUR_ADD_PLAYER_SECRET_KEY";
		// The md value is Md5Sum over the name, score and key joined with fixed strings; the same
		// parts go in the query, so every part has to match the server's order.
		string tempToEncrypt = n + "22" + t + "s1" + sk + "sfdfds" ;
		string md = md5functions.Md5Sum(tempToEncrypt);	

		string playerAddURL = "http://games.example/smallgamesroot/billybob/firstplayerload.php?";	
		string playerURLSetup = playerAddURL + "n=" + WWW.EscapeURL(n) + "&t=" + t + "&sk=" + sk + "&md=" + md;
		WWW playerURLGet = new WWW (playerURLSetup);
		yield return playerURLGet;
		print (playerAddURL);

		//Error Retrieving Player ID
		if(!string.IsNullOrEmpty(playerURLGet.error)) {
			print("There was an error retrieving single score: " + playerURLGet.error);
		}
		else {
			string newString = playerURLGet.text;
			if(newString != string.Empty) {
				print("The player's global ID is: " + newString);
				int newID;
				// The ID is stored only when the reply is a whole number; "failed" or any other
				// text leaves PlayerID unset, and the next GetScore tries again.
				if(newString != "failed" && int.TryParse(newString, out newID))
					PlayerPrefs.SetInt("PlayerID", newID);
			}
			else 
				print ("Nothing back");
		}
	}

	/// <summary>
	/// With no PlayerID, this shows the error text and starts registration, unless the Menu-tagged
	/// object's FirstLoadPlayer is already loading. It never yields in that case, so it ends at
	/// once without fetching.
	/// </summary>
	public virtual IEnumerator GetScore(string whichURL, int whichNumber) {
		//Check to add player details online first and ensure we have a valid ID on the current device as well
		if(!PlayerPrefs.HasKey("PlayerID")) {
			actionText.text = "COULD\nNOT\nLOAD";
			if(!GameObject.FindGameObjectWithTag("Menu").GetComponent<FirstLoadPlayer>().loading)
				StartCoroutine(AddPlayerToDatabase());
		}
		else {
			//Inform's player what you are doing
			actionText.text = "RETRIEVING\nHIGHSCORES";
			ClearTexts();

			//Get PlayerID URL
			int id = PlayerPrefs.GetInt("PlayerID");
			string playerURLSingle = whichURL + "id=" + id;

			//Load scores from the website's database table depending on which function is called
			WWW hs_get = new WWW (playerURLSingle);
			yield return hs_get;

			//Error Retrieving Score
			if(!string.IsNullOrEmpty(hs_get.error)) {
				print("There was an error retrieving single score: " + hs_get.error);
				actionText.text = "COULD\nNOT\nLOAD";
			}		
			else {
				string newString = hs_get.text;
				if(newString != string.Empty) {
					// The reply is used only if whichHit still equals the number this request was
					// made with, so a reply for a different choice is dropped.
					if(whichHit == whichNumber) {
						leaderString = newString;
						upAndDown[1].renderer.material.SetColor("_EmisColor", Color.white);
						upAndDownCount = 0;
						// A fresh reply always resets the view to the top, offset 0.
						CreateTexts(0);
						actionText.text = string.Empty;
					}
				}
				else
					actionText.text = "COULD\nNOT\nLOAD";
			}
			// After any finished request, error or not, the Down arrow takes its active look.
			upAndDown[1].GetComponent<SpriteRenderer>().color = Color.white;
			upAndDown[1].GetComponent<SpriteRenderer>().sprite = hitTextures[0];
		}
	}

	/// <summary>
	/// The reply has the player's entry before '~' and the leader entries after it. The entries are
	/// split on '/' into fields split on '|', with the name at field 1 and the score at field 2.
	/// Row 0 is the player; rows 1 to 8 show leaders from index whichRow on.
	/// </summary>
	public virtual void CreateTexts(int whichRow) {
		string[] leaderSplitBoard = leaderString.Split('~');
		string[] leaderSplit = leaderSplitBoard[1].Split('/');
		// amountOfLeaders is the count of '/' pieces, and it sets both scroll limits used in
		// Update.
		amountOfLeaders = leaderSplit.Length;
		string[] leaderSplitPlayers = leaderSplitBoard[0].Split ('|');


		//Show the player's highscore and position
		if(leaderSplitPlayers[0] == "Ban") {
			leaderRank[0].GetComponent<TextMesh>().text = leaderSplitPlayers[0];
		} else if(leaderSplitPlayers[0] == "None") {
			leaderRank[0].GetComponent<TextMesh>().text = leaderSplitPlayers[0];
		} else {
			// OrdinalNumber parses its input as an int, so it is only given the rank after "Ban"
			// and "None" have been ruled out.
			leaderRank[0].GetComponent<TextMesh>().text = OrdinalNumber(leaderSplitPlayers[0]);
			playersRank = int.Parse(leaderSplitPlayers[0]);
		}

		leaderName[0].GetComponent<TextMesh>().text = leaderSplitPlayers[1];
		
		int playerScore = int.Parse(leaderSplitPlayers[2]);
		leaderScore[0].GetComponent<TextMesh>().text = playerScore.ToString("n0");
	
		//Populate the other leader rows, as many as the board holds
		for (int i=0; i<8 && i + whichRow < amountOfLeaders - 1; i++) {					
			string[] leaderSplitA = leaderSplit[i + whichRow].Split('|');

			//Highlight you in the row
			if(leaderSplitPlayers[0] != "Ban" && leaderSplitPlayers[0] != "None"
			   && (i + 1 + whichRow) == int.Parse(leaderSplitPlayers[0])) {
				// The "You" bar moves in z only, to line up with the row whose shown rank equals
				// the player's rank.
				rowYou.transform.position = new Vector3(rowYou.transform.position.x,
			                                             rowYou.transform.position.y,
			                                             leaderRank[i+1].transform.position.z);
			}

			// The shown rank comes from the position in the list (i + 1 + whichRow), not from the
			// entry's first field.
			leaderRank[i+1].GetComponent<TextMesh>().text = OrdinalNumber((i + 1 + whichRow) + string.Empty);
			leaderName[i+1].GetComponent<TextMesh>().text = leaderSplitA[1];
			
			//Check colours
			if((i + 1 + whichRow) == 1) {
				leaderRank[i+1].GetComponent<TextMesh>().color = leaderFontColours[0];
				leaderName[i+1].GetComponent<TextMesh>().color = leaderFontColours[0];
				leaderScore[i+1].GetComponent<TextMesh>().color = leaderFontColours[0];
			}
			else if((i + 1 + whichRow) == 2) {
				leaderRank[i+1].GetComponent<TextMesh>().color = leaderFontColours[1];
				leaderName[i+1].GetComponent<TextMesh>().color = leaderFontColours[1];
				leaderScore[i+1].GetComponent<TextMesh>().color = leaderFontColours[1];
			}
			else if((i + 1 + whichRow) == 3) {
				leaderRank[i+1].GetComponent<TextMesh>().color = leaderFontColours[2];
				leaderName[i+1].GetComponent<TextMesh>().color = leaderFontColours[2];
				leaderScore[i+1].GetComponent<TextMesh>().color = leaderFontColours[2];
			}
			else {
				leaderRank[i+1].GetComponent<TextMesh>().color = leaderFontColours[3];
				leaderName[i+1].GetComponent<TextMesh>().color = leaderFontColours[3];
				leaderScore[i+1].GetComponent<TextMesh>().color = leaderFontColours[3];
			}

			
			int rowScore = int.Parse(leaderSplitA[2]);
			leaderScore[i+1].GetComponent<TextMesh>().text = rowScore.ToString("n0");

			// Arrow looks are updated here only inside the loop, so they change only when at least
			// one leader row is drawn.
			if(upAndDownCount == 0) {
				upAndDown[0].GetComponent<SpriteRenderer>().color = GetComponent<SpriteRenderer>().color;
				upAndDown[0].GetComponent<SpriteRenderer>().sprite = hitTextures[1];
			}
			if(upAndDownCount >= amountOfLeaders - 9) {
				upAndDown[1].GetComponent<SpriteRenderer>().color = GetComponent<SpriteRenderer>().color;
				upAndDown[1].GetComponent<SpriteRenderer>().sprite = hitTextures[1];
			}
		}
	}

	//Rank as an ordinal: 1st, 2nd, 3rd, 4th, 11th, 12th, 13th, 21st, 101st, 111th
	public virtual string OrdinalNumber(string number) {
		// Checking 11 to 13 first makes 111 read "111th" and not "111st"; a negative n gives
		// negative remainders and falls through to "th".
		int n = int.Parse(number);
		if(n % 100 >= 11 && n % 100 <= 13)
			return number + "th";
		if(n % 10 == 1)
			return number + "st";
		if(n % 10 == 2)
			return number + "nd";
		if(n % 10 == 3)
			return number + "rd";
		return number + "th";
	}

	public virtual void ClearTexts() {
		// Clears all nine rows, the player row plus eight leader rows, so each of the three arrays
		// needs at least nine entries.
		for (int i=0; i<9; i++) {
			leaderRank[i].GetComponent<TextMesh>().text = string.Empty;
			leaderName[i].GetComponent<TextMesh>().text = string.Empty;
			leaderScore[i].GetComponent<TextMesh>().text = string.Empty;
		}
	}
	
	public virtual void ClearButtonTextures() {

	}

	/// <summary>
	/// Sends the stored name, ID and highscore. A reply of exactly "succeed" clears UpdateOnline
	/// and reloads the scores; any other reply sets UpdateOnline to 1 and shows the error text. A
	/// network error leaves the flag unchanged.
	/// </summary>
	public virtual IEnumerator UpdatePlayer() {
		string updatePlayerURL = "http://games.example/smallgamesroot/billybob/updateplayer.php?";
		string n = PlayerPrefs.GetString("PlayerName", "None");
		int id = PlayerPrefs.GetInt("PlayerID");
		int t = PlayerPrefs.GetInt("PlayerHighscore");
		string sk = "YOUR_UPDATE_PLAYER_SECRET_KEY";
		// The hash parts include the ID in a fixed order that must match the query below.
		string tempToEncrypt = n + "ok99" + id + "dsf4" + t + "ss2" + sk + "sdd33" ;
		string md = md5functions.Md5Sum(tempToEncrypt);	
		
		string playerURLSetup = updatePlayerURL + "n=" + WWW.EscapeURL(n) + "&id=" + id+ "&t=" + t + "&sk=" + sk + "&md=" + md;
		print(updatePlayerURL);
		WWW playerURLGet = new WWW (playerURLSetup);
		yield return playerURLGet;		
		
		//Error Updating Player
		if(!string.IsNullOrEmpty(playerURLGet.error)) {
			print("There was an error retrieving single score: " + playerURLGet.error);
		}
		else {
			string newString = playerURLGet.text;
			if(newString == "succeed") {
				PlayerPrefs.SetInt("UpdateOnline", 0);
				print("succeeded");
				StartCoroutine(GetScore("http://games.example/smallgamesroot/billybob/getLargeSingleLeader.php?", 0));
			}
			else {
				print ("we");
				PlayerPrefs.SetInt("UpdateOnline", 1);
				actionText.text = "COULD\nNOT\nLOAD";
			}
		}
	}
}
