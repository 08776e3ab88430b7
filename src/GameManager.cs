/*
 * Drives the phone: button presses arrive through RegisterCudlik and are collected into
 * zmacknutyCisla while in DialCombination state, and once nine are on the display Vytaceni runs
 * and CheckCombinations matches them against DialCombinations. A match sets PhoneEventID, whose
 * setter raises the static EventValueChanged; the handler calls TriggerEvent, which plays the
 * matching current-day PhoneEvent and starts one coroutine that waits for a choice press or for
 * the audio to end before setting the next ID. In Cudlik state a press only restarts the current
 * event on Nula or answers a choice through lastPressedCudlik. EndTheDay and RestartGame stop all
 * coroutines and return to dial listening, while StopInteraction lowers uiInteractive for set
 * times.
 */
using DG.Tweening;
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Ordinal order matters: Nula to Devitka are 0 to 9 and are the only members RegisterCudlik
    /// stores or records as last pressed; every later member compares greater, and None marks that
    /// no press has arrived yet.
    /// </summary>
    public enum CudlikNumber
    {
        Nula ,
        Jednicka,
        Dvojka,
        Trojka,
        Ctyrka,
        Petka,
        Sestka,
        Sedmicka,
        Osmicka,
        Devitka,
        Hvezdicka,
        Krizek,
        A,
        B,
        C,
        D,
        None,
    }

    /// <summary>
    /// Compared with PhoneEvent.day and DialCombination.activeDay; ClearTheDisplej leaves the text
    /// unchanged for None.
    /// </summary>
    public enum Den
    {
        Pondeli,
        Utery,
        Streda,
        None,
    }

    /// <summary>
    /// DialCombination collects digits for dialing; Cudlik is entered after a matched number and
    /// stays until EndTheDay or RestartGame sets DialCombination again.
    /// </summary>
    public enum ListeningState
    {
        DialCombination,
        Cudlik,
    }

    [Header("Den")]
    public Den day;

    [Header("Event")]
    [SerializeField] int phoneEventID;

    public delegate void SwitchedToNewEvent(int newValue);
    /// <summary>
    /// Static, so it outlives any one GameManager; OnEnable subscribes this instance's handler and
    /// OnDestroy removes it.
    /// </summary>
    public static event SwitchedToNewEvent EventValueChanged;

    public int PhoneEventID
    {
        get{ return phoneEventID; }
        // Raises EventValueChanged even when the value is unchanged, so setting the same ID again
        // replays that event.
        set
        {
            phoneEventID = value;
            EventValueChanged?.Invoke(phoneEventID);
        }
    }

    public void UpdateEventID(int newID)
    {
        PhoneEventID = newID;
        Debug.Log("update to new id " + newID);
    }

    [Header("Game Manager State")]
    [Tooltip("Co zrovna game manager poslouchá, na co čeká")]
    public ListeningState gameManagerState;

    [Header("Posledni stisknuty tlacitko")]
    public CudlikNumber lastPressedCudlik;

    [Tooltip("List kontrolovanejch čudlíků co hráč mačká. Porovnává se s DialCombinations.")]
    public List<CudlikNumber> zmacknutyCisla = new List<CudlikNumber>();
    [Header("Cislicka co se zmacknuli")]
    [Tooltip("Kombinace co se budou konrolovat jestli je člověk namačkal")]
    public List<DialCombination> DialCombinations;

    [Header("Natvrdo veci")]
    public TMPro.TextMeshPro displej;
    /// <summary>
    /// Set by the first GameManager to wake; later ones leave it as is. PhoneEvent.TriggerEvent
    /// writes to the display through it.
    /// </summary>
    private static GameManager instance; 
    public fensavex.Sluchatko sluchatko;
    [FormerlySerializedAs("dayManagement")]
    public Days days;

    [Header("UI")]
    public float uiFadeTime;
    public bool uiInteractive;

    public static GameManager Instance
    {
        get
        {
            return instance;
        }
    }
    /// <summary>
    /// How many digits the display currently shows; when this is below zmacknutyCisla.Count the
    /// whole display is rebuilt. Reset to 0 whenever the list is cleared.
    /// </summary>
    int displejNumbers;
    /// <summary>
    /// Total dialing animation time in seconds, split over three dots by Vytaceni, and also how
    /// long uiInteractive is lowered after the ninth digit.
    /// </summary>
    public float waitTimeAfterNamackani;
    /// <summary>
    /// True from the ninth digit until CheckCombinations finishes; while set, ListenForCombination
    /// returns at once.
    /// </summary>
    public bool dialing;
    /// <summary>
    /// Filled in Awake; SortEventsByDay filters it into CurrentDayEvents, the only list
    /// TriggerEvent searches and CancleAllEvents stops.
    /// </summary>
    public List<PhoneEvent> AllEvents = new List<PhoneEvent>();
    public List<PhoneEvent> CurrentDayEvents = new List<PhoneEvent>();
    /// <summary>
    /// Last event triggered; the wait coroutines and RestartCurrentEvent read it, and it keeps its
    /// value when a TriggerEvent search finds no match.
    /// </summary>
    public PhoneEvent activeEvent;

    [Header("Displej")]
    public string datum1;
    public string datum2;
    public string datum3;
    public string neniZvednutySluchatko;
    public string vytaceni;
    public string cisloNeexistuje;
    public string chybiKredit;
    /// <summary>
    /// Seconds SluchatkoIsNotPickedUp leaves its message up before ClearTheDisplej runs.
    /// </summary>
    public int displejWaitTime;

    [Header("Audio")]
    [Tooltip("Sluchatko/Technicalsounds")]
    public StudioEventEmitter dialSound;
    [Tooltip("Sluchatko/Technicalsounds")]
    public StudioEventEmitter deadEndSound;

    private void OnEnable()
    {
        EventValueChanged += HandleEventValueChanged;
    }

    private void OnDestroy()
    {
        EventValueChanged -= HandleEventValueChanged;
    }
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        // FindObjectsOfType returns only active objects, so events on inactive objects are not
        // collected.
        AllEvents.AddRange(FindObjectsOfType<PhoneEvent>()); //I need all events
    }

    private void Start()
    {
        // In Start so every Awake has filled AllEvents first; the cursor is then locked for seven
        // seconds.
        SortEventsByDay();
        StartCoroutine(LockTheMouse(7));
    }

    private void HandleEventValueChanged(int newEventID)
    {
        // Event fired, look for events with this ID and trigger them
        TriggerEvent(newEventID);
    }

    /// <summary>
    /// Digits are polled only in dial state with the handset not hung up; the M, Escape and R keys
    /// act in any state.
    /// </summary>
    private void Update()
    {
        switch (gameManagerState)
        {
            case ListeningState.DialCombination:
                if(sluchatko.state != fensavex.Sluchatko.State.HangedUp)
                {
                    ListenForCombination();
                }
                break;
            case ListeningState.Cudlik:
                 break;
        }
        //DEBUG
        if (Input.GetKeyDown(KeyCode.M))
        {
            EndTheDay();
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ExitGame();
        }
        if (Input.GetKeyDown(KeyCode.R))
        {
            RestartGame();
        }
    }

    /// <summary>
    /// Handles of the current event's wait; TriggerEvent stops whichever are set before starting
    /// one, and each wait uses its own handle after EndTheDay.
    /// </summary>
    Coroutine anyCudlikCoroutine;
    Coroutine exactCudlikCoroutine;
    Coroutine endOfEventCoroutine;
    /// <summary>
    /// Only the latest StopInteraction pause is kept here, and CancleAllEvents stops just that one.
    /// </summary>
    Coroutine interactionCoroutine;

    /// <summary>
    /// With the handset hung up a press only shows the warning. In dial state digits join the list
    /// and Hvezdicka or Krizek clear it; in Cudlik state Nula restarts an event that does not end
    /// the day.
    /// </summary>
    public void RegisterCudlik(CudlikNumber cudlikNumber)
    {
        if(sluchatko.state == fensavex.Sluchatko.State.HangedUp)
        {
            StartCoroutine(SluchatkoIsNotPickedUp());
            return;
        }

        if (gameManagerState == ListeningState.DialCombination)
        {
            // Ordinal test: only Nula through Devitka are stored.
            if (cudlikNumber <= CudlikNumber.Devitka)
            {
                zmacknutyCisla.Add(cudlikNumber);
            }
            if(cudlikNumber == CudlikNumber.Hvezdicka || cudlikNumber == CudlikNumber.Krizek)
            {
                DeleteCurrentCombination();
            }
        }
        else
        {
            if (cudlikNumber == CudlikNumber.Nula && !activeEvent.endsTheDay) //Restart if Null pressed, but event doesn't end the day
            {
                RestartCurrentEvent();
            }
        }

        // Non-digits return before being recorded, so a choice can only be answered with a digit.
        if(cudlikNumber > CudlikNumber.Devitka)
        {
            return;
        }
        // This runs after any restart above: the new wait has already reset the value to None, so
        // a Nula that restarted an event is stored here, and WaitForAnyCudlik ignores Nula so it
        // does not count as an answer.
        lastPressedCudlik = cudlikNumber;
    }

    /// <summary>
    /// TriggerEvent searches only this list, so it has to run again after day changes before the
    /// new day's events can trigger.
    /// </summary>
    public void SortEventsByDay()
    {
        CurrentDayEvents.Clear();
        foreach (PhoneEvent item in AllEvents)
        {
            if(day == item.day) 
            {
                CurrentDayEvents.Add(item);
            }
        }
    }

    /// <summary>
    /// Picks the first current-day event with the ID, plays it, stops any previous wait, then
    /// starts one wait chosen by the event's flags. The wait later calls UpdateEventID, which
    /// re-enters here, so events chain until one ends the day.
    /// </summary>
    private void TriggerEvent(int eventID)
    {
        foreach (PhoneEvent item in CurrentDayEvents)
        {
            if(item.ID == eventID)
            {
                activeEvent = item;
                break;
            }
        }

        activeEvent.TriggerEvent();

        //DEBUG
        if (activeEvent.ID == 999)
        {
            StartCoroutine(LowCredit());
        }

        // Only one waiting coroutine is kept; a new event stops the old one of any kind so two
        // waits never race on the same press.
        if(anyCudlikCoroutine != null) StopCoroutine(anyCudlikCoroutine);
        if(exactCudlikCoroutine != null) StopCoroutine(exactCudlikCoroutine);
        if( endOfEventCoroutine != null) StopCoroutine(endOfEventCoroutine);
        // Example: hasVolby and choiceDoesNotMatter both true waits for any digit from 1 to
        // volby.Length; hasVolby alone waits for a choice's own button; anything else plays to the
        // end of its audio.
        if (activeEvent.hasVolby && activeEvent.choiceDoesNotMatter)
        {
            anyCudlikCoroutine = StartCoroutine(WaitForAnyCudlik());
        }
        else if(activeEvent.hasVolby && !activeEvent.choiceDoesNotMatter)
        {

            exactCudlikCoroutine = StartCoroutine(WaitForExactCudlik());
        }
        else if(activeEvent != null)
        {
            endOfEventCoroutine = StartCoroutine(WaitForTheEndOfThisEvent());
        }
    }

    IEnumerator WaitForAnyCudlik()
    {
        Debug.Log("Waiting for any cudlik");

        // Reset first so a digit pressed before this event cannot answer it.
        lastPressedCudlik = CudlikNumber.None;
        int id = 0;

        // With disableButtonsCompletely, uiInteractive stays false for the whole audio length;
        // otherwise for disableButtonsTime seconds. The other two waits do the same.
        if (activeEvent.disableButtonsCompletely)
        {
            StopInteraction(activeEvent.AudioSampleLength());
        }
        else
        {
            StopInteraction(activeEvent.disableButtonsTime);
        }

        while (true)
        {
            // Accepts digits 1 up to the number of choices by ordinal: with three volby, Trojka
            // passes and Ctyrka keeps waiting. Every accepted digit leads to the same upcomingID.
            if (lastPressedCudlik <= (CudlikNumber)activeEvent.volby.Length && lastPressedCudlik != CudlikNumber.None && lastPressedCudlik != CudlikNumber.Nula)
            {
                id = activeEvent.upcomingID;
                break;
            }
            yield return null;
        }

        // A day-ending event stops after its answer instead of chaining to the next ID.
        if (activeEvent.endsTheDay)
        {
            EndTheDay();
            StopCoroutine(anyCudlikCoroutine);
            yield break;
        }

        // Stops every current-day sound and the latest pause before the next event starts.
        CancleAllEvents();
        UpdateEventID(id);
    }

    /// <summary>
    /// Polls each frame for a choice whose cudlikToTrigger equals the last press; the first match
    /// in volby order wins, and that choice's own ID becomes the next event. A choice whose
    /// cudlikToTrigger is None matches at once, since the wait starts with the last press set to
    /// None.
    /// </summary>
    IEnumerator WaitForExactCudlik()
    {
        Debug.Log("Waiting for exact cudlik");

        lastPressedCudlik = CudlikNumber.None;
        bool buttonFound = false;
        PhoneEvent eventToTrigger = null;

        if (activeEvent.disableButtonsCompletely)
        {
            StopInteraction(activeEvent.AudioSampleLength());
        }
        else
        {
            StopInteraction(activeEvent.disableButtonsTime);
        }

        do
        {
            foreach (PhoneEvent item in activeEvent.volby)
            {
                if (item.cudlikToTrigger == lastPressedCudlik)
                {
                    eventToTrigger = item;
                    buttonFound = true;
                    break;
                }
            }
            yield return null;
        } while (buttonFound == false);

        if (activeEvent.endsTheDay)
        {
            EndTheDay();
            StopCoroutine(exactCudlikCoroutine);
            yield break;
        }

        CancleAllEvents();
        UpdateEventID(eventToTrigger.ID);
    }

    /// <summary>
    /// For events without choices: waits the audio length from the FMOD event description, then
    /// moves to upcomingID unless the event ends the day.
    /// </summary>
    IEnumerator WaitForTheEndOfThisEvent()
    {
        Debug.Log("Waiting for the end");

        if (activeEvent.disableButtonsCompletely)
        {
            StopInteraction(activeEvent.AudioSampleLength());
        }
        else
        {
            StopInteraction(activeEvent.disableButtonsTime);
        }

        // The timer starts right after TriggerEvent asked the emitter to play, so it runs
        // alongside the clip from its start.
        yield return new WaitForSeconds(activeEvent.AudioSampleLength());

        if (activeEvent.endsTheDay)
        {
            EndTheDay();
            StopCoroutine(endOfEventCoroutine);
            yield break;
        }
            
        CancleAllEvents();
        UpdateEventID(activeEvent.upcomingID);
    }

    /// <summary>
    /// Skips the current event: stops sounds and all coroutines, then jumps to its upcomingID.
    /// </summary>
    private void CancleEventDEBUG()
    {
        CancleAllEvents();
        StopAllCoroutines();
        UpdateEventID(activeEvent.upcomingID);
    }

    private void RestartCurrentEvent()
    {
        // Old audio stops first so the replay does not overlap it.
        CancleAllEvents();
        // Plain events and those whose choice does not matter replay by their own ID. Per the
        // upcomingID tooltip, choice events store their own ID there, so both branches replay the
        // event.
        if(!activeEvent.hasVolby || activeEvent.choiceDoesNotMatter)
        {
            TriggerEvent(activeEvent.ID);
        }
        else
        {
            TriggerEvent(activeEvent.upcomingID);
        }
    }

    /// <summary>
    /// Stops audio only for current-day events and only the latest pause; uiInteractive keeps
    /// whatever value it had.
    /// </summary>
    private void CancleAllEvents()
    {
        foreach (PhoneEvent item in CurrentDayEvents)
        {
            item.CancelEvent();
        }
        if(interactionCoroutine != null)
        {
            StopCoroutine(interactionCoroutine);
        }
    }

    /// <summary>
    /// Called each frame in dial state with the handset up; redraws the display only when new
    /// digits arrived, then starts dialing at nine.
    /// </summary>
    private void ListenForCombination()
    {
        if (dialing)
        {
            return;
        }
        if (displejNumbers < zmacknutyCisla.Count)
        {
            displej.text = "";
            displejNumbers = 0;
            // Digits print as ordinals in groups of three with a wider gap after the third and
            // sixth, so pressing one to nine shows "1 2 3   4 5 6   7 8 9 ".
            for (int i = 0; i < zmacknutyCisla.Count; i++)
            {
                string mezera = " ";
                if(i == 2 || i == 5)
                {
                    mezera = "   ";
                }
                displej.text += (int)zmacknutyCisla[i] + mezera;
                displejNumbers++;
            }
        }

        // RegisterCudlik still adds digits while dialing; CheckCombinations clears the whole list
        // at the end.
        if(zmacknutyCisla.Count == 9)
        {
            dialing = true;
            displejNumbers = 0;
            StartCoroutine(Vytaceni());
            StopInteraction(waitTimeAfterNamackani);
        }
        // If two digits arrive in one frame after the eighth, the list jumps to ten, skips dialing
        // and is discarded here.
        if(zmacknutyCisla.Count >= 10)
        {
            zmacknutyCisla.Clear();
        }
    }

    private void DeleteCurrentCombination()
    {
        // Display, list and count are reset together so the next redraw starts from zero.
        ClearTheDisplej();
        zmacknutyCisla.Clear();
        displejNumbers = 0;
    }

    /// <summary>
    /// Adds one dot every waitTimeAfterNamackani / 3 seconds; with 3 seconds that is a dot each
    /// second, then the number is checked.
    /// </summary>
    private IEnumerator Vytaceni()
    {
        dialSound.Play();
        int pocetTecek = 3;
        displej.text = vytaceni;
        for (int i = 0; i < pocetTecek; i++)
        {
            displej.text += ". ";
            yield return new WaitForSeconds(waitTimeAfterNamackani / pocetTecek);
        }
        CheckCombinations();  
    }
    private void CheckCombinations()
    {
        if (DialCombinations.Count == 0)
        {
            displej.text = "DEBUG: Nemas kam volat, vytvor dial combination";
        }
        bool combinationFound = false;
        // The first combination in list order that matches every position sets the event and
        // switches to Cudlik state.
        foreach (DialCombination item in DialCombinations)
        {
            // Another day's number is not dialable today; it has no event in CurrentDayEvents.
            if (!item.activeAllTheTime && item.activeDay != day)
            {
                continue;
            }
            bool everythingMatches = true;
            // Loops over the combination's length, nine by default in DialCombination, indexing
            // the dialed list by position.
            for (int i = 0; i < item.numberCombination.Length; i++)
            {
                if (zmacknutyCisla[i] != item.numberCombination[i])
                {
                    everythingMatches = false;
                }
            }
            if (everythingMatches)
            {
                combinationFound = true;
                // UpdateEventID runs TriggerEvent at once, so the event is already playing before
                // the state switch and the success handling below.
                UpdateEventID(item.changeToEventIfDialed);
                gameManagerState = ListeningState.Cudlik;
                break;
            }
        }
        if (combinationFound)
        {
            TohleCisloExistuje();

        }
        else
        {
            TohleCisloNeexistuje();
        }
        // Cleared here so dialing can start again once dial state returns through EndTheDay or
        // RestartGame.
        dialing = false;
        zmacknutyCisla.Clear();
    }

    private void TohleCisloExistuje()
    {
        dialSound.Stop();
        Debug.Log("bravo :]");
    }

    /// <summary>
    /// Lowers uiInteractive for four seconds, plays the dead-end sound, and after the same four
    /// seconds ClearTheDisplej restores the display and stops both sounds.
    /// </summary>
    private void TohleCisloNeexistuje()
    {
        float time = 4;
        StopInteraction(time);
        dialSound.Stop();
        deadEndSound.Play();
        displej.text = cisloNeexistuje;

        zmacknutyCisla.Clear();
        displejNumbers = 0;
        // Invoke finds the method by its name string, so renaming ClearTheDisplej breaks this call
        // without a compile error.
        Invoke("ClearTheDisplej", time);

    }

    private void EndTheDay()
    {
        // Sounds and coroutines stop first, then the keypad state resets, Days advances from the
        // current day, the handset resets and dial listening returns.
        CancleAllEvents();
        StopAllCoroutines();
        DeleteCurrentCombination();
        // Dialing cut short above would otherwise block the keypad for good.
        dialing = false;
        days.AdvanceTheDay(day);
        sluchatko.ResetSluchatko();
        gameManagerState = ListeningState.DialCombination;
        uiInteractive = true;
    }

    /// <summary>
    /// Hides and locks the cursor for the given seconds, then frees it.
    /// </summary>
    private IEnumerator LockTheMouse(float forHowLong)
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        yield return new WaitForSeconds(forHowLong);
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }
    // DEBUG

    private IEnumerator LowCredit()
    {
        // Eight half-second steps: even steps show chybiKredit and odd ones blank it, so the
        // message blinks four times over four seconds and ends blank.
        for (int i = 0; i < 8; i++)
        {
            yield return new WaitForSeconds(0.5f);
            if(i % 2 == 0)
            {
                displej.text = chybiKredit;
            }
            else
            {
                displej.text = "";
            }            
        }
    }

    /// <summary>
    /// Sets the display to the datum string for the current day and silences both dial sounds.
    /// </summary>
    public void ClearTheDisplej()
    {

        switch (day)
        {
            case Den.Pondeli:
                displej.text = datum1;
                break;
            case Den.Utery:
                displej.text = datum2;
                break;
            case Den.Streda:
                displej.text = datum3;
                break;
        }
        dialSound.Stop();
        deadEndSound.Stop();
    }

    /// <summary>
    /// Each call starts a separate pause and overwrites the handle; the first to finish sets
    /// uiInteractive true, so StopInteraction(4) then StopInteraction(1) gives true after one
    /// second.
    /// </summary>
    public void StopInteraction(float forHowLong = 3)
    {
        interactionCoroutine = StartCoroutine(MakeThingsNotInteractive(forHowLong));
    }

    /// <summary>
    /// The message stays displejWaitTime seconds while uiInteractive is lowered for one.
    /// </summary>
    private IEnumerator SluchatkoIsNotPickedUp()
    {

        displej.text = neniZvednutySluchatko;
        StopInteraction(1);
        yield return new WaitForSeconds(displejWaitTime);
        ClearTheDisplej();

    }

    private IEnumerator MakeThingsNotInteractive(float forHowLong)
    {
        uiInteractive = false;
        yield return new WaitForSeconds(forHowLong);
        uiInteractive = true;
    }

    public void ExitGame()
    {

        Application.Quit();
    }

    /// <summary>
    /// Reloads the active scene by name after resetting state; the static EventValueChanged
    /// survives the reload, and OnDestroy's unsubscribe keeps the old manager from being called.
    /// </summary>
    public void RestartGame()
    {

        CancleAllEvents();
        StopAllCoroutines();
        DeleteCurrentCombination();
        gameManagerState = ListeningState.DialCombination;
        uiInteractive = true;

        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

}
