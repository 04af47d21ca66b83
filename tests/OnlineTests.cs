/*
 * Tests registration, the leaderboard, name changes and the resending of a failed update against
 * the shared Server fixture. Registered polls until FirstLoadPlayer stops loading. OpenBoard
 * clicks ScoresButton and polls until the Action text is empty. Prefs are seeded through Play's
 * prefs argument, and a second Play on the first one's dataPath starts with what the first saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class OnlineTests : IClassFixture<Server>
{
    /// <summary>
    /// The text the Action label shows when a board request fails.
    /// </summary>
    const string CouldNotLoad = "COULD\nNOT\nLOAD";
    readonly Server server;
    public OnlineTests(Server server) => this.server = server;

    static void Registered() => Until(() => !Tagged<FirstLoadPlayer>("Menu").loading);

    static void OpenBoard(Play play)
    {
        play.Do("click ScoresButton");
        Until(() => Text("Action") == "");
    }

    [Fact]
    public void FirstLaunchRegistersARandomNameAndCountsTheInstallOnce()
    {
        string path;
        int id;
        using (var play = new Play())
        {
            path = play.dataPath;
            Assert.Equal(0, PlayerPrefs.GetInt("CallAd"));
            Registered();
            id = PlayerPrefs.GetInt("PlayerID");
            string name = PlayerPrefs.GetString("PlayerName");
            Assert.Contains(name, Tagged<FirstLoadPlayer>("Menu").randomStartNames);
            // The part after the first '|' begins with this player's row: the name with 0 points,
            // closed by '~'.
            Assert.StartsWith(name + "|0~", Server.Get("getLargeSingleLeader.php?id=" + id).Split('|', 2)[1]);
            play.Do("wait 5.1");
            Until(() => PlayerPrefs.GetInt("NewPlayer") == 1);
            // CallAd is 0 at launch and reads 1 only once NewPlayer has been set after the wait.
            Assert.Equal(1, PlayerPrefs.GetInt("CallAd"));
        }
        using (var again = new Play(path))
        {
            Assert.False(Tagged<FirstLoadPlayer>("Menu").loading);
            Assert.Equal(id, PlayerPrefs.GetInt("PlayerID"));
        }
    }

    [Fact]
    public void LeaderboardShowsYourRankAndEightRowsThatScrollAndJumpToYou()
    {
        using var play = new Play();
        Registered();
        OpenBoard(play);
        var board = Get<Leaderboard>("Leaderboard(Clone)");
        // Row 0 holds the player's own rank. Rows 1 to 8 are the visible window, and points are
        // written with separators, as in 9,120.
        string yours = Text("Rank0");
        Assert.Equal((PlayerPrefs.GetString("PlayerName"), "0"), (Text("Name0"), Text("Points0")));
        Assert.Equal(("1st", "ROCKY", "9,120"), (Text("Rank1"), Text("Name1"), Text("Points1")));
        Assert.Equal(("2nd", "3rd", "8th"), (Text("Rank2"), Text("Rank3"), Text("Rank8")));
        // Rows 1, 2 and 3 take the first three leaderFontColours, and row 4 takes the fourth.
        Assert.Equal(board.leaderFontColours[0], Get<TextMesh>("Points1").color);
        Assert.Equal(board.leaderFontColours[1], Get<TextMesh>("Name2").color);
        Assert.Equal(board.leaderFontColours[2], Get<TextMesh>("Rank3").color);
        Assert.Equal(board.leaderFontColours[3], Get<TextMesh>("Rank4").color);

        play.Do("click Down");
        Assert.Equal("2nd", Text("Rank1"));
        // Each row of the reply ends with '/', so the count is the number of parts minus one. For
        // example, "1|ROCKY|20/2|KID|10/" splits into three parts, giving 2.
        int players = Server.Get("getLargeSingleLeader.php?id=0").Split('/').Length - 1;
        play.Do("press Down", "wait 2", "release");
        Assert.Equal(board.OrdinalNumber(players.ToString()), Text("Rank8"));
        play.Do("press Up", "wait 2", "release");
        Assert.Equal("1st", Text("Rank1"));
        // You scrolls the window so the player's rank is among rows 1 to 8 and the window no
        // longer starts at 1st.
        play.Do("click You");
        Assert.Contains(yours, Enumerable.Range(1, 8).Select(row => Text("Rank" + row)));
        Assert.NotEqual("1st", Text("Rank1"));
    }

    [Fact]
    public void RanksReadAsOrdinals()
    {
        using var play = new Play(prefs: () => PlayerPrefs.SetInt("PlayerID", 1));
        var ordinal = Tagged<MenuSystem>("Menu").spawnedObject[1].GetComponent<Leaderboard>();
        // Numbers ending in 11, 12 or 13 take th, as in 111th. Otherwise the last digit picks st,
        // nd or rd, as in 21st and 101st.
        Assert.Equal(new[] { "1st", "2nd", "3rd", "4th", "11th", "12th", "13th", "21st", "22nd", "101st", "111th" },
            System.Array.ConvertAll(new[] { "1", "2", "3", "4", "11", "12", "13", "21", "22", "101", "111" }, ordinal.OrdinalNumber));
    }

    [Fact]
    public void WithoutAnIdTheBoardCouldNotLoadAndRegisters()
    {
        server.Stop();
        using var play = new Play();
        Registered();
        server.Start();
        play.Do("click ScoresButton");
        // Registration failed, so there is no id and the board fails at once. PlayerID appears
        // later, once the restarted server answers.
        Assert.Equal(CouldNotLoad, Text("Action"));
        Until(() => PlayerPrefs.HasKey("PlayerID"));
    }

    [Fact]
    public void WithTheServerUnreachableTheBoardCouldNotLoad()
    {
        server.Stop();
        try
        {
            using var play = new Play(prefs: () => PlayerPrefs.SetInt("PlayerID", 3));
            play.Do("click ScoresButton");
            Until(() => Text("Action") == CouldNotLoad);
        }
        finally { server.Start(); }
    }

    [Fact]
    public void AReplyThatIsNoIdEndsTheRegistrationAndAShortBoardShowsItsRows()
    {
        // The registration reply is not a number. The board reply puts the player's row before '~'
        // and two rows after it, each ended by '/'.
        server.Answer(("firstplayerload.php", "Too many players"), ("getLargeSingleLeader.php", "2|KID|10~1|ROCKY|20/2|KID|10/"));
        try
        {
            using (var play = new Play())
            {
                Registered();
                Assert.False(PlayerPrefs.HasKey("PlayerID"));
            }
            using var again = new Play(prefs: () => PlayerPrefs.SetInt("PlayerID", 2));
            OpenBoard(again);
            again.Do("click You");
            // With only two rows, row 2 shows KID at 2nd and row 3 stays empty.
            Assert.Equal(("2nd", "KID", "10", ""), (Text("Rank2"), Text("Name2"), Text("Points2"), Text("Rank3")));
        }
        finally { server.Stop(); server.Start(); }
    }

    [Fact]
    public void ChangedNameKeepsSevenLettersAndUpdatesTheServerAndAnEmptyOneKeepsTheOld()
    {
        using var play = new Play();
        Registered();
        OpenBoard(play);
        play.Do("click ChangeName");
        Assert.Equal(PlayerPrefs.GetString("PlayerName"), iPhoneKeyboard.current.text);
        play.Do("type GOATZILLA");
        // The label keeps seven letters, so GOATZILLA shows as GOATZIL.
        Assert.Equal("GOATZIL", Text("PlayerName"));
        play.Do("done");
        Assert.Equal("GOATZIL", PlayerPrefs.GetString("PlayerName"));
        Until(() => Text("Name0") == "GOATZIL");
        Assert.Equal(0, PlayerPrefs.GetInt("UpdateOnline"));

        // Finishing with an empty name keeps the old one in both prefs and label.
        play.Do("click ChangeName", "type", "done");
        Assert.Equal(("GOATZIL", "GOATZIL"), (PlayerPrefs.GetString("PlayerName"), Text("PlayerName")));
    }

    [Fact]
    public void AFailedUpdateIsSentAgainAtTheNextStart()
    {
        string path;
        using (var play = new Play(prefs: () => PlayerPrefs.SetInt("PlayerID", 999)))
        {
            path = play.dataPath;
            OpenBoard(play);
            // Id 999 gives the rank None, and the name update fails, leaving UpdateOnline at 1 and
            // the Action text at CouldNotLoad.
            Assert.Equal("None", Text("Rank0"));
            play.Do("click ChangeName", "type NEWGOAT", "done");
            Until(() => PlayerPrefs.GetInt("UpdateOnline") == 1);
            Assert.Equal(CouldNotLoad, Text("Action"));
        }
        // The next start sends the pending update for id 11, clearing UpdateOnline. The name is
        // field 1 of the player's row before '~'.
        PlayerPrefs.SetInt("PlayerID", 11);
        using (var again = new Play(path))
        {
            again.Do("click ScoresButton");
            Until(() => PlayerPrefs.GetInt("UpdateOnline") == 0);
            Assert.Equal("NEWGOAT", Server.Get("getLargeSingleLeader.php?id=11").Split('~')[0].Split('|')[1]);
        }
    }
}
