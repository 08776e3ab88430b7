using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using fensavex;
using PathCreation;
using PathCreation.Examples;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

namespace Booth
{
    /// <summary>
    /// The scenes, built in code as the editor would have saved them, with plain made-up data.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// These names are what LoadScene receives; Program loads "Booth" when no scene name is
        /// given.
        /// </summary>
        public static void Register()
        {
            EngineHost.Register("Booth", BuildBooth);
            EngineHost.Register("Paths", BuildPaths);
        }

        /// <summary>
        /// Position is set before parenting, and assigning a parent keeps the world position, so x,
        /// y, z are always world coordinates.
        /// </summary>
        static GameObject Make(string name, float x, float y, float z, Transform parent = null)
        {
            var go = new GameObject(name);
            go.transform.position = new Vector3(x, y, z);
            if (parent != null) go.transform.parent = parent;
            return go;
        }

        static StudioEventEmitter Sound(GameObject go, int lengthMs)
        {
            var emitter = go.AddComponent<StudioEventEmitter>();
            emitter.length = lengthMs;
            return emitter;
        }

        static void BuildBooth()
        {
            var gameManager = Make("GameManager", 0, 0, 0).AddComponent<GameManager>();
            var days = Make("Days", 0, 0, 0).AddComponent<Days>();

            var blackscreen = Make("Blackscreen", 0, 0, 0);
            blackscreen.AddComponent<CanvasGroup>();
            days.blackscreen = blackscreen.AddComponent<Blackscreen>();
            days.blackscreen.fadeTime = 1.5f;
            days.logo = Make("Logo", 0, 0, 0, blackscreen.transform).AddComponent<CanvasGroup>();
            days.demo = Make("Demo", 0, -0.2f, 0, blackscreen.transform).AddComponent<CanvasGroup>();
            days.credits = Make("Credits", 0, -0.4f, 0, blackscreen.transform).AddComponent<CanvasGroup>();
            // All three overlays start fully transparent.
            days.logo.alpha = days.demo.alpha = days.credits.alpha = 0;
            days.exitButton = Make("ExitButton", 0, -0.6f, 0, blackscreen.transform);
            days.exitButton.AddComponent<Button>().onClick.AddListener(gameManager.ExitGame);

            days.postProcess = Make("Volume", 0, 0, 0).AddComponent<Volume>();
            // The profile names appear in the look listing, which is how the active profile can be
            // told apart.
            days.dayProfile = new VolumeProfile { name = "Den" };
            days.nightProfile = new VolumeProfile { name = "Noc" };
            days.postProcess.profile = days.dayProfile;
            days.Day1 = Make("Den1", 0, 0, 1);
            days.Day2 = Make("Den2", 0, 0, 1);
            days.Day3 = Make("Den3", 0, 0, 1);
            days.startWithCutscene = true;
            days.startingDay = GameManager.Den.Pondeli;
            days.blackScreenDuration = 6;

            var camera = Make("Kamera", 0, 1.6f, -1.5f);
            camera.AddComponent<Camera>();
            days.cameraMovement = camera.AddComponent<CameraMovement>();
            days.cameraMovement.moveInTime = 2;
            days.cameraMovement.moveInDistance = 1;
            days.cameraMovement.bobbingAmount = 0.01f;

            // Starts on the same day as days.startingDay.
            gameManager.day = GameManager.Den.Pondeli;
            gameManager.days = days;
            gameManager.uiFadeTime = 0.1f;
            gameManager.uiInteractive = true;
            gameManager.waitTimeAfterNamackani = 3;
            gameManager.displejWaitTime = 2;
            gameManager.datum1 = "Po 14. 12.";
            gameManager.datum2 = "Ut 15. 12.";
            gameManager.datum3 = "St 16. 12.";
            gameManager.neniZvednutySluchatko = "Zvedni sluchatko";
            gameManager.vytaceni = "Vytacim";
            gameManager.cisloNeexistuje = "Cislo neexistuje";
            gameManager.chybiKredit = "Chybi kredit";
            gameManager.displej = Make("Displej", 0.1f, 1.55f, 0).AddComponent<TMPro.TextMeshPro>();
            gameManager.displej.text = gameManager.datum1;
            gameManager.dialSound = Sound(Make("DialSound", 0, 1.4f, 0), 0);
            gameManager.deadEndSound = Sound(Make("DeadEndSound", 0, 1.4f, 0), 0);

            var telefon = Make("Telefon", -0.2f, 1.3f, 0.05f);
            var sluchatkoObject = Make("Sluchatko", -0.3f, 1.45f, 0);
            var sluchatko = gameManager.sluchatko = sluchatkoObject.AddComponent<Sluchatko>();
            sluchatko.pickUpSound = Sound(sluchatkoObject, 500);
            sluchatko.initialPositionHelp = Make("SluchatkoVidlice", -0.3f, 1.45f, 0).transform;
            sluchatko.floatingFirstPosition = Make("SluchatkoVznaseni", 0, 1.55f, -0.5f).transform;
            sluchatko.magnetVlevo = Make("MagnetVlevo", -0.3f, 1.6f, -1.1f).transform;
            sluchatko.magnetVpravo = Make("MagnetVpravo", 0.3f, 1.6f, -1.1f).transform;
            sluchatko.magnetVlevo.rotation = Quaternion.Euler(0, 0, 90);
            sluchatko.magnetVpravo.rotation = Quaternion.Euler(0, 0, -90);
            sluchatko.waitTimeBeforeStartFloating = 1.5f;
            sluchatko.floatingRotationIntensity = 10;
            sluchatko.floatingIntensity = 0.02f;
            sluchatko.floatingFrequency = 2;
            sluchatko.xMovementLimit = 0.5f;
            sluchatko.yMovementLimit = new Vector2(1.2f, 1.9f);
            sluchatko.easingTime = 0.5f;
            sluchatko.floatingIntensityNearPhone = 0.005f;
            sluchatko.floatingFrequencyNearPhone = 1;

            var kabel = Make("Kabel", 0, 1, 0);
            var cable = kabel.AddComponent<PathCreator>();
            // The cable runs between the phone and the handset where they stand when the scene is
            // built.
            cable.bezierPath = new BezierPath(new[] { telefon.transform, sluchatkoObject.transform }, false, PathSpace.xyz);
            var ends = kabel.AddComponent<KabelAutoEndPoints>();
            ends.pathCreator = cable;
            ends.origin = telefon.transform;
            ends.target = sluchatkoObject.transform;
            ends.runInPlayMode = true;

            var dialSoundTag = Make("DialSoundTag", 0, 1.4f, 0);
            dialSoundTag.AddComponent<DialSoundTag>();
            Sound(dialSoundTag, 200);
            // Each character's index is its CudlikNumber, so this string must follow the enum's
            // order. Digits 0 to 9 keep their own value, which Number below relies on.
            string faces = "0123456789*#ABCD";
            for (int i = 0; i < faces.Length; i++)
            {
                // Four keys a row, 0.05 apart: key "6" (i = 6) sits at x 0.10, y 1.40.
                var button = Make(faces[i].ToString(), 0.05f * (i % 4), 1.45f - 0.05f * (i / 4), 0);
                var cudlik = button.AddComponent<Cudlik>();
                cudlik.cislo = (GameManager.CudlikNumber)i;
                // At the key's x and y, 0.01 nearer the camera in z; a world position, since Make
                // parents after placing.
                var selection = Make("Vyber", button.transform.position.x, button.transform.position.y, -0.01f, button.transform);
                selection.transform.localScale = new Vector3(10, 10, 10);
                cudlik.selectionMesh = selection.AddComponent<MeshRenderer>();
                Sound(button, 200);
            }

            // Each number works on one day only and switches to the event with the given ID;
            // 999999999 leads to event 999 below.
            gameManager.DialCombinations = new List<DialCombination>
            {
                Number("123456789", 1, GameManager.Den.Pondeli),
                Number("999999999", 999, GameManager.Den.Pondeli),
                Number("987654321", 10, GameManager.Den.Utery),
                Number("555555555", 20, GameManager.Den.Streda),
            };
            // The events chain through upcomingID: 1 leads to 2, whose choices 3 and 4 end the
            // day, and 999 leads back to 1.
            PhoneEvent halo = Call(GameManager.Den.Pondeli, 1, "Halo?", 4000, 2);
            PhoneEvent otazka = Call(GameManager.Den.Pondeli, 2, "1 = ano, 2 = ne", 3000, 2);
            otazka.disableButtonsTime = 1;
            otazka.volby = new[]
            {
                Call(GameManager.Den.Pondeli, 3, "Ano.", 2000, 3, GameManager.CudlikNumber.Jednicka, true),
                Call(GameManager.Den.Pondeli, 4, "Ne.", 2000, 4, GameManager.CudlikNumber.Dvojka, true),
            };
            otazka.hasVolby = true;
            // The event stays on its own object in the scene, so the returned one need not be
            // kept.
            Call(GameManager.Den.Pondeli, 999, "", 4000, 1);
            // Both choices lead to 13, and choiceDoesNotMatter is set for this event.
            PhoneEvent vyber = Call(GameManager.Den.Utery, 10, "Vyber si", 3000, 13);
            vyber.volby = new[]
            {
                Call(GameManager.Den.Utery, 11, "Jednicka.", 2000, 13, GameManager.CudlikNumber.Jednicka),
                Call(GameManager.Den.Utery, 12, "Dvojka.", 2000, 13, GameManager.CudlikNumber.Dvojka),
            };
            vyber.hasVolby = vyber.choiceDoesNotMatter = true;
            Call(GameManager.Den.Utery, 13, "Diky.", 2000, 13, GameManager.CudlikNumber.None, true);
            Call(GameManager.Den.Streda, 20, "Sbohem.", 2000, 20, GameManager.CudlikNumber.None, true);

            var book = Make("Book", 0.6f, 1.0f, 0.2f);
            book.AddComponent<Rigidbody>();
            Sound(book, 1000);
            var bookScript = book.AddComponent<Book>();
            bookScript.resetTransform = Make("BookReset", 0.6f, 1.0f, 0.2f).transform;
            // Only the tag marks the table; it gets no component of its own.
            Make("Stul", 0.5f, 0.9f, 0.2f).tag = "BookSoundTrigger";

            var papir = Make("Papir", -0.6f, 1.5f, -0.2f).AddComponent<Papir>();
            papir.floatingFirstPosition = Make("PapirVznaseni", -0.6f, 1.5f, -0.2f).transform;
            papir.squishAmount = 0.8f;
            papir.frequency = 2;
            papir.intensity = 0.02f;
            papir.easingTime = 0.3f;
            papir.xMovementLimit = 0.9f;
            papir.yMovementLimit = new Vector2(1.0f, 2.0f);

            var coinSlot = Make("VecNaPenize", 0.25f, 1.4f, 0);
            Sound(coinSlot, 500);
            var coinMove = coinSlot.AddComponent<VecNaPenizeMove>();
            coinMove.thingToMove = Make("Penize", 0.25f, 1.4f, 0, coinSlot.transform);
            coinMove.moveAmount = 0.03f;

            var light = Make("Svetlo", 0, 2.3f, 0);
            light.AddComponent<Light>();
            var flicker = light.AddComponent<FlickeringLight>();
            flicker.minIntensity = 0.4f;
            flicker.maxIntensity = 1.2f;
            flicker.smoothing = 5;
            flicker.flickerProbability = 0.01f;
        }

        /// <summary>
        /// d - '0' turns each digit character into its key: '7' gives 7. Only digits fit: '*' would
        /// give -6, not the '*' key, which is 10.
        /// </summary>
        static DialCombination Number(string digits, int eventId, GameManager.Den day) => new DialCombination
        {
            name = digits,
            activeDay = day,
            changeToEventIfDialed = eventId,
            numberCombination = digits.Select(d => (GameManager.CudlikNumber)(d - '0')).ToArray(),
        };

        /// <summary>
        /// Puts a PhoneEvent on an object named "Udalost" plus the ID, with a sound of the given
        /// length in milliseconds.
        /// </summary>
        static PhoneEvent Call(GameManager.Den day, int id, string text, int lengthMs, int upcomingId,
            GameManager.CudlikNumber key = GameManager.CudlikNumber.None, bool endsTheDay = false)
        {
            var go = Make("Udalost" + id, 0, 1.4f, 0);
            Sound(go, lengthMs);
            var call = go.AddComponent<PhoneEvent>();
            call.day = day;
            call.ID = id;
            call.textNaDispleji = text;
            call.upcomingID = upcomingId;
            call.cudlikToTrigger = key;
            call.endsTheDay = endsTheDay;
            // Starts with an empty choice array rather than null; callers replace it where there
            // are choices.
            call.volby = new PhoneEvent[0];
            return call;
        }

        /// <summary>
        /// Each point gets a new "Anchor" prefab instance; the Bezier path copies the positions
        /// when it is built.
        /// </summary>
        static Transform[] Anchors(params Vector3[] points) => points.Select(p =>
        {
            var anchor = EngineHost.Prefab("Anchor");
            anchor.transform.position = p;
            return anchor.transform;
        }).ToArray();

        static void BuildPaths()
        {
            var pathObject = Make("Path", 0, 0, 0);
            var creator = pathObject.AddComponent<PathCreator>();
            // A straight two-anchor path from the origin, 5 units along x.
            creator.bezierPath = new BezierPath(Anchors(new Vector3(0, 0, 0), new Vector3(5, 0, 0)), false, PathSpace.xyz);
            var generator = pathObject.AddComponent<GeneratePathExample>();
            // Corners of a 10 by 10 square in the xz plane.
            generator.waypoints = new[]
            {
                Make("Waypoint1", 0, 0, 0).transform, Make("Waypoint2", 10, 0, 0).transform,
                Make("Waypoint3", 10, 0, 10).transform, Make("Waypoint4", 0, 0, 10).transform,
            };
            var placer = pathObject.AddComponent<PathPlacer>();
            placer.pathCreator = creator;
            placer.prefab = EngineHost.Prefab("Marker");
            placer.holder = Make("Markers", 0, 0, 0);
            placer.spacing = 3;

            var spawner = Make("Spawner", 0, 0, 0).AddComponent<PathSpawner>();
            spawner.pathPrefab = EngineHost.Prefab("SpawnPath").AddComponent<PathCreator>();
            spawner.pathPrefab.bezierPath = new BezierPath(
                Anchors(new Vector3(0, 0, 0), new Vector3(2, 0, 3), new Vector3(0, 0, 6)), false, PathSpace.xyz);
            spawner.followerPrefab = EngineHost.Prefab("Follower").AddComponent<PathFollower>();
            spawner.followerPrefab.speed = 2;
            spawner.spawnPoints = new[] { Make("Spawn1", -5, 0, -5).transform, Make("Spawn2", 5, 0, -5).transform };
        }
    }
}
