using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class MenuTests
{
    [Fact]
    public void SoundAndMusicSwitchesFlipPrefsLabelsAndSound()
    {
        string prefs = Path.GetTempFileName();
        Game.Start(prefs);
        Lines("");
        Assert.Equal("SOUND \n ON", Text("SoundLabel"));
        Assert.Equal("MUSIC \n ON", Text("MusicLabel"));
        Assert.True(SoundManager.instance.musicSource.isPlaying);

        Lines("Sound", "Music");
        Assert.Equal("SOUND \n OFF", Text("SoundLabel"));
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        Assert.Equal("MUSIC \n OFF", Text("MusicLabel"));
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
        Assert.Equal("music off: theme", Engine.log.Last());
        // the Music click, after Sound went off, made no sound
        Assert.Equal(1, Engine.log.Count(line => line == "sound: click"));

        Lines("Music");
        Assert.Equal("MUSIC \n ON", Text("MusicLabel"));
        Assert.Equal("music on: theme", Engine.log.Last());

        Game.Start(prefs);
        Assert.Equal("SOUND \n OFF", Text("SoundLabel"));
        File.Delete(prefs);
    }
}
