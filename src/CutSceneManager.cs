using UnityEngine;

/// <summary>
/// Holds a cutscene's data in the inspector: its animation and its dialogue lines.
/// </summary>
public class CutSceneManager : MonoBehaviour
{
    public AnimationClip animationClip;

    public DialogueElement[] dialogueElement = new DialogueElement[0];

    [System.Serializable]
    public class DialogueElement
    {
        // Seconds into the animation at which the line shows, and how long it stays.
        public float startTime;
        public float duration;

        public string localizeKey;

        public AudioClip[] voice;

        public float pan;
    }
}
