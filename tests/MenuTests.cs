/*
 * Drives the menu through Play's scripted commands (press, release, move, click, wait) and reads
 * the scene back through Play's static lookups Find, Get, Tagged and CameraAt. Each test owns a
 * fresh Play in a using declaration, so its scene is disposed when the test ends. The tests cover
 * a button's tint and its cancelling, the fade to a button's screen, the settings toggles kept in
 * PlayerPrefs, and the opening that ends in a new game.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class MenuTests
{
    [Fact]
    public void TypeZeroButtonTintsFadesToItsScreenAndLocksInputMeanwhile()
    {
        using var play = new Play();
        var menu = Tagged<MenuSystem>("Menu");
        var button = Get<SpriteRenderer>("PlayButton");
        play.Do("press PlayButton");
        // While the button is held, it shows sprite Button1 with a tint from buttonTextureColours,
        // and its child Text takes buttonTextColours[1].
        Assert.Equal("Button1", button.sprite.name);
        Assert.Contains(button.color, menu.buttonTextureColours);
        Assert.Equal(menu.buttonTextColours[1], Find("PlayButton").transform.Find("Text").GetComponent<TextMesh>().color);

        // The SettingsButton click lands during the fade. The later asserts show it changes
        // nothing, because the camera still ends on PlayButton's screen.
        play.Do("release", "click SettingsButton", "wait 0.5");
        // Half a second in, the camera still stands at y 12. After 1.1 seconds in all it has
        // reached (0, -12, -10).
        Assert.Equal(12, CameraAt.y);
        play.Do("wait 0.6");
        Assert.Equal(new Vector3(0, -12, -10), CameraAt);
        Assert.Equal(Color.white, button.color);
        Assert.Null(GameObject.FindGameObjectWithTag("Music"));
    }

    [Fact]
    public void DraggingOffAPressedButtonCancelsIt()
    {
        using var play = new Play();
        // Dragging onto another button and releasing there clicks neither. No fade starts within
        // 2.5 seconds, and PlayButton goes back to Button0 and white.
        play.Do("press PlayButton", "move SettingsButton", "release", "wait 2.5");
        Assert.Equal(12, CameraAt.y);
        Assert.Equal("Button0", Get<SpriteRenderer>("PlayButton").sprite.name);
        Assert.Equal(Color.white, Get<SpriteRenderer>("PlayButton").color);
    }

    [Fact]
    public void SettingsPanelTogglesMusicAndSound()
    {
        using var play = new Play();
        var music = Camera.main.GetComponent<AudioSource>();
        play.Do("wait 0.1");
        Assert.Equal(0.5f, music.volume);

        play.Do("click SettingsButton");
        Assert.Equal(Get<SpriteRenderer>("SettingsButton").color, Get<SpriteRenderer>("SettingsPanel(Clone)").color);
        play.Do("click Music");
        // A stored Music of 1 goes with volume 0, and the second click stores 0 with full volume.
        Assert.Equal((0f, 1), (music.volume, PlayerPrefs.GetInt("Music")));
        play.Do("click Music");
        Assert.Equal((1f, 0), (music.volume, PlayerPrefs.GetInt("Music")));

        // playedAtPoint is a running count, so the asserts compare against this snapshot. Turning
        // Sound off plays nothing, and turning it back on plays exactly one sound.
        int sounds = AudioSource.playedAtPoint;
        play.Do("click Sound");
        Assert.Equal((1, sounds), (PlayerPrefs.GetInt("Sound"), AudioSource.playedAtPoint));
        play.Do("click Sound");
        Assert.Equal((0, sounds + 1), (PlayerPrefs.GetInt("Sound"), AudioSource.playedAtPoint));

        play.Do("click SettingsButton");
        Assert.Null(Find("SettingsPanel(Clone)"));
    }

    static void AssertNewGame(AudioSource music)
    {
        Assert.Equal("GameMusic", music.clip.name);
        Assert.Equal(0, CameraAt.y);
        Assert.Equal(0, Find("Platforms").transform.position.y);
        Assert.True(Tagged<PlayerController>("Player").playingGame);
        Assert.All(new[] { "Bkground", "MidGround", "Foreground2" }, tag => Assert.True(Tagged<BackgroundScroll>(tag).isScrolling));
        Assert.Empty(new[] { "Guard", "Object" }.SelectMany(GameObject.FindGameObjectsWithTag));
    }

    [Fact]
    public void OpeningPlaysThenAClickFadesIntoANewGame()
    {
        using var play = new Play();
        var music = Camera.main.GetComponent<AudioSource>();
        var rock = Tagged<ObjectSpawn>("ObjectSpawner").lane0Prefabs[0];
        Object.Instantiate(rock, new Vector3(5, 0, 0), Quaternion.identity);
        var back = Tagged<BackgroundScroll>("Bkground");
        // A leftover rock at x 5 and a scroll of 0.3 give the new game something to reset.
        // Afterwards no Object-tagged item is left and scroll.x ends between 0.05 and 0.051.
        back.scroll.x = 0.3f;

        play.Do("click PlayButton", "wait 2.1");
        Assert.Equal("OpeningMusic", music.clip.name);
        Assert.Equal(-12, CameraAt.y);
        Assert.True(Get<Animate>("Opening").loop);
        play.Do("click Opening", "wait 1.1");
        AssertNewGame(music);
        Assert.InRange(back.scroll.x, 0.05f, 0.051f);
    }

    [Fact]
    public void OpeningLeftToItsEndFadesIntoANewGame()
    {
        using var play = new Play();
        // With no click, six seconds of the opening are enough to reach the same new-game state.
        play.Do("click PlayButton", "wait 6");
        AssertNewGame(Camera.main.GetComponent<AudioSource>());
    }
}
