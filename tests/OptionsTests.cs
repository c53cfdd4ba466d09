using System.IO;
using UnityEngine;
using Xunit;

// The stand-in keeps the engine's state in statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class OptionsTests
{
    public OptionsTests()
    {
        Engine.NewScene();
        File.Delete("savedata.txt");
    }

    [Fact]
    public void BgmSliderShowsChangesAndSavesTheLevel()
    {
        SaveData.bgmVolume = 0.7f;
        var option = Program.BgmOption();
        option.gameObject.SetActive(true);
        var slider = option.GetComponent<UISlider>();
        Assert.Equal(0.7f, slider.value);
        Assert.Equal("0.7", option.uilabel.text);

        slider.value = 0.5f;
        option.OnBgmValueChange();
        Assert.Equal(0.5f, SaveData.bgmVolume);
        Assert.Equal("50%", option.uilabel.text);

        option.gameObject.SetActive(false);
        Assert.Equal(new[] { "OptionBGM=0.5" }, File.ReadAllLines("savedata.txt"));
    }

    [Fact]
    public void SfxSliderPlaysTheSampleAndSavesBesideTheBgmLevel()
    {
        SaveData.bgmVolume = 0.5f;
        var bgm = Program.BgmOption();
        bgm.gameObject.SetActive(true);
        bgm.gameObject.SetActive(false);

        SaveData.sfxVolume = 0.7f;
        var option = Program.SfxOption();
        option.gameObject.SetActive(true);
        Assert.Equal("0.7", option.uilabel.text);
        option.GetComponent<UISlider>().value = 0.5f;
        option.OnSfxValueChange();
        Assert.Equal(0.5f, SaveData.sfxVolume);
        Assert.Equal("50%", option.uilabel.text);
        Assert.Same(option.sfxClip, NGUITools.soundSource.clip);
        Assert.Equal(0.5f, NGUITools.soundSource.volume);
        Assert.True(NGUITools.soundSource.isPlaying);

        option.gameObject.SetActive(false);
        Assert.Equal(new[] { "OptionBGM=0.5", "OptionSFX=0.5" }, File.ReadAllLines("savedata.txt"));
    }
}
