/*
 * Binds the UISlider on this object to SaveData.bgmVolume, echoes it in a label, and saves it with
 * ES2 once the component is disabled.
 */
using UnityEngine;

public class BgmValueChange : MonoBehaviour
{

    UISlider uiSlider;
    public UILabel uilabel;

    void Awake()
    {
        uiSlider = transform.GetComponent<UISlider>();
        uiSlider.value = SaveData.bgmVolume;
        uilabel.text = SaveData.bgmVolume.ToString();
    }

    public void OnBgmValueChange()
    {
        SaveData.bgmVolume = uiSlider.value;
        // A slider value of 0.5 displays as "50%".
        uilabel.text = (SaveData.bgmVolume * 100f).ToString() + "%";
    }

    void OnDisable()
    {
        ES2.Save(SaveData.bgmVolume, "savedata.txt?tag=OptionBGM");
    }
}
