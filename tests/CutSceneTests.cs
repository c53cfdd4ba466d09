using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CutSceneTests
{
    // What the example's cutscene shows and plays from the first line on, at the cutscene's time.
    static readonly (float time, string what)[] Playback =
    {
        (1f, "show Where are we?"), (1f, "voice voice_1a volume 0.8 pan -0.5"), (2.2f, "voice voice_1b volume 0.8 pan -0.5"),
        (4f, "hide"), (5f, "show Somewhere below the castle."), (5f, "voice voice_2 volume 0.8 pan 0"),
        (8f, "hide"), (8f, "show Then we climb."), (8f, "voice voice_3 volume 0.8 pan 0.5"), (10.5f, "hide")
    };

    readonly CutSceneController cutscene;

    public CutSceneTests()
    {
        Engine.NewScene();
        SceneManager.isEditMode = false;
        SaveData.VolVoice = 0.8f;
        cutscene = Program.CutScene();
    }

    static void AssertEvents(List<(float time, string what)> events, params (float time, string what)[] expected)
    {
        Assert.Equal(expected.Select(e => e.what), events.Select(e => e.what));
        for (var i = 0; i < expected.Length; i++)
            Assert.InRange(events[i].time, expected[i].time - 0.1f, expected[i].time + 0.1f);
    }

    [Fact]
    public void PlaybackShowsEachLineAtItsTimeWithItsVoice()
    {
        cutscene.gameObject.SetActive(true);
        AssertEvents(Program.Run(cutscene, 11f), Playback);
    }

    [Fact]
    public void PlaybackWaitsForTheCutscenesStateOrTakesTheAnimatorsOwn()
    {
        var intro = cutscene.animator.clip;
        cutscene.animator.clip = new AnimationClip { name = "Idle", length = 30f };
        cutscene.gameObject.SetActive(true);
        Assert.Empty(Program.Run(cutscene, 2f));
        cutscene.animator.clip = intro;
        Assert.Equal("show Where are we?", Program.Run(cutscene, 0.5f)[0].what);

        var withoutClip = Program.CutScene();
        withoutClip.cutsceneManager.animationClip = null;
        withoutClip.gameObject.SetActive(true);
        AssertEvents(Program.Run(withoutClip, 1.5f), Playback.Take(2).ToArray());
        AssertEvents(Program.Run(withoutClip, 0.5f, withoutClip.Skip_FF), Playback.Skip(4).Take(2).ToArray());
    }

    [Fact]
    public void EscapePausesAndResumesTheAnimatorAndTheVoice()
    {
        cutscene.gameObject.SetActive(true);
        Program.Run(cutscene, 1.5f);
        Engine.Frame(Program.FrameTime, KeyCode.Escape);
        var voiceTime = cutscene.audio.time;
        Assert.Empty(Program.Run(cutscene, 3f));
        Assert.Equal(0f, cutscene.animator.speed);
        Assert.False(cutscene.audio.isPlaying);
        Assert.Equal(voiceTime, cutscene.audio.time);
        Assert.True(cutscene.indicateUI.gameObject.activeSelf);
        Assert.Equal("menu_stop", cutscene.indicateUI.spriteName);
        Assert.True(cutscene.skipPanel.gameObject.activeSelf);
        Assert.True(cutscene.skipPanel.alpha >= 1f);

        Engine.Frame(Program.FrameTime, KeyCode.Escape);
        Assert.Equal(1f, cutscene.animator.speed);
        Assert.True(cutscene.audio.isPlaying);
        Assert.Equal(voiceTime + Program.FrameTime, cutscene.audio.time, 4);
        Assert.Equal("menu_play", cutscene.indicateUI.spriteName);
        Assert.False(cutscene.skipPanel.gameObject.activeSelf);
        AssertEvents(Program.Run(cutscene, 3f), Playback.Skip(2).Take(2).ToArray());
    }

    [Fact]
    public void PauseRules()
    {
        SceneManager.isEditMode = true;
        cutscene.gameObject.SetActive(true);
        cutscene.exitButton.gameObject.SetActive(false);
        Program.Run(cutscene, 1.5f);
        Engine.ApplicationPause(false);
        Assert.Equal(1f, cutscene.animator.speed);
        Engine.ApplicationPause(true);
        Assert.Equal(0f, cutscene.animator.speed);
        Assert.False(cutscene.audio.isPlaying);
        Assert.True(cutscene.exitButton.gameObject.activeSelf);
        Engine.Frame(Program.FrameTime, KeyCode.Escape);
        Assert.False(cutscene.gameObject.activeSelf);

        SceneManager.isEditMode = false;
        var noLines = Program.CutScene();
        noLines.cutsceneManager.dialogueElement = new CutSceneManager.DialogueElement[0];
        noLines.gameObject.SetActive(true);
        Engine.Frame(Program.FrameTime, KeyCode.Escape);
        Assert.Equal(1f, noLines.animator.speed);
        Assert.False(noLines.indicateUI.gameObject.activeSelf);
        Assert.False(noLines.exitButton.gameObject.activeSelf);
        noLines.Skip_FF();
        Assert.False(noLines.gameObject.activeSelf);
    }

    [Fact]
    public void FastForwardAndRewindStepThroughTheLines()
    {
        cutscene.gameObject.SetActive(true);
        Engine.Frame(Program.FrameTime);
        AssertEvents(Program.Run(cutscene, 0.5f, cutscene.Skip_FF), Playback.Take(2).ToArray());
        AssertEvents(Program.Run(cutscene, 0.5f, cutscene.Skip_FF), Playback.Skip(4).Take(2).ToArray());
        AssertEvents(Program.Run(cutscene, 0.5f, cutscene.Skip_FR), Playback.Take(2).ToArray());
        AssertEvents(Program.Run(cutscene, 1.5f, cutscene.Skip_FR), new[] { (0f, "hide") }.Concat(Playback.Take(2)).ToArray());
        cutscene.Skip_FF();
        AssertEvents(Program.Run(cutscene, 0.5f, cutscene.Skip_FF), Playback.Skip(7).Take(2).ToArray());
        cutscene.Skip_FF();
        Assert.False(cutscene.gameObject.activeSelf);
    }

    [Fact]
    public void FastForwardBeforeTheFirstLineShowsEachLineOnce()
    {
        cutscene.gameObject.SetActive(true);
        Program.Run(cutscene, 0.5f);
        AssertEvents(Program.Run(cutscene, 11f, cutscene.Skip_FF), Playback);
    }

    [Fact]
    public void RewindBetweenTwoLinesShowsEachLineOnce()
    {
        cutscene.gameObject.SetActive(true);
        Program.Run(cutscene, 4.5f);
        AssertEvents(Program.Run(cutscene, 11f, cutscene.Skip_FR), Playback);
    }

    [Fact]
    public void ExitStopsTheVoiceHidesEverythingAndDeactivates()
    {
        cutscene.gameObject.SetActive(true);
        Program.Run(cutscene, 5.5f);
        cutscene.Skip_Exit();
        Assert.False(cutscene.audio.isPlaying);
        Assert.False(cutscene.playPanel.gameObject.activeSelf);
        Assert.False(cutscene.skipPanel.gameObject.activeSelf);
        Assert.Equal(0f, cutscene.localize.GetComponent<UILabel>().alpha);
        Assert.Equal(11.5f, AnimatorTime(cutscene), 3);
        Assert.False(cutscene.gameObject.activeSelf);
        Assert.Empty(Program.Run(cutscene, 1f));

        var lateLastLine = Program.CutScene();
        lateLastLine.cutsceneManager.dialogueElement[2].startTime = 11.8f;
        lateLastLine.gameObject.SetActive(true);
        Program.Run(lateLastLine, 0.5f);
        lateLastLine.Skip_Exit();
        Assert.Equal(11.9f, AnimatorTime(lateLastLine), 3);
    }

    static float AnimatorTime(CutSceneController cutscene)
    {
        var state = cutscene.animator.GetCurrentAnimatorStateInfo(0);
        return state.normalizedTime * state.length;
    }
}
