/*
 * Plays the Booth scene frame by frame through the Play helpers and checks what the player sees
 * and hears: the opening fades, lifting, dragging and ear-snapping the Sluchatko, the keypad and
 * Displej text, calls and their answers, the change of day, and the props on the desk. Each test
 * starts with Load and then advances time with EngineHost.Step or Run, so every assertion depends
 * on how many seconds have passed since the load. Most tests first run 11 seconds to get past the
 * opening. GameObject.Find returns only active objects, so Assert.Null on a Find means the object
 * is inactive or gone.
 */
using System.IO;
using UnityEngine;
using Xunit;
using static Play;

public class BoothTests
{
    [Fact]
    public void OpeningFadesLogoAndDemoThenMovesTheCameraIn()
    {
        Load();
        // One Step is enough for the opening to lock the cursor and show the full black screen.
        EngineHost.Step();
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.Equal(1, Alpha("Blackscreen"));
        // Timeline from the load: Logo is fully shown by about 2.6 s and Demo by 5.6 s, and both
        // have faded out by 8.6 s while Blackscreen stays at 1.
        EngineHost.Run(2.6f);
        Assert.Equal(1, Alpha("Logo"), 2);
        EngineHost.Run(3);
        Assert.Equal(1, Alpha("Demo"), 2);
        EngineHost.Run(3);
        Assert.Equal(0, Alpha("Logo"), 2);
        Assert.Equal(0, Alpha("Demo"), 2);
        Assert.Equal(1, Alpha("Blackscreen"));
        // At about 10.1 s the camera is still further back than z -2 and the cursor is already
        // free; by about 12.1 s the black screen is gone and Kamera has reached (0, 1.6, -1.5).
        EngineHost.Run(1.5f);
        Assert.True(Find("Kamera").transform.position.z < -2, "the camera starts moving in from further back");
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        EngineHost.Run(2);
        Assert.Equal(0, Alpha("Blackscreen"), 2);
        Near(new Vector3(0, 1.6f, -1.5f), Find("Kamera").transform.position);
        // Sampling y and running one more second checks that the camera keeps moving after it
        // arrives instead of freezing at its rest point.
        float y = Find("Kamera").transform.position.y;
        EngineHost.Run(1);
        Assert.NotEqual(y, Find("Kamera").transform.position.y);
    }

    [Fact]
    public void HandsetLiftsFollowsTheMouseAndGoesToTheEar()
    {
        Load();
        // Starting the mouse at (960, 540) gives the later moves to x 1200 and 1800 a fixed
        // rightward distance.
        EngineHost.MoveMouse(960, 540);
        EngineHost.Run(11);
        // The click plays the Sluchatko emitter, and one second later the state is Floating.
        Click("Sluchatko");
        Assert.True(Playing("Sluchatko"));
        EngineHost.Run(1);
        Assert.Equal(fensavex.Sluchatko.State.Floating, Sluchatko.state);

        // Holding the button and moving 240 pixels right must move the handset more than 0.1 in
        // world x within one frame.
        EngineHost.MouseDown(Find("Sluchatko"));
        EngineHost.Step();
        float x = Find("Sluchatko").transform.position.x;
        EngineHost.MoveMouse(1200, 540);
        EngineHost.Step();
        Assert.True(Find("Sluchatko").transform.position.x > x + 0.1f, "the handset follows the mouse");
        // Dragging on to x 1800 and letting go ends within 2.5 s in UchoVpravo, parked on
        // MagnetVpravo within 0.02.
        EngineHost.MoveMouse(1800, 540);
        EngineHost.Run(0.1f);
        EngineHost.MouseUp();
        EngineHost.Run(2.5f);
        Assert.Equal(fensavex.Sluchatko.State.UchoVpravo, Sluchatko.state);
        Near(Find("MagnetVpravo").transform.position, Find("Sluchatko").transform.position, 0.02f);

        // A click on the handset while it is at the ear takes it back to Floating.
        Click("Sluchatko");
        EngineHost.Run(1);
        Assert.Equal(fensavex.Sluchatko.State.Floating, Sluchatko.state);

        // Released in the frame it crosses the limit: the ear's float, not the floating one.
        EngineHost.MoveMouse(960, 540);
        EngineHost.MouseDown(Find("Sluchatko"));
        EngineHost.Step();
        EngineHost.MoveMouse(1800, 540);
        EngineHost.Step();
        EngineHost.MouseUp();
        EngineHost.Run(3);
        Transform magnet = Find("MagnetVpravo").transform;
        // Here the position must match within 0.006 and the handset's up axis must match the
        // magnet's, so the settling must also bring the rotation in line.
        Near(magnet.position, Find("Sluchatko").transform.position, 0.006f);
        Near(magnet.rotation * Vector3.up, Find("Sluchatko").transform.rotation * Vector3.up);
    }

    [Fact]
    public void KeyWithTheHandsetDownAsksToLiftIt()
    {
        Load();
        EngineHost.Run(11);
        // With the handset still down, a key shows the lift prompt for about two seconds before
        // Displej returns to the day's date.
        Click("5");
        Assert.Equal("Zvedni sluchatko", DisplejText);
        EngineHost.Run(2.1f);
        Assert.Equal("Po 14. 12.", DisplejText);
    }

    [Fact]
    public void DigitsShowInGroupsStarClearsAndTheNinthDials()
    {
        Load();
        LiftAndDial("1234567");
        // Each digit is echoed with a trailing space and an extra gap follows every third, so
        // seven keys read 1 2 3, gap, 4 5 6, gap, 7.
        Assert.Equal("1 2 3   4 5 6   7 ", DisplejText);
        // Star wipes the typed digits and shows the date again.
        Dial("*");
        Assert.Equal("Po 14. 12.", DisplejText);
        // The ninth digit starts dialing: the text begins with one dot and gains two more within
        // two seconds, while DialSound plays.
        Dial("111111111");
        Assert.Equal("Vytacim. ", DisplejText);
        Assert.True(Playing("DialSound"));
        EngineHost.Run(2);
        Assert.Equal("Vytacim. . . ", DisplejText);
    }

    [Fact]
    public void UnknownNumberShowsTheDeadEndThenTheDate()
    {
        Load();
        // An unlisted number gives up after about 3 s: the dead-end text and sound replace the
        // dialing sound, and about 4 s later both end and the date returns.
        LiftAndDial("111111111");
        EngineHost.Run(3);
        Assert.Equal("Cislo neexistuje", DisplejText);
        Assert.True(Playing("DeadEndSound"));
        Assert.False(Playing("DialSound"));
        EngineHost.Run(4);
        Assert.Equal("Po 14. 12.", DisplejText);
        Assert.False(Playing("DeadEndSound"));

        // The handset stays lifted after a dead end, so a second number can be dialed straight
        // away, and on day one this one fails the same way.
        Dial("987654321");
        EngineHost.Run(3);
        Assert.Equal("Cislo neexistuje", DisplejText);
    }

    [Fact]
    public void CallPlaysItsQuestionAndTheChosenAnswer()
    {
        Load();
        // On day one 123456789 connects within 3.5 s, showing its text and playing Udalost1.
        LiftAndDial("123456789");
        EngineHost.Run(3.5f);
        Assert.Equal("Halo?", DisplejText);
        Assert.True(Playing("Udalost1"));
        // A 0 during the first event does not cut it short: Halo? is still shown 3.5 s later, and
        // Udalost2 with its choice prompt follows about 1.5 s after that.
        Click("0");
        EngineHost.Run(3.5f);
        Assert.Equal("Halo?", DisplejText);
        EngineHost.Run(1.5f);
        Assert.Equal("1 = ano, 2 = ne", DisplejText);
        Assert.True(Playing("Udalost2"));

        // Once the choices are up, 0 plays the question again.
        Click("0");
        EngineHost.Run(2.5f);
        Assert.True(Playing("Udalost2"), "key 0 plays the call again");

        // Choosing 2 stops the question at once and within 0.1 s shows Ne. and plays Udalost4.
        Click("2");
        EngineHost.Run(0.1f);
        Assert.Equal("Ne.", DisplejText);
        Assert.True(Playing("Udalost4"));
        Assert.False(Playing("Udalost2"));
    }

    [Fact]
    public void AnswerEndsTheDayAndTheNextDayBegins()
    {
        Load();
        LiftAndDial("123456789");
        // After 8.5 s the question is already waiting, so key 1 is taken as the answer.
        EngineHost.Run(8.5f);
        Click("1");
        EngineHost.Run(0.1f);
        Assert.Equal("Ano.", DisplejText);
        // Two seconds after the answer the day switches behind a full black screen: only Den2 of
        // the day objects is active, the Volume profile becomes Noc, the date advances and the
        // handset is hung up on SluchatkoVidlice.
        EngineHost.Run(2);
        Assert.Equal(1, Alpha("Blackscreen"));
        Assert.True(Find("Den2").activeSelf);
        Assert.Null(Find("Den1"));
        Assert.Null(Find("Den3"));
        Assert.Equal("Noc", Find("Volume").GetComponent<UnityEngine.Rendering.Volume>().profile.name);
        Assert.Equal("Ut 15. 12.", DisplejText);
        Assert.Equal(fensavex.Sluchatko.State.HangedUp, Sluchatko.state);
        Near(Find("SluchatkoVidlice").transform.position, Find("Sluchatko").transform.position);
        // The black screen has faded out within 8 s, so the player can act again.
        EngineHost.Run(8);
        Assert.Equal(0, Alpha("Blackscreen"), 2);

        Lift();
        // The number that dead-ends on day one leads to a choice on day two, so which number
        // answers depends on the current day.
        Dial("987654321");
        EngineHost.Run(3.5f);
        Assert.Equal("Vyber si", DisplejText);
        // Answering 2 here moves on to day three, with the Den profile and Den3 active.
        Click("2");
        EngineHost.Run(0.1f);
        Assert.Equal("Diky.", DisplejText);
        EngineHost.Run(2);
        Assert.Equal("Den", Find("Volume").GetComponent<UnityEngine.Rendering.Volume>().profile.name);
        Assert.True(Find("Den3").activeSelf);
        Assert.Null(Find("Den2"));
        Assert.Equal("St 16. 12.", DisplejText);
    }

    [Fact]
    public void LastDayEndsWithCreditsAndTheExitButtonQuits()
    {
        Load();
        EngineHost.Run(11);
        // After the opening, each M press followed by a Step ends the current day, so two presses
        // go from Pondeli to Streda.
        EngineHost.Press(KeyCode.M);
        EngineHost.Step();
        EngineHost.Press(KeyCode.M);
        EngineHost.Step();
        Assert.Equal(GameManager.Den.Streda, GameManager.Instance.day);
        Lift();
        // On the last day 555555555 gives the farewell, and two seconds later ExitButton is still
        // not active.
        Dial("555555555");
        EngineHost.Run(3.5f);
        Assert.Equal("Sbohem.", DisplejText);
        EngineHost.Run(2);
        Assert.Null(Find("ExitButton"));
        // After a further 10.5 s Logo, Demo and Credits are all fully shown over the black screen,
        // and ExitButton can be found and clicked.
        EngineHost.Run(10.5f);
        Assert.Equal(1, Alpha("Logo"), 2);
        Assert.Equal(1, Alpha("Demo"), 2);
        Assert.Equal(1, Alpha("Credits"), 2);
        Assert.Equal(1, Alpha("Blackscreen"));
        // Quitting happens only through the click, seen as QuitRequested flipping from false to
        // true.
        Assert.False(EngineHost.QuitRequested);
        Click("ExitButton");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void LowCreditBlinksFourTimes()
    {
        Load();
        // 999999999 makes Chybi kredit flash; over 350 Steps only changes into that text are
        // counted, so four changes mean four blinks.
        LiftAndDial("999999999");
        int blinks = 0;
        string last = DisplejText;
        for (int i = 0; i < 350; i++)
        {
            EngineHost.Step();
            if (DisplejText == "Chybi kredit" && last != DisplejText) blinks++;
            last = DisplejText;
        }
        Assert.Equal(4, blinks);
    }

    [Fact]
    public void KeysEndTheDayFadeReloadAndQuit()
    {
        Load();
        LiftAndDial("123456789");
        // M ends the day even in the middle of a call, and the next Step already shows day two's
        // date and Den2.
        EngineHost.Press(KeyCode.M);
        EngineHost.Step();
        Assert.Equal("Ut 15. 12.", DisplejText);
        Assert.True(Find("Den2").activeSelf);
        // After the 8 s fade a single digit typed on day two is echoed as 1 with its trailing
        // space.
        EngineHost.Run(8);
        Lift();
        Dial("1");
        Assert.Equal("1 ", DisplejText);

        // O fades to black and P fades back, each within two seconds.
        EngineHost.Press(KeyCode.O);
        EngineHost.Run(2);
        Assert.Equal(1, Alpha("Blackscreen"), 2);
        EngineHost.Press(KeyCode.P);
        EngineHost.Run(2);
        Assert.Equal(0, Alpha("Blackscreen"), 2);

        // The handset is clicked before the reload, so the HangedUp check after R shows that the
        // reload resets its state.
        Click("Sluchatko");
        GameManager before = GameManager.Instance;
        // R builds a new GameManager; two Steps pass before the day, handset, black screen and
        // date are checked against their starting values.
        EngineHost.Press(KeyCode.R);
        EngineHost.Step();
        EngineHost.Step();
        Assert.NotSame(before, GameManager.Instance);
        Assert.Equal(GameManager.Den.Pondeli, GameManager.Instance.day);
        Assert.Equal(fensavex.Sluchatko.State.HangedUp, Sluchatko.state);
        Assert.Equal(1, Alpha("Blackscreen"));
        Assert.Equal("Po 14. 12.", DisplejText);

        // Escape requests the quit after one Step.
        EngineHost.Press(KeyCode.Escape);
        EngineHost.Step();
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void KeypadButtonsShowSelectionPressAndIgnoreLockedClicks()
    {
        Load();
        EngineHost.Run(11);
        Lift();
        // The first child of key 1 is the selection marker, whose x scale shows whether the key is
        // hovered.
        Transform selection = Find("1").transform.GetChild(0);
        // Hovering grows the marker to 10 within 0.3 s; moving the hover to key 2 shrinks key 1's
        // marker back to 3.
        EngineHost.Hover(Find("1"));
        EngineHost.Run(0.3f);
        Assert.Equal(10, selection.localScale.x, 2);
        EngineHost.Hover(Find("2"));
        EngineHost.Run(0.3f);
        Assert.Equal(3, selection.localScale.x, 2);

        // Pressing shrinks the key below scale 1 and plays both its own emitter and DialSoundTag.
        EngineHost.MouseDown(Find("1"));
        EngineHost.Run(0.1f);
        Assert.True(Find("1").transform.localScale.x < 1);
        Assert.True(Playing("1"));
        Assert.True(Playing("DialSoundTag"));
        // A second MouseDown while the key is still held records no second digit, and after
        // release the key is back at scale 1.
        EngineHost.MouseDown(Find("1"));
        EngineHost.Run(0.3f);
        EngineHost.MouseUp();
        Assert.Single(GameManager.Instance.zmacknutyCisla);
        Assert.Equal(1, Find("1").transform.localScale.x, 3);

        // With nine digits in, dialing has started, and a click on A neither sounds nor adds a
        // digit.
        Dial("23456789");
        Click("A");
        Assert.False(Playing("A"), "a click during dialing does nothing");
        Assert.Equal(9, GameManager.Instance.zmacknutyCisla.Count);
    }

    [Fact]
    public void BookBouncesOnClickAndComesBackWhenLost()
    {
        Load();
        EngineHost.Step();
        GameObject book = Find("Book");
        var body = book.GetComponent<Rigidbody>();
        // The Collision is built by hand with Stul as the other object and delivered through
        // SendMessage as OnCollisionEnter.
        var floor = new Collision { gameObject = Find("Stul") };
        book.SendMessage("OnCollisionEnter", floor);
        Assert.False(Playing("Book"), "no landing sound right after the load");

        // A click throws the book up at 3 units per second with a sideways push between 0.01 and
        // 0.05.
        Click("Book");
        Assert.Equal(3, body.velocity.y);
        Assert.InRange(body.velocity.x, 0.01f, 0.05f);
        Assert.True(Playing("Book"));
        // A second click 0.5 s in leaves the running sound alone, so it ends on its own by 1.1 s
        // instead of starting over.
        EngineHost.Run(0.5f);
        Click("Book");
        EngineHost.Run(0.6f);
        Assert.False(Playing("Book"), "a sound still playing is not restarted");

        // Moving the book below the desk, to y -2, sends it back to BookReset with zero velocity
        // within one Step.
        book.transform.position = new Vector3(0.6f, -2, 0.2f);
        EngineHost.Step();
        Near(Find("BookReset").transform.position, book.transform.position);
        Near(Vector3.zero, body.velocity);

        // Ten seconds later a landing on Stul plays the sound, unlike the landing right after the
        // load.
        EngineHost.Run(10);
        book.SendMessage("OnCollisionEnter", floor);
        Assert.True(Playing("Book"));
    }

    [Fact]
    public void PapirBobsSquishesFollowsTheMouseAndStaysInItsLimits()
    {
        Load();
        EngineHost.Run(11);
        Transform papir = Find("Papir").transform;
        // After the opening the Papir moves up and down on its own.
        float y = papir.position.y;
        EngineHost.Run(0.3f);
        Assert.NotEqual(y, papir.position.y);

        EngineHost.MoveMouse(960, 540);
        // Holding the mouse on it squashes its x scale to 0.8 within 0.6 s; releasing brings it
        // back to 1.
        EngineHost.MouseDown(papir.gameObject);
        EngineHost.Run(0.6f);
        Assert.Equal(0.8f, papir.localScale.x, 2);
        Vector3 before = papir.position;
        // Moving the mouse 100 pixels right and 100 up drags the paper more than 0.05 in both x
        // and y within a frame while its z stays fixed.
        EngineHost.MoveMouse(1060, 640);
        EngineHost.Step();
        Assert.True(papir.position.x > before.x + 0.05f && papir.position.y > before.y + 0.05f);
        Assert.Equal(before.z, papir.position.z, 4);
        EngineHost.MouseUp();
        EngineHost.Run(0.6f);
        Assert.Equal(1, papir.localScale.x, 2);

        // Placed at x 2, outside its range, the paper is brought back to x 0.9 within two seconds.
        papir.position = new Vector3(2, 1.5f, -0.2f);
        EngineHost.Run(2);
        Assert.Equal(0.9f, papir.position.x, 2);
    }

    [Fact]
    public void PapirBobsAgainAfterItIsDropped()
    {
        Load();
        EngineHost.Run(11);
        Transform papir = Find("Papir").transform;
        // A short drag and drop must not leave the bobbing stopped: y still changes over the next
        // second.
        EngineHost.MoveMouse(960, 540);
        EngineHost.MouseDown(papir.gameObject);
        EngineHost.Step();
        EngineHost.MoveMouse(1000, 600);
        EngineHost.Step();
        EngineHost.MouseUp();
        EngineHost.Step();
        float y = papir.position.y;
        EngineHost.Run(1);
        Assert.NotEqual(y, papir.position.y, 3);

        // Hovering pauses the bobbing; leaving starts it again.
        EngineHost.Hover(null);
        EngineHost.Step();
        // One Step of hover is enough to pause; the check after leaving shows the bobbing restarts
        // rather than staying paused.
        EngineHost.Hover(papir.gameObject);
        EngineHost.Step();
        EngineHost.Hover(null);
        EngineHost.Step();
        y = papir.position.y;
        EngineHost.Run(1);
        Assert.NotEqual(y, papir.position.y, 3);
    }

    [Fact]
    public void CoinSlotMovesUpAndBackOnceAClick()
    {
        Load();
        EngineHost.Run(11);
        Transform part = Find("Penize").transform;
        // The click plays the VecNaPenize emitter and tilts the object about x within one Step.
        Click("VecNaPenize");
        EngineHost.Step();
        Assert.True(Playing("VecNaPenize"));
        Assert.NotEqual(0f, Find("VecNaPenize").transform.rotation.eulerAngles.x);
        EngineHost.Run(0.28f);
        // A second click 0.28 s into the movement is ignored: Penize is at 0.03 about 0.5 s after
        // the first click, and no new sound has started.
        Click("VecNaPenize");
        EngineHost.Run(0.2f);
        Assert.Equal(0.03f, part.localPosition.y, 3);
        EngineHost.Run(0.1f);
        Assert.False(Playing("VecNaPenize"), "the click during the move is ignored");
        // About 1.1 s after the first click Penize is back at 0 and the tilt has gone.
        EngineHost.Run(0.5f);
        Assert.Equal(0, part.localPosition.y, 3);
        Assert.Equal(0, Find("VecNaPenize").transform.rotation.eulerAngles.x, 3);
    }

    [Fact]
    public void LightFlickersInBurstsWithinItsRange()
    {
        // The fixed seed makes the waits for a burst repeatable.
        Random.InitState(3);
        Load();
        var flicker = Find("Svetlo").GetComponent<FlickeringLight>();
        var light = Find("Svetlo").GetComponent<Light>();
        // Up to 2000 Steps are allowed for a burst to begin.
        for (int i = 0; i < 2000 && !flicker.flickering; i++) EngineHost.Step();
        Assert.True(flicker.flickering);
        var seen = new System.Collections.Generic.HashSet<float>();
        int frames = 0;
        // During a burst the intensity stays between 0.4 and 1.2 and takes more than five distinct
        // values; the bounds of 10 and 102 frames stand for the 0.2 s and 2 s limits of a burst.
        while (flicker.flickering)
        {
            seen.Add(light.intensity);
            Assert.InRange(light.intensity, 0.4f, 1.2f);
            EngineHost.Step();
            Assert.True(++frames <= 102, "a burst lasts at most 2 s");
        }
        Assert.True(frames >= 10, "a burst lasts at least 0.2 s");
        Assert.True(seen.Count > 5);
        // If the next Step is outside a burst, the intensity holds where the burst left it.
        float after = light.intensity;
        EngineHost.Step();
        if (!flicker.flickering) Assert.Equal(after, light.intensity);

        for (int i = 0; i < 2000 && !flicker.flickering; i++) EngineHost.Step();
        Assert.True(flicker.flickering);
        // Deactivating the light during a burst and reactivating it must not leave it stuck: some
        // later Step changes the intensity again.
        light.gameObject.SetActive(false);
        EngineHost.Step();
        light.gameObject.SetActive(true);
        float stopped = light.intensity;
        bool again = false;
        for (int i = 0; i < 2000 && !again; i++)
        {
            EngineHost.Step();
            again = light.intensity != stopped;
        }
        Assert.True(again, "bursts start again after the light was deactivated mid-burst");
    }

    [Fact]
    public void PhoneEventMendsItsChoiceFlagsAtStart()
    {
        Load();
        var question = Find("Udalost2").GetComponent<PhoneEvent>();
        var hello = Find("Udalost1").GetComponent<PhoneEvent>();
        // Udalost2 is given hasVolby false and Udalost1 both flags true, so the next Step must
        // correct both.
        question.hasVolby = false;
        hello.hasVolby = true;
        hello.choiceDoesNotMatter = true;
        // Console output goes to a StringWriter so the logged corrections can be read, and is
        // restored in finally even if the Step throws.
        var log = new StringWriter();
        TextWriter output = System.Console.Out;
        System.Console.SetOut(log);
        try { EngineHost.Step(); }
        finally { System.Console.SetOut(output); }
        // The question gets hasVolby back as true and the greeting has both flags cleared, each
        // change leaving the message checked below.
        Assert.True(question.hasVolby);
        Assert.False(hello.hasVolby);
        Assert.False(hello.choiceDoesNotMatter);
        Assert.Contains("Udalost2Tenhle event má eventy v poli volby", log.ToString());
        Assert.Contains("ChoiceDoesNotMatter je ted false", log.ToString());
    }
}
