/*
 * Binds the UISlider on this object to SaveData.sfxVolume, plays a sample clip at the new volume
 * on each change, and saves the value with ES2 once disabled.
 */
using UnityEngine;

public class SfxValueChange : MonoBehaviour
{

    UISlider uiSlider;
    public UILabel uilabel;
    public AudioClip sfxClip;

    void Awake()
    {
        uiSlider = transform.GetComponent<UISlider>();
        uiSlider.value = SaveData.sfxVolume;
        uilabel.text = SaveData.sfxVolume.ToString();
    }

    public void OnSfxValueChange()
    {
        SaveData.sfxVolume = uiSlider.value;
        uilabel.text = (SaveData.sfxVolume * 100f).ToString() + "%";

        // Pitch 1 leaves the sample's pitch unchanged.
        NGUITools.PlaySound(sfxClip, SaveData.sfxVolume, 1f);
    }

    void OnDisable()
    {
        ES2.Save(SaveData.sfxVolume, "savedata.txt?tag=OptionSFX");
    }
}
