/*
 * Checks the more-games screen against the Server fixture, which IClassFixture shares across the
 * class's tests. Open fades to the screen and polls until its Loading object is gone. Icon and Row
 * find a row's parts from its button, which is named by the row's sort number. Tests that stop the
 * server or change its answer start it again in finally, so the next test finds it running.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class MoreGamesTests : IClassFixture<Server>
{
    readonly Server server;
    public MoreGamesTests(Server server) => this.server = server;

    static void Open(Play play)
    {
        play.Do("click MoreGames", "wait 1.1");
        Until(() => Find("Loading") == null);
    }

    // A row's icon and texts, found from its button (named by its sort number).
    static Transform Icon(string sort) => Find(sort).transform.parent.Find("Icon");
    /// <summary>
    /// Cost is a child of the button itself, and every other text hangs under the row's Icon.
    /// </summary>
    static TextMesh Row(string sort, string part) =>
        (part == "Cost" ? Find(sort).transform.Find(part) : Icon(sort).Find(part)).GetComponent<TextMesh>();

    [Fact]
    public void FacebookButtonsOpenThePageAndFadeToMoreGames()
    {
        using var play = new Play();
        play.Do("click FacebookPage");
        Assert.Equal("http://link.example/goat", Assert.Single(Application.openedURLs));
        play.Do("click MoreGames", "wait 1.1");
        Assert.Equal(new Vector3(0, 24, -10), CameraAt);
        Assert.NotNull(Find("MoreGamesScreen(Clone)"));
        Assert.Equal(1, PlayerPrefs.GetInt("HideAd"));
    }

    [Fact]
    public void MoreGamesListsCachesAndOpensTheCatalogue()
    {
        using var play = new Play();
        Open(play);
        Assert.Equal(new[] { "1", "2", "3", "5", "6" }, GameObject.FindGameObjectsWithTag("MoreGamesButton").Select(o => o.name));
        Assert.Equal(("Radial Champ", "FREE"), (Row("1", "Name").text, Row("1", "Cost").text));
        Assert.Equal(("FACEBOOK", "Like and follow on Facebook!"), (Row("2", "Cost").text, Row("2", "Players").text));
        Assert.Equal(("$1.99", "Free game!"), (Row("3", "Cost").text, Row("3", "Players").text));
        Until(() => Row("1", "Players").text == "0 PLAYERS TRIED IT");
        Assert.Equal(64, Icon("1").GetComponent<SpriteRenderer>().sprite.texture.width);
        // The cached line for button 1 begins with "2|Radial Champ|1|". Its icon file takes its
        // name from the leading 2, as MoreGameIcon2.png.
        Assert.StartsWith("2|Radial Champ|1|", PlayerPrefs.GetString("MoreGamesEntire1"));
        Assert.True(File.Exists(Path.Combine(play.dataPath, "MoreGameIcon2.png")));

        play.Do("click 1", "click Advert");
        Assert.Equal(new[] { "http://store.example/radial-champ", "http://www.publisher.example/games" }, Application.openedURLs);
        Assert.Equal(Get<MoreGamesManager>("MoreGamesScreen(Clone)").colourPress, Get<SpriteRenderer>("1").color);
        // Opening the store page is counted on the server, whose players text for id 2 becomes 1.
        Until(() => Server.Get("players.php?id=2") == "1 PLAYERS TRIED IT");

        var list = Find("GameList").transform;
        play.Do("press Background", "move Logo", "wait 0.1");
        Assert.InRange(list.position.y, 24.01f, 27.3f);
        // After two more seconds of holding and then the release, the list's y is compared to
        // three decimal places.
        play.Do("wait 2", "release");
        Assert.Equal(25.021308f + 2.294214f, list.position.y, 3);

        play.Do("click Close");
        Assert.Equal((new Vector3(0, 12, -10), 1), (CameraAt, PlayerPrefs.GetInt("ShowAd")));
        Assert.Null(Find("MoreGamesScreen(Clone)"));
    }

    [Fact]
    public void CachedGamesStillShowWithTheServerUnreachable()
    {
        string path;
        // The first Play fills the cache and is disposed before the server stops. The second Play,
        // on the same dataPath, can then show only what was kept.
        using (var play = new Play())
        {
            path = play.dataPath;
            Open(play);
        }
        server.Stop();
        try
        {
            using var again = new Play(path);
            Open(again);
            Assert.Equal(5, GameObject.FindGameObjectsWithTag("MoreGamesButton").Length);
            // With the server down, the players text ends as the store line instead of a count,
            // while the icon still loads from the kept file.
            Until(() => Row("1", "Players").text == "Get the game on Google Play!");
            Assert.Equal(64, Icon("1").GetComponent<SpriteRenderer>().sprite.texture.width);
        }
        finally { server.Start(); }
    }

    [Fact]
    public void AnIconThatFailsToDownloadIsNeitherKeptNorShown()
    {
        // The catalogue is answered with one row for id 2 whose icon does not download. So no
        // MoreGameIcon2.png is written, and the row keeps the sprite named Icon.
        server.Answer(("getGames.php", "2|Radial Champ|1|http://www.publisher.example/moregamesroot/icons/2.png|-|-|http://store.example/radial-champ|0|0|1~"));
        try
        {
            using var play = new Play();
            Open(play);
            Assert.False(File.Exists(Path.Combine(play.dataPath, "MoreGameIcon2.png")));
            Assert.Equal("Icon", Icon("1").GetComponent<SpriteRenderer>().sprite.name);
        }
        finally { server.Stop(); server.Start(); }
    }
}
