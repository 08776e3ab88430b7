using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Serialization;

public class Days : MonoBehaviour
{
    public bool startWithCutscene;
    public GameManager.Den startingDay;
    [Header("Dny")]
    public GameObject Day1;
    public GameObject Day2;
    public GameObject Day3;
    [Header("UI")]
    public Blackscreen blackscreen;
    public CanvasGroup logo, demo, credits;
    public GameObject exitButton;

    public float blackScreenDuration;
    [Header("global volume")]
    public Volume postProcess;
    public VolumeProfile dayProfile, nightProfile;

    [Header("Camera movement")]
    public CameraMovement cameraMovement;
    [Header("Auto")]
    public GameObject auto;

    Coroutine korutinka;

    private void Start()
    {
        // Exit button stays hidden until LastCutscena shows it.
        exitButton.SetActive(false);
        // Without the cutscene no day is set up here, so the day objects and profile keep their
        // scene state.
        if (startWithCutscene) SetTheFirstDay();
    }

    // proste rusenie hernych objektov a pouzivanie blackscreenu, aby hrac nevidel rusenie...plus efekt cas ubehol :O
    public void AdvanceTheDay(GameManager.Den currentDay)
    {
        // currentDay is the day being left. Pondeli goes to Utery with the night profile, and
        // Utery goes to Streda with the day profile.
        switch (currentDay)
        {
            case GameManager.Den.Pondeli:
                // StartCoroutine runs the cutscene up to its first yield at once, so the screen is
                // already black before the day objects switch below.
                korutinka = StartCoroutine(Cutscena());

                GameManager.Instance.day = GameManager.Den.Utery;

                postProcess.profile = nightProfile;

                Day1.SetActive(false);
                Day2.SetActive(true);
                Day3.SetActive(false);
                break;
            case GameManager.Den.Utery:
                korutinka = StartCoroutine(Cutscena());

                GameManager.Instance.day = GameManager.Den.Streda;

                postProcess.profile = dayProfile;

                Day1.SetActive(false);
                Day2.SetActive(false);
                Day3.SetActive(true);
                break;
            case GameManager.Den.Streda:
                // Streda is the last day: only the closing cutscene runs, and the day value and
                // objects stay as they are.
                StartCoroutine(LastCutscena());
                break;
            default:
                break;
        }

        // Runs after the day value changes, so sorting sees the new day. It also runs for Streda
        // and unknown values.
        GameManager.Instance.SortEventsByDay();
        GameManager.Instance.ClearTheDisplej();
    }

    private void SetTheFirstDay()
    {
        korutinka = StartCoroutine(FirstCutscena());

        GameManager.Instance.day = startingDay;
        postProcess.profile = dayProfile;
        Day1.SetActive(true);
        Day2.SetActive(false);
        Day3.SetActive(false);

    }


    IEnumerator Cutscena()
    {
        // A time of 0 snaps to full black instead of fading.
        blackscreen.Fade(true, 0f);   // to by ustrcelo easy...
        yield return new WaitForSeconds(blackScreenDuration);  //a podrz ho chvilu
        blackscreen.Fade();   //vypi blackscreen
        StopCoroutine(korutinka);
    }

    IEnumerator FirstCutscena()
    {
        blackscreen.Show();
        // Total hold is 5/3 of blackScreenDuration. With 6 s that is wait 2, logo, wait 3, demo,
        // wait 3, hide both, wait 2, then fade out.
        yield return new WaitForSeconds(blackScreenDuration / 3);    //chvilu pockaj

        logo.DOFade(1, .5f);
        yield return new WaitForSeconds(blackScreenDuration / 2);   //a podrz ho chvilu
        demo.DOFade(1, .5f);    //chvilu podrz ho ty velkery logo a potom ho vypni
        yield return new WaitForSeconds(blackScreenDuration / 2);   //a podrz ho chvilu
        demo.DOFade(0, .5f);
        logo.DOFade(0, .5f);
        yield return new WaitForSeconds(blackScreenDuration / 3);    //chvilu pockaj
        blackscreen.Fade();   //vypi blackscreen
        // The camera moves in while the blackscreen is still fading out.
        cameraMovement.MoveInCamera();  // hned potom posun kameru do pokoja... kupodivu tam i dochadzi :)

        StopCoroutine(korutinka);
    }

    IEnumerator LastCutscena()
    {
        blackscreen.Show();
        yield return new WaitForSeconds(blackScreenDuration / 3);    //chvilu pockaj
        logo.DOFade(1, .5f);
        yield return new WaitForSeconds(blackScreenDuration / 3);    //chvilu pockaj
        demo.DOFade(1, .5f);    //chvilu podrz ho ty velkery logo a potom ho vypni
        credits.DOFade(1, .5f);    //chvilu podrz ho ty velkery logo a potom ho vypni
        // The screen stays black afterwards. Only the exit button appears, after 5/3 of
        // blackScreenDuration in total.
        yield return new WaitForSeconds(blackScreenDuration); //a podrz ho chvilu

        exitButton.SetActive(true);
    }
}
