/*
 * One voiced phone event: a StudioEventEmitter on the same object plays its audio and its text
 * goes to the GameManager display. GameManager collects these at Awake, filters them by day, and
 * reads ID, upcomingID, the choice flags, volby and cudlikToTrigger to pick what plays next and
 * how long to wait. Start brings hasVolby and choiceDoesNotMatter in line with volby.
 */
using FMODUnity;
using UnityEngine;

public class PhoneEvent : MonoBehaviour
{
    public GameManager.Den day;
    /// <summary>
    /// GameManager.TriggerEvent picks the first current-day event with this ID.
    /// </summary>
    public int ID;
    [Tooltip("Pokud" +
        "Má" +
        "Volby, tak je stejný jako ID")]
    public int upcomingID;
    public bool hasVolby;
    public bool choiceDoesNotMatter;
    /// <summary>
    /// Choice events; for exact choices the first with the pressed cudlikToTrigger wins, and for
    /// any-digit choices the array length caps the accepted digit.
    /// </summary>
    public PhoneEvent[] volby;
    [Header("")]
    [Tooltip("Jak dlouho po začátku přehrávání člověk nebude moct mačkat čudlíky.")]
    public int disableButtonsTime;
    [Tooltip("Pokud člověk nebude moct mačkat nic, dokud audio neskončí a event se ukončí až skončí audio.")]
    public bool disableButtonsCompletely;
    [Tooltip("Jestli nemá, tak none")]
    public GameManager.CudlikNumber cudlikToTrigger;
    [Header("")]
    public string textNaDispleji;
    public bool endsTheDay;
    [Header("Audio Distance Limit")]
    public float minimum = 0.1f;
    public float maximum = 0.9f;
    [TextArea(5,10)]
    public string comments;

    private StudioEventEmitter audioEmmiter;

    Coroutine korutinka;

    /// <summary>
    /// Needs a StudioEventEmitter on the same object.
    /// </summary>
    private void Awake()
    {
        audioEmmiter = GetComponent<StudioEventEmitter>();
        audioEmmiter.OverrideAttenuation = true;
        audioEmmiter.OverrideMinDistance = minimum;
        audioEmmiter.OverrideMaxDistance = maximum;
    }

    private void Start()
    {
        //Debuging - if something is != what is needed, it fixes it and logs it
        if (volby.Length > 0 && hasVolby == false)
        {
            hasVolby = true;
            Debug.Log(gameObject.name + "Tenhle event má eventy v poli volby, ale bool hasVolby je false. hasVolby je ted true");
        }

        if (hasVolby == true && volby.Length < 1)
        {
            hasVolby = false;
            Debug.Log(gameObject.name + "Tenhle event má bool hasVolby na true, ale nemá eventy v poli volby. hasVolby je ted false");
            
        }

        // Order matters: hasVolby is corrected from volby first, then choiceDoesNotMatter from the
        // corrected hasVolby.
        if(hasVolby == false && choiceDoesNotMatter == true)
        {
            choiceDoesNotMatter = false;
            Debug.Log(gameObject.name + "Tenhle event má bool choiceDoesNotMatter na false, ale nemá hasVolby na true. ChoiceDoesNotMatter je ted false");

        }
    }

    public void TriggerEvent()
    {
        GameManager.Instance.displej.text = textNaDispleji;
        audioEmmiter.Play();
    } 

    /// <summary>
    /// FMOD's getLength reports milliseconds; dividing as a float turns 4500 into 4.5 seconds.
    /// </summary>
    public float AudioSampleLength(){
       int length;
        audioEmmiter.EventDescription.getLength(out length);

        float sampleLength = length;
        sampleLength /= 1000;
        Debug.Log("Audio length = " + sampleLength);

        return sampleLength;
    }

    public void CancelEvent()
    {
        audioEmmiter.Stop();
    }
}
