// Stand-in for NGUI, the UI library of the scripts (global namespace, as they use it), not NGUI: widgets keep the
// values that the scripts and the scene set, tweens keep their state without animating, Localization looks keys up in
// the loaded language table, and PlaySound plays on one shared AudioSource.
using System.Collections.Generic;
using UnityEngine;

public class UIRect : MonoBehaviour
{
    public float alpha = 1f;
}

public class UILabel : UIRect
{
    public string text;
}

public class UISprite : UIRect
{
    public string spriteName;
}

public class UIPanel : UIRect
{
}

public class UIButton : MonoBehaviour
{
}

public class UISlider : MonoBehaviour
{
    public float value;
}

public class UILocalize : MonoBehaviour
{
    public string key;

    // Shows the text on the label of the same object.
    public string value
    {
        set { GetComponent<UILabel>().text = value; }
    }
}

public static class Localization
{
    // The loaded language: key to text, as the game's language file gives it.
    public static Dictionary<string, string> dictionary = new Dictionary<string, string>();

    // A key that the language lacks comes back as it is.
    public static string Get(string key)
    {
        string text;
        return dictionary.TryGetValue(key, out text) ? text : key;
    }
}

public class UITweener : MonoBehaviour
{
    // 0 at the tween's start, 1 at its end.
    public float tweenFactor = 1f;
    public bool playingForward;

    public void ResetToBeginning()
    {
        tweenFactor = 0f;
    }

    public void PlayForward()
    {
        playingForward = true;
    }
}

public class TweenAlpha : UITweener
{
}

public class TweenScale : UITweener
{
}

public static class NGUITools
{
    // Where the UI sounds play, made with the first one.
    public static AudioSource soundSource;

    public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
    {
        if (soundSource == null)
            soundSource = new GameObject("UI Sound").AddComponent<AudioSource>();
        soundSource.clip = clip;
        soundSource.volume = volume;
        soundSource.pitch = pitch;
        soundSource.Play();
        return soundSource;
    }
}
