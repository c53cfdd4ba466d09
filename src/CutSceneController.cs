/*
 * Plays an animator-driven cut scene and shows localized subtitle lines and voice clips at the
 * times listed in the CutSceneManager's dialogue entries. Each frame, Update turns the animator's
 * layer-0 state into a play time in seconds. CutSceneStart waits for the configured clip's state
 * and then starts ShowNextLine. ShowNextLine waits for a line's start time, shows the line and
 * starts WaitForLineEnd and PlayVoices, and WaitForLineEnd advances currentDialogueNum and starts
 * ShowNextLine again. Pause sets animator speed to 0, which freezes that play time; fast-forward,
 * rewind and exit seek the animator to a line's start time and restart the chain. Coroutines are
 * started and stopped by name string, and the skip methods depend on that.
 */
using UnityEngine;
using System.Collections;

public class CutSceneController : MonoBehaviour
{
    // 애니메이터 컴포넌트를 가져온다 . 
    public Animator animator;

    public UILocalize localize;

    /// <summary>
    /// Found on the localize object in Awake; its alpha is the only thing that shows or hides the
    /// subtitle.
    /// </summary>
    UILabel dialogueLabel;

    public UIPanel playPanel;

    public UIPanel skipPanel;
    public UISprite backgroundSprite;

    /// <summary>
    /// Refreshed by Update; the skip methods read its length and nameHash, so they use the state
    /// from the latest Update.
    /// </summary>
    AnimatorStateInfo aniStateInfo;

    // 컷씬을 스킵하는 경우 전용 나감 버튼을 표시 시킨다 .

    public UIButton exitButton;

    /// <summary>
    /// Index into dialogueElement; a value equal to the array length means no further line is
    /// shown.
    /// </summary>
    int currentDialogueNum;
    /// <summary>
    /// Seconds into the current state, e.g. normalizedTime 0.25 of a 12 s state gives 3 s.
    /// </summary>
    float currentPlayTime;

    public UISprite indicateUI;

    TweenAlpha indicateUI_TweenAlpha;
    TweenScale indicateUI_TweenScale;

    /// <summary>
    /// Index of the clip being played within the current line's voice array.
    /// </summary>
    int voiceElement;

    // 스킵으로 인하여 사운드가스톱된 상황을 체크 
    bool isAudioStop;

    // 인스펙터에 노드 데이터를 입력하기 위한 선언 
    public CutSceneManager cutsceneManager;

    // 일시정지 중인지 여부 체크 
    bool isPause;

    void Awake()
    {
        dialogueLabel = localize.transform.GetComponent<UILabel>();
        // Adds the AudioSource that the audio shortcut property refers to in every other method.
        gameObject.AddComponent<AudioSource>();
        audio.loop = false;

        isAudioStop = false;



        indicateUI_TweenAlpha = indicateUI.transform.GetComponent<TweenAlpha>();
        indicateUI_TweenScale = indicateUI.transform.GetComponent<TweenScale>();
    }

    void OnEnable()
    {
        currentDialogueNum = 0;
        currentPlayTime = 0.0f;
        animator.speed = 1;

        audio.loop = false;
        isAudioStop = false;

        playPanel.gameObject.SetActive(true);

        indicateUI.gameObject.SetActive(false);
        skipPanel.gameObject.SetActive(false);


        // 나감 버튼의 표시 여부 
        if (!SceneManager.isEditMode)
        {
            exitButton.gameObject.SetActive(false);
        }

        StartCoroutine("CutSceneStart");
    }

    void Update()
    {
        aniStateInfo = animator.GetCurrentAnimatorStateInfo(0);
        currentPlayTime = aniStateInfo.normalizedTime * aniStateInfo.length;

        // Not paused: pause. Paused: exit in edit mode, otherwise resume.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (isPause)
            {
                if (SceneManager.isEditMode)
                {
                    Skip_Exit();
                }
                else
                {
                    Skip_Play();
                }
            }
            else
            {
                Skip_Stop();
            }
        }
    }



    /// <summary>
    /// Polls once per frame until the animator reports the configured clip's state, so line timing
    /// doesn't start from the previous state's time; with no clip set it stops after one frame.
    /// </summary>
    IEnumerator CutSceneStart()
    {
        while (true)
        {
            yield return null;

            if ((cutsceneManager.animationClip == null) || (aniStateInfo.IsName(cutsceneManager.animationClip.name)))
                break;
        }

        StartCoroutine("ShowNextLine");
    }

    IEnumerator ShowNextLine()
    {
        // The label stays hidden while waiting for the next line's start time.
        dialogueLabel.alpha = 0;

        yield return null;

        // Each pass of ShowNextLine handles one line; reaching the end of the array simply leaves no
        // subtitle coroutine running.
        if ((cutsceneManager.dialogueElement.Length > 0) && (currentDialogueNum < cutsceneManager.dialogueElement.Length))
        {
            // While paused, animator speed 0 keeps currentPlayTime fixed, so this wait also
            // pauses.
            while (currentPlayTime < cutsceneManager.dialogueElement[currentDialogueNum].startTime)
            {
                yield return null;
            }

            localize.key = cutsceneManager.dialogueElement[currentDialogueNum].localizeKey;
            localize.value = Localization.Get(localize.key);

            // 시작 시간이 되었을 때 처리해주는 내용 
            dialogueLabel.alpha = 1;

            voiceElement = 0;
            // The first clip of the line plays immediately; the line needs at least one voice
            // entry.
            audio.clip = cutsceneManager.dialogueElement[currentDialogueNum].voice[voiceElement];
            audio.volume = SaveData.VolVoice;
            audio.Play();

            StartCoroutine("WaitForLineEnd");
            StartCoroutine("PlayVoices");
        }
    }

    /// <summary>
    /// Ends at start plus duration or at the next line's start, whichever comes first: a line
    /// starting at 2 s lasting 5 s, followed by one at 4 s, ends at 4 s.
    /// </summary>
    IEnumerator WaitForLineEnd()
    {

        // 대사가 유효한지 체크 
        while ((currentPlayTime < cutsceneManager.dialogueElement[currentDialogueNum].startTime + cutsceneManager.dialogueElement[currentDialogueNum].duration)
            && !((currentDialogueNum < cutsceneManager.dialogueElement.Length - 1) && (currentPlayTime >= cutsceneManager.dialogueElement[currentDialogueNum + 1].startTime)))
        {
            yield return null;
        }

        currentDialogueNum++;

        // Hand back to ShowNextLine, which waits for the next line's start time.
        StartCoroutine("ShowNextLine");
    }

    IEnumerator PlayVoices()
    {
        while (true)
        {
            // With no clip assigned the loop only waits frame by frame.
            if (audio.clip != null)
            {
                // Pan follows the current line and is set again when PlayVoices restarts after
                // resume.
                audio.pan = cutsceneManager.dialogueElement[currentDialogueNum].pan;

                // Waits until playback time reaches the clip's length.
                while (audio.time < audio.clip.length)
                {
                    yield return null;
                }

                // Leaves a 0.2 s gap before the line's next clip.
                yield return new WaitForSeconds(0.2f);

                // Each further clip of the line follows the one before; the loop breaks after the last.
                if (voiceElement < cutsceneManager.dialogueElement[currentDialogueNum].voice.Length - 1)
                {
                    voiceElement++;
                    audio.clip = cutsceneManager.dialogueElement[currentDialogueNum].voice[voiceElement];
                    audio.volume = SaveData.VolVoice;
                    audio.Play();
                    continue;
                }

                break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Sending the application to the background pauses the cut scene the same way Escape does.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == true)
        {
            Skip_Stop();
        }
    }

    // 컷씬이 실행되는 도중 스킵버튼을 누를 시 처리되어야 하는 상황을 모두 처리한다 . 
    public void Skip_Stop()
    {
        if (SceneManager.isEditMode)
        {
            if (exitButton.gameObject.activeSelf == false)
            {
                exitButton.gameObject.SetActive(true);
            }
        }

        // Without dialogue lines nothing is paused and isPause stays false, so Escape keeps
        // calling this method.
        if (cutsceneManager.dialogueElement.Length > 0)
        {
            // 인디케이트 용 이미지를 켠다.
            indicateUI.gameObject.SetActive(true);

            // 애니메이션과 사운드를 멈 춘다 .
            animator.speed = 0;
            // WaitForLineEnd keeps running, but with animator speed 0 currentPlayTime stays fixed, so
            // the line does not advance.
            StopCoroutine("PlayVoices");



            if (audio.isPlaying == true)
            {
                isAudioStop = true;
                audio.Pause();
            }

            indicateUI.spriteName = "menu_stop";

            // Resetting first makes the indicator animation replay from its start on every press.
            indicateUI_TweenAlpha.ResetToBeginning();
            indicateUI_TweenScale.ResetToBeginning();

            indicateUI_TweenAlpha.PlayForward();
            indicateUI_TweenScale.PlayForward();

            isPause = true;

            // The skip panel fades in over the frozen scene.
            StartCoroutine("FadeInSkipPanel");
        }
    }

    IEnumerator FadeInSkipPanel()
    {
        skipPanel.gameObject.SetActive(true);
        backgroundSprite.gameObject.SetActive(true);


        // After 0.2 s the alpha rises by 2 × fixedDeltaTime per frame; with 0.02 that is 0.04 per
        // frame, about 25 frames to full.
        skipPanel.alpha = 0;

        yield return new WaitForSeconds(0.2f);

        while (skipPanel.alpha < 1.0f)
        {
            skipPanel.alpha += 2 * Time.fixedDeltaTime;

            yield return null;
        }
    }

    /// <summary>
    /// Reverses Skip_Stop: hides the panels, restores speed and audio, and shows the play
    /// indicator.
    /// </summary>
    public void Skip_Play()
    {
        skipPanel.gameObject.SetActive(false);
        backgroundSprite.gameObject.SetActive(false);

        // 중지되었던 부분을 다시 
        animator.speed = 1;
        // PlayVoices restarts from the top and waits for the current clip again.
        StartCoroutine("PlayVoices");

        // Only audio that was paused by Skip_Stop is restarted.
        if (isAudioStop == true)
        {
            isAudioStop = false;
            audio.volume = SaveData.VolVoice;
            audio.Play();
        }

        indicateUI.spriteName = "menu_play";

        indicateUI_TweenAlpha.ResetToBeginning();
        indicateUI_TweenScale.ResetToBeginning();

        indicateUI_TweenAlpha.PlayForward();
        indicateUI_TweenScale.PlayForward();

        isPause = false;
    }

    /// <summary>
    /// Before the first line's start it jumps to that line; otherwise it moves to the next line's
    /// start, and past the last line it exits.
    /// </summary>
    public void Skip_FF()
    {
        // All three subtitle coroutines are stopped so that only the ShowNextLine started below
        // drives the new position.
        StopCoroutine("WaitForLineEnd");
        StopCoroutine("PlayVoices");
        // A ShowNextLine still waiting for its line would show that line a second time.
        StopCoroutine("ShowNextLine");

        animator.speed = 1;

        if (cutsceneManager.dialogueElement.Length > 0)
        {
            if (currentPlayTime < cutsceneManager.dialogueElement[0].startTime)
            {
                if (cutsceneManager.animationClip == null)
                {
                    // Normalized seek position is start time over state length, e.g. a 3 s start
                    // in a 12 s state gives 0.25.
                    animator.Play(aniStateInfo.nameHash, 0, (cutsceneManager.dialogueElement[0].startTime / aniStateInfo.length));
                }
                else
                {
                    animator.Play(cutsceneManager.animationClip.name, 0, (cutsceneManager.dialogueElement[0].startTime / cutsceneManager.animationClip.length));
                }

                isAudioStop = false;
                audio.Stop();

                StartCoroutine("ShowNextLine");
            }
            else
            {
                // The index is moved on here because the line now showing is skipped.
                currentDialogueNum++;

                if (currentDialogueNum < cutsceneManager.dialogueElement.Length)
                {
                    if (cutsceneManager.animationClip == null)
                    {
                        animator.Play(aniStateInfo.nameHash, 0, (cutsceneManager.dialogueElement[currentDialogueNum].startTime / aniStateInfo.length));
                    }
                    else
                    {
                        animator.Play(cutsceneManager.animationClip.name, 0, (cutsceneManager.dialogueElement[currentDialogueNum].startTime / cutsceneManager.animationClip.length));
                    }

                    isAudioStop = false;
                    audio.Stop();

                    StartCoroutine("ShowNextLine");
                }
                else
                {
                    Skip_Exit();
                }
            }
        }
        else
        {
            // With an empty array the index becomes 1, the check fails, and it goes straight to
            // Skip_Exit.
            currentDialogueNum++;

            if (currentDialogueNum < cutsceneManager.dialogueElement.Length)
            {
                if (cutsceneManager.animationClip == null)
                {
                    animator.Play(aniStateInfo.nameHash, 0, (cutsceneManager.dialogueElement[currentDialogueNum].startTime / aniStateInfo.length));
                }
                else
                {
                    animator.Play(cutsceneManager.animationClip.name, 0, (cutsceneManager.dialogueElement[currentDialogueNum].startTime / cutsceneManager.animationClip.length));
                }
            }

            Skip_Exit();
        }
    }

    public void Skip_FR()
    {
        StopCoroutine("WaitForLineEnd");
        StopCoroutine("PlayVoices");
        // A ShowNextLine still waiting for its line would show that line a second time.
        StopCoroutine("ShowNextLine");

        if (currentDialogueNum > 0)
        {
            // WaitForLineEnd has already advanced the index once a line's time has passed, so this
            // targets the entry before the current index.
            currentDialogueNum--;

            if (cutsceneManager.animationClip == null)
            {
                animator.Play(aniStateInfo.nameHash, 0, (cutsceneManager.dialogueElement[currentDialogueNum].startTime / aniStateInfo.length));
            }
            else
            {
                animator.Play(cutsceneManager.animationClip.name, 0, (cutsceneManager.dialogueElement[currentDialogueNum].startTime / cutsceneManager.animationClip.length));
            }
        }
        else
        {
            currentDialogueNum = 0;

            if (cutsceneManager.animationClip == null)
            {
                animator.Play(aniStateInfo.nameHash, 0, 0);
            }
            else
            {
                animator.Play(cutsceneManager.animationClip.name, 0, 0);
            }

            dialogueLabel.alpha = 0;
        }

        // The stopped clip isn't resumed; ShowNextLine plays the target line's first clip again.
        isAudioStop = false;
        audio.Stop();

        animator.speed = 1;

        StartCoroutine("ShowNextLine");
    }

    /// <summary>
    /// Stops all subtitle work, jumps the animation near its end and deactivates the object.
    /// </summary>
    public void Skip_Exit()
    {
        StopCoroutine("WaitForLineEnd");
        StopCoroutine("PlayVoices");
        StopCoroutine("ShowNextLine");

        audio.clip = null;
        // Setting the index past the end stops ShowNextLine from starting another line if it runs again.
        currentDialogueNum = cutsceneManager.dialogueElement.Length;

        playPanel.gameObject.SetActive(false);
        skipPanel.gameObject.SetActive(false);

        animator.speed = 1;

        dialogueLabel.alpha = 0;

        // Half a second before the state's end, but no earlier than 0.1 s after the last line's
        // start: in a 20 s state with the last line at 10 s, exitP is 19.5 s, normalized 0.975.
        float exitP = aniStateInfo.length - 0.5f;
        if (currentDialogueNum > 0)
        {
            exitP = Mathf.Clamp(exitP, (cutsceneManager.dialogueElement[currentDialogueNum - 1].startTime + 0.1f), (aniStateInfo.length - 0.5f));
        }
        exitP /= aniStateInfo.length;

        if (cutsceneManager.animationClip == null)
        {
            animator.Play(aniStateInfo.nameHash, 0, exitP);
        }
        else
        {
            animator.Play(cutsceneManager.animationClip.name, 0, exitP);
        }

        isAudioStop = false;
        audio.Stop();

        // Deactivation also halts every coroutine still running on this behaviour.
        gameObject.SetActive(false);
    }
}
