using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    [Fact]
    public void Start()
    {
        PlayerPrefs.SetInt("Money", 70);
        Engine.scenes = Scenes.build;
        SceneManager.LoadScene(1);
        Engine.Frame();
        MainManager main = MainManager.Instance;

        Assert.Equal("MainMenu", main.currentScreen.name);
        Assert.True(SoundManager.Instance.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(SoundManager.Instance.musicMenu, SoundManager.Instance.GetComponent<AudioSource>().clip);
        Assert.Equal(main.posMM.position, main.mainCamera.position);
        Assert.Equal(0, LocationsManager.Instance.displayedLocation);
        Assert.True(LocationsManager.Instance.locations[0].activeSelf);
        Assert.Equal(70, main.money);
    }
}
