// The start: does Unity's part for every job of shared/JOBS.md on the stand-in. It builds the objects and fields that
// a scene would hold, activates them, drives frames, key presses and button clicks, and prints what each job gave.
// The tests build their scenes with the same methods.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    public const float FrameTime = 0.05f;

    public static void Main()
    {
        Console.WriteLine("1. BGM volume option");
        SaveData.bgmVolume = 0.7f;
        var bgm = BgmOption();
        bgm.gameObject.SetActive(true);
        Console.WriteLine($"  opened: slider {bgm.GetComponent<UISlider>().value}, label {bgm.uilabel.text}");
        bgm.GetComponent<UISlider>().value = 0.5f;
        bgm.OnBgmValueChange();
        Console.WriteLine($"  moved to 0.5: SaveData.bgmVolume {SaveData.bgmVolume}, label {bgm.uilabel.text}");
        bgm.gameObject.SetActive(false);

        Console.WriteLine("2. SFX volume option");
        var sfx = SfxOption();
        sfx.gameObject.SetActive(true);
        sfx.GetComponent<UISlider>().value = 0.25f;
        sfx.OnSfxValueChange();
        var sound = NGUITools.soundSource;
        Console.WriteLine($"  moved to 0.25: SaveData.sfxVolume {SaveData.sfxVolume}, label {sfx.uilabel.text}, played {sound.clip.name} at {sound.volume}");
        sfx.gameObject.SetActive(false);
        Console.WriteLine($"  closed: savedata.txt holds {string.Join(", ", File.ReadAllLines("savedata.txt"))}");

        Console.WriteLine("3. Cutscene playback");
        var cutscene = StartCutScene();
        Print(Run(cutscene, 11f));
        cutscene.gameObject.SetActive(false);

        Console.WriteLine("4. Cutscene pause and resume");
        cutscene = StartCutScene();
        Run(cutscene, 1.5f);
        Engine.Frame(FrameTime, KeyCode.Escape);
        Run(cutscene, 1.5f);
        PrintPause("Escape", cutscene);
        Engine.Frame(FrameTime, KeyCode.Escape);
        PrintPause("Escape again", cutscene);
        Engine.ApplicationPause(true);
        PrintPause("application paused", cutscene);
        cutscene.Skip_Play();
        PrintPause("play button", cutscene);
        SceneManager.isEditMode = true;
        Engine.Frame(FrameTime, KeyCode.Escape);
        Console.WriteLine($"  edit mode, Escape: exit button shown {cutscene.exitButton.gameObject.activeSelf}");
        Engine.Frame(FrameTime, KeyCode.Escape);
        Console.WriteLine($"  edit mode, Escape while paused: cutscene active {cutscene.gameObject.activeSelf}");
        SceneManager.isEditMode = false;

        Console.WriteLine("5. Cutscene skip forward and back");
        cutscene = StartCutScene();
        Engine.Frame(FrameTime);
        Print(Run(cutscene, 0.5f, cutscene.Skip_FF), "FF before the first line");
        Print(Run(cutscene, 0.5f, cutscene.Skip_FF), "FF");
        Print(Run(cutscene, 0.5f, cutscene.Skip_FR), "FR");
        Print(Run(cutscene, 1.5f, cutscene.Skip_FR), "FR at the first line");
        cutscene.Skip_FF();
        Print(Run(cutscene, 0.5f, cutscene.Skip_FF), "FF, FF");
        cutscene.Skip_FF();
        Console.WriteLine($"  FF on the last line: cutscene active {cutscene.gameObject.activeSelf}");

        Console.WriteLine("6. Cutscene exit");
        cutscene = StartCutScene();
        Run(cutscene, 6f);
        cutscene.Skip_Exit();
        var state = cutscene.animator.GetCurrentAnimatorStateInfo(0);
        Console.WriteLine($"  exit button: voice playing {cutscene.audio.isPlaying}, play panel {cutscene.playPanel.gameObject.activeSelf}, " +
            $"skip panel {cutscene.skipPanel.gameObject.activeSelf}, text alpha {cutscene.localize.GetComponent<UILabel>().alpha}, " +
            $"animator at {state.normalizedTime * state.length:0.00} s, cutscene active {cutscene.gameObject.activeSelf}");

        Console.WriteLine("7. Debris effect");
        var debris = Debris();
        for (var activation = 1; activation <= 2; activation++)
        {
            debris.time = 1.5f;
            debris.gameObject.SetActive(true);
            Console.WriteLine($"  activation {activation}: time {debris.time}, emission rate {debris.emissionRate:0.00}, playing {debris.isPlaying}");
            debris.gameObject.SetActive(false);
        }

        Console.WriteLine("8. Rigidbody constraints override");
        var body = new GameObject("Body").AddComponent<Rigidbody>();
        var freeze = body.gameObject.AddComponent<OverrideRigidBodyConstraints>();
        new GameObject("No Body").AddComponent<OverrideRigidBodyConstraints>();
        freeze.freezePosition.y = true;
        freeze.freezeRotation.z = true;
        Engine.Frame(FrameTime);
        Console.WriteLine($"  position y and rotation z ticked: {body.constraints}");
        freeze.freezeRotation.z = false;
        Engine.Frame(FrameTime);
        Console.WriteLine($"  rotation z cleared: {body.constraints}");

        Console.WriteLine("9, 10. 2D skinning into the collider");
        var sprite = Sprite();
        var bones = Bones();
        var mesh2d = Mesh2D(sprite.transform, bones);
        bones[1].rotation = Quaternion.Euler(0f, 0f, 90f);
        var collider = sprite.GetComponent<PolygonCollider2D>();
        Uni2DMesh2D.CopyVertices(Uni2DSkinningUtils.ApplySkinBlend(mesh2d, bones, sprite.transform), collider);
        for (var path = 0; path < collider.pathCount; path++)
            Console.WriteLine($"  bone 1 turned 90 degrees, path {path}: {string.Join(" ", collider.GetPath(path))}");

        Console.WriteLine("11. Sprite resource duplication");
        var renderMesh = sprite.spriteData.renderMesh;
        var material = sprite.spriteData.generatedMaterial;
        var colliderMesh = sprite.spriteData.meshCollidersList[0];
        Uni2DEditorResourceCopyUtils.DuplicateResources(sprite);
        Console.WriteLine($"  new render mesh {sprite.GetComponent<MeshFilter>().sharedMesh != renderMesh}, new material " +
            $"{sprite.renderer.sharedMaterial != material}, new collider mesh {sprite.GetComponent<MeshCollider>().sharedMesh != colliderMesh}");
    }

    static GameObject Inactive(string name)
    {
        var gameObject = new GameObject(name);
        gameObject.SetActive(false);
        return gameObject;
    }

    public static BgmValueChange BgmOption()
    {
        var slider = Inactive("BGM Slider");
        slider.AddComponent<UISlider>();
        var option = slider.AddComponent<BgmValueChange>();
        option.uilabel = new GameObject("BGM Label").AddComponent<UILabel>();
        return option;
    }

    public static SfxValueChange SfxOption()
    {
        var slider = Inactive("SFX Slider");
        slider.AddComponent<UISlider>();
        var option = slider.AddComponent<SfxValueChange>();
        option.uilabel = new GameObject("SFX Label").AddComponent<UILabel>();
        option.sfxClip = new AudioClip { name = "click", length = 0.3f };
        return option;
    }

    // A cutscene of three lines on a 12 s animation, its language loaded; the first line has two voice clips and the
    // second is cut short by the third.
    public static CutSceneController CutScene()
    {
        Localization.dictionary["cut_1"] = "Where are we?";
        Localization.dictionary["cut_2"] = "Somewhere below the castle.";
        Localization.dictionary["cut_3"] = "Then we climb.";
        var clip = new AnimationClip { name = "Intro", length = 12f };
        var cutscene = Inactive("CutScene").AddComponent<CutSceneController>();
        cutscene.animator = new GameObject("Actors").AddComponent<Animator>();
        cutscene.animator.clip = clip;
        cutscene.localize = new GameObject("Subtitle").AddComponent<UILocalize>();
        cutscene.localize.gameObject.AddComponent<UILabel>();
        cutscene.playPanel = new GameObject("Play Panel").AddComponent<UIPanel>();
        cutscene.skipPanel = new GameObject("Skip Panel").AddComponent<UIPanel>();
        cutscene.backgroundSprite = new GameObject("Background").AddComponent<UISprite>();
        cutscene.exitButton = new GameObject("Exit Button").AddComponent<UIButton>();
        cutscene.indicateUI = new GameObject("Indicator").AddComponent<UISprite>();
        cutscene.indicateUI.gameObject.AddComponent<TweenAlpha>();
        cutscene.indicateUI.gameObject.AddComponent<TweenScale>();
        cutscene.cutsceneManager = new GameObject("CutScene Data").AddComponent<CutSceneManager>();
        cutscene.cutsceneManager.animationClip = clip;
        cutscene.cutsceneManager.dialogueElement = new[]
        {
            Line(1f, 3f, "cut_1", -0.5f, new AudioClip { name = "voice_1a", length = 1f }, new AudioClip { name = "voice_1b", length = 0.8f }),
            Line(5f, 4f, "cut_2", 0f, new AudioClip { name = "voice_2", length = 1f }),
            Line(8f, 2.5f, "cut_3", 0.5f, new AudioClip { name = "voice_3", length = 1f })
        };
        return cutscene;
    }

    static CutSceneManager.DialogueElement Line(float startTime, float duration, string localizeKey, float pan, params AudioClip[] voice)
    {
        return new CutSceneManager.DialogueElement { startTime = startTime, duration = duration, localizeKey = localizeKey, pan = pan, voice = voice };
    }

    static CutSceneController StartCutScene()
    {
        var cutscene = CutScene();
        cutscene.gameObject.SetActive(true);
        return cutscene;
    }

    // Clicks (when given), runs frames for the given seconds and gives what the player saw and heard meanwhile, at the
    // cutscene's time: each subtitle shown or hidden and each voice clip started.
    public static List<(float time, string what)> Run(CutSceneController cutscene, float seconds, Action click = null)
    {
        var events = new List<(float time, string what)>();
        var label = cutscene.localize.GetComponent<UILabel>();
        var voice = cutscene.audio;
        var shown = label.alpha > 0f ? label.text : null;
        if (click != null)
            click();
        for (var frames = (int)Math.Round(seconds / FrameTime); frames > 0; frames--)
        {
            var state = cutscene.animator.GetCurrentAnimatorStateInfo(0);
            var time = state.normalizedTime * state.length;
            Engine.Frame(FrameTime);
            var text = label.alpha > 0f ? label.text : null;
            if (text != shown)
                events.Add((time, text == null ? "hide" : "show " + text));
            if (voice.isPlaying && voice.time <= FrameTime)
                events.Add((time, $"voice {voice.clip.name} volume {voice.volume} pan {voice.pan}"));
            shown = text;
        }
        return events;
    }

    static void Print(List<(float time, string what)> events, string after = null)
    {
        if (after != null)
            Console.WriteLine($"  {after}:");
        foreach (var e in events)
            Console.WriteLine($"    {e.time:0.00} s {e.what}");
    }

    static void PrintPause(string after, CutSceneController cutscene)
    {
        Console.WriteLine($"  {after}: animator speed {cutscene.animator.speed}, voice playing {cutscene.audio.isPlaying} at {cutscene.audio.time:0.00} s, " +
            $"indicator {cutscene.indicateUI.spriteName}, skip panel shown {cutscene.skipPanel.gameObject.activeSelf} alpha {cutscene.skipPanel.alpha:0.00}");
    }

    public static ParticleSystem Debris()
    {
        var debris = Inactive("Debris");
        var particles = debris.AddComponent<ParticleSystem>();
        debris.AddComponent<EffectDebris>();
        return particles;
    }

    // A sprite with a mesh filter, a material, a collider mesh and a 2D collider.
    public static Uni2DSprite Sprite()
    {
        var sprite = new GameObject("Sprite").AddComponent<Uni2DSprite>();
        sprite.spriteData.renderMesh = new Mesh { name = "Quad", vertices = new[] { new Vector3(0f, 0f, 0f), new Vector3(1f, 0f, 0f), new Vector3(1f, 1f, 0f) } };
        sprite.spriteData.renderMesh.SetIndices(new[] { 0, 1, 2 }, MeshTopology.Triangles, 0);
        sprite.gameObject.AddComponent<MeshFilter>().sharedMesh = sprite.spriteData.renderMesh;
        sprite.spriteData.generatedMaterial = new Material(new Shader { name = "Unlit" }) { name = "Sprite" };
        sprite.spriteData.renderMeshMaterial = sprite.spriteData.generatedMaterial;
        sprite.gameObject.AddComponent<MeshRenderer>().sharedMaterial = sprite.spriteData.generatedMaterial;
        sprite.spriteData.meshCollidersList.Add(new Mesh { name = "Collider", vertices = new[] { new Vector3(0f, 0f, 0f), new Vector3(1f, 1f, 0f) } });
        sprite.spriteData.meshColliderComponentsList.Add(sprite.gameObject.AddComponent<MeshCollider>());
        sprite.gameObject.AddComponent<PolygonCollider2D>();
        return sprite;
    }

    // Bone 0 at the origin, bone 1 two units along x.
    public static Transform[] Bones()
    {
        var bones = new[] { new GameObject("Bone 0").transform, new GameObject("Bone 1").transform };
        bones[1].position = new Vector3(2f, 0f, 0f);
        return bones;
    }

    // Two shapes bound to the bones where they stand: (1, 0) on bone 0, (3, 0) and (3, 1) on bone 1.
    public static Uni2DMesh2D Mesh2D(Transform root, Transform[] bones)
    {
        var onBone0 = new BoneWeight { boneIndex0 = 0, weight0 = 1f };
        var onBone1 = new BoneWeight { boneIndex0 = 1, weight0 = 1f };
        return new Uni2DMesh2D
        {
            bindposes = bones.Select(bone => bone.worldToLocalMatrix * root.localToWorldMatrix).ToArray(),
            shapes = new List<Uni2DMeshShape2D>
            {
                new Uni2DMeshShape2D { vertices = new[] { new Vector2(1f, 0f), new Vector2(3f, 0f) }, boneWeights = new Uni2DBoneWeight[] { onBone0, onBone1 } },
                new Uni2DMeshShape2D { vertices = new[] { new Vector2(3f, 1f) }, boneWeights = new Uni2DBoneWeight[] { onBone1 } }
            }
        };
    }
}
