/*
 * Exercises the shark-tracking task. The Shark helper wires a CameraSwitch, an inactive tracking
 * camera and the TrackAShark tracker under it, and Counter builds a SharkTrackerCounter whose
 * TMP_Text, GameObject and Canvas fields are filled by reflection. Catch reproduces the hierarchy
 * a successful catch leaves, so counter tests need not fly the tracker. Tests drive keys and time,
 * then check canvases, lights, sounds, border transforms and the rows in Task1_Results.csv, read
 * back through Results. The constructor's camera, canvases, player and skip object are shared by
 * every shark a test makes.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class Task1Tests : EngineTest
{
    /// <summary>
    /// xUnit creates one instance per test, so each test gets fresh copies of these shared objects.
    /// </summary>
    readonly Camera main;
    readonly Canvas prompt, congrats, tryAgain;
    readonly GameObject player, skip;

    public Task1Tests()
    {
        main = MainCamera();
        prompt = Add<Canvas>("Prompt");
        congrats = Add<Canvas>("Congrats", active: false);
        tryAgain = Add<Canvas>("Try again", active: false);
        player = Obj("Diver-Player");
        skip = Obj("Skip", active: false);
    }

    /// <summary>A shark with its model, miss zone and camera holder, which holds the tracker.</summary>
    TrackAShark Shark(string species, float x = 0)
    {
        var shark = Obj(species, tag: "Shark");
        shark.transform.position = new Vector3(x, 0, 5);
        var view = shark.AddComponent<CameraSwitch>();
        view.mainCamera = main;
        view.canvasToCheck = prompt;
        view.player = player;
        // The model child also carries the Shark tag and a collider, so reaching the model counts
        // as reaching the shark.
        Obj("Sketchfab_model", shark, tag: "Shark").AddComponent<Collider>();
        var miss = Obj("Miss", shark, tag: "Miss").AddComponent<Collider>();
        // The miss zone sits 3 units beside the shark, so a tracker moved there touches the miss
        // zone and not the shark.
        miss.transform.position = shark.transform.position + new Vector3(3, 0, 0);
        // The tracking camera starts inactive, 3 units in front of the shark.
        view.secondaryCamera = Add<Camera>("TrackingCamera", shark, active: false);
        view.secondaryCamera.transform.position = shark.transform.position + new Vector3(0, 0, -3);
        // The tracker is a child of the camera, half a unit towards the shark, so it moves with
        // the camera until a catch reparents it.
        var tracker = Add<TrackAShark>("TrackingDevice", view.secondaryCamera.gameObject, active: false);
        view.trackingDevice = tracker.gameObject;
        tracker.transform.position = view.secondaryCamera.transform.position + new Vector3(0, 0, 0.5f);
        tracker.gameObject.AddComponent<Animator>();
        tracker.gameObject.AddComponent<Rigidbody>();
        tracker.gameObject.AddComponent<Collider>().size = new Vector3(0.2f, 0.2f, 0.2f);
        Add<Light>("Point Light", tracker.gameObject);
        tracker.referenceCamera = view.secondaryCamera;
        tracker.congratulationCanvas = congrats;
        tracker.tryagain = tryAgain;
        tracker.withScript = shark;
        tracker.missSound = Add<AudioSource>("Miss sound");
        tracker.correctSound = Add<AudioSource>("Correct sound");
        // The net starts inactive and is tagged Trash.
        tracker.trash = Obj("Net", shark, active: false, tag: "Trash");
        tracker.skipped = skip;
        return tracker;
    }

    static SharkTrackerCounter Counter()
    {
        var counter = Add<SharkTrackerCounter>("Counter", active: false);
        // Every public TMP_Text, GameObject or Canvas field gets a fresh object named after the
        // field, and canvases start hidden. Fields of other types are left to the assignments
        // below.
        foreach (var field in typeof(SharkTrackerCounter).GetFields())
        {
            if (field.FieldType == typeof(TMP_Text)) field.SetValue(counter, Add<TMP_Text>(field.Name));
            if (field.FieldType == typeof(GameObject)) field.SetValue(counter, Obj(field.Name));
            if (field.FieldType == typeof(Canvas)) field.SetValue(counter, Add<Canvas>(field.Name, active: false));
        }
        counter.mainCamera = Camera.main;
        // Blacktip has two facts and the other species one. Consecutive blacktip catches can then
        // differ, and a third catch wraps around.
        counter.hammerheadfacts = new[] { "h" };
        counter.blacktipfacts = new[] { "b1", "b2" };
        counter.whalesharkfacts = new[] { "w" };
        counter.bronzesharkfacts = new[] { "c" };
        // The counter is activated last, so its first run sees every field already set.
        counter.gameObject.SetActive(true);
        return counter;
    }

    /// <summary>
    /// Two BlackTip, two WhaleShark, one Hammerhead and one BronzeShark. The totals the tests
    /// expect, such as "0/2" for blacktip and "1/1" for hammerhead, match these counts.
    /// </summary>
    static readonly string[] Targets = { "BlackTip", "BlackTip", "WhaleShark", "WhaleShark", "Hammerhead", "BronzeShark" };
    static string[] Results() => File.ReadAllLines(Data("Task1/Task1_Results.csv"));

    // What a catch leaves: the tracker on the shark and its camera holder removed.
    static void Catch(TrackAShark tracker)
    {
        // The tracker moves up to the shark before the holder is destroyed. Destroying a
        // GameObject also destroys its children.
        var holder = tracker.transform.parent;
        tracker.transform.SetParent(holder.parent);
        Object.Destroy(holder.gameObject);
    }

    [Fact]
    public void TrackerSticksToItsSharkThenReturnsToTheMainCamera()
    {
        var tracker = Shark("BlackTip");
        // The first step lets the CameraSwitch start.
        Engine.Step();
        // Keypad1 switches to the tracking view, hiding the main camera.
        Engine.Press(KeyCode.Keypad1);
        Engine.Step();
        Assert.False(main.gameObject.activeSelf);
        // Within 2.5 seconds the tracker has reached the shark: the congratulation canvas is
        // shown, the correct sound plays and the light turns green.
        Engine.Run(2.5f);
        Assert.True(congrats.gameObject.activeSelf);
        Assert.True(tracker.correctSound.isPlaying);
        Assert.Equal(Color.green, tracker.GetComponentInChildren<Light>().color);
        Vector3 stuck = tracker.transform.position;
        Engine.Run(5f);
        // For the next 5 seconds the tracker stays where it stuck. By then the view is back on the
        // main camera and the congratulation canvas is hidden.
        Assert.Equal(stuck, tracker.transform.position);
        Assert.True(main.gameObject.activeSelf);
        Assert.False(congrats.gameObject.activeSelf);
        // The tracker ends parented to the shark root with the TrackingCamera holder gone, the
        // same state Catch produces.
        Assert.Equal("BlackTip", tracker.transform.parent.name);
        Assert.Null(tracker.transform.parent.Find("TrackingCamera"));
        Engine.Run(1f);
        // A further second shows the main camera stays active.
        Assert.True(main.gameObject.activeSelf);
    }

    [Fact]
    public void MissZoneCountsMissesShowsTryAgainAndSlowsEverySecondMiss()
    {
        var tracker = Shark("BlackTip");
        // Activating the holder and tracker directly skips the CameraSwitch keypress.
        tracker.transform.parent.gameObject.SetActive(true);
        tracker.gameObject.SetActive(true);
        Engine.Step();
        var animator = tracker.GetComponent<Animator>();
        // After JoystickButton1 the tracker's animator is disabled until a miss re-enables it.
        Engine.Press(KeyCode.JoystickButton1);
        Engine.Step();
        Assert.False(animator.enabled);
        // Speed starts at 1 and drops by 0.1 on every second miss: 1, 0.9, 0.9, 0.8.
        float[] speeds = { 1f, 0.9f, 0.9f, 0.8f };
        for (int miss = 0; miss < 4; miss++)
        {
            // Touching the miss zone at x 3 counts a miss, re-enables the animator and shows
            // try-again. Moving away and waiting a second keeps the four misses apart.
            tracker.transform.position = new Vector3(3, 0, 5);
            Engine.Step();
            Assert.True(animator.enabled);
            Assert.True(tryAgain.gameObject.activeSelf);
            Assert.Equal(speeds[miss], animator.speed, 3);
            tracker.transform.position = new Vector3(10, 0, 5);
            Engine.Run(1f);
        }
        // The four misses show both in GetTotalMissing and in four miss sound plays.
        Assert.Equal(4, tracker.GetTotalMissing());
        Assert.Equal(4, tracker.missSound.played.Count);
        Engine.Run(2f);
        // Two more seconds hide try-again, and no correct sound has played.
        Assert.False(tryAgain.gameObject.activeSelf);
        Assert.False(tracker.correctSound.isPlaying);
    }

    [Fact]
    public void CounterCountsTaggedSharksShowsFactsAndWritesOneRowAtTheTargets()
    {
        var counter = Counter();
        // Sharks are spaced 10 units apart on x so their miss zones and trackers do not overlap.
        var trackers = Targets.Select((s, i) => Shark(s, 10 * i)).ToArray();
        Engine.Step();
        Assert.Equal("0/2", counter.blacktipc.text);
        // Catching the first five leaves only the BronzeShark, so bronze reads "0/1" while the
        // fun-fact canvas is up and the end display is still hidden.
        foreach (var tracker in trackers.Take(5)) Catch(tracker);
        Engine.Run(1.5f);
        Assert.Equal("2/2", counter.blacktipc.text);
        Assert.Equal("1/1", counter.hammerheadc.text);
        Assert.Equal("0/1", counter.bronzec.text);
        Assert.True(counter.funcanvas.gameObject.activeSelf);
        Assert.False(counter.endDisplay.gameObject.activeSelf);
        Catch(trackers[5]);
        Engine.Run(1f);
        // The sixth catch completes every target, showing the end display and writing the row.
        Assert.True(counter.endDisplay.gameObject.activeSelf);
        // The expected row is ID 0, an elapsed time as hh:mm:ss with a fraction, then zero borders
        // shrunk, fins missed and extra sharks.
        Assert.Equal("ID,Time_Conclude_Task1,Number_Border_Shrinked,Number_Fin_Missed,Additional_Sharks_Caught", Results()[0]);
        Assert.Matches(@"^0,00:00:\d\d\.\d+,0,0,0$", Results()[1]);
        // More BlackTip sharks after the end, one of them caught, must not add a second row.
        Shark("BlackTip", 100);
        Engine.Step();
        Catch(Shark("BlackTip", 110));
        Engine.Run(1f);
        Assert.Equal(2, Results().Length);
    }

    [Fact]
    public void ResultsRowTakesTheNextIdAndCountsMissesAndExtraSharks()
    {
        // After a seeded row with ID 3, the new row is expected with ID 4, one more than the last
        // row's ID.
        File.WriteAllLines(Data("Task1/Task1_Results.csv"), new[] { "ID,x", "3,00:01:00,0,0,0" });
        var counter = Counter();
        // A seventh shark, a second BronzeShark, goes beyond the targets and is expected in the
        // last column as one additional shark.
        var trackers = Targets.Append("BronzeShark").Select((s, i) => Shark(s, 10 * i)).ToArray();
        // Two misses set directly on that tracker are expected in the Number_Fin_Missed column.
        trackers[6].TotalMissing = 2;
        foreach (var tracker in trackers) Catch(tracker);
        Engine.Run(1f);
        Assert.Matches(@"^4,[^,]+,0,2,1$", Results()[2]);
    }

    [Fact]
    public void BordersShrinkAfterEachMinuteWithoutACatchAtMostSixTimes()
    {
        var counter = Counter();
        var tracker = Shark("BlackTip");
        // A catch at 59.9 seconds restarts the minute, so nothing has shrunk 59.9 seconds after
        // it, and the first shrink comes in the next 0.2 seconds.
        Engine.Run(59.9f);
        Catch(tracker);
        Engine.Run(59.9f);
        Assert.Equal(Vector3.one, counter.topBorder.transform.localScale);
        Engine.Run(0.2f);
        // One shrink takes the top border's x scale from 1 to -1.5 and places the four borders 15
        // units from the origin on opposite sides.
        Assert.Equal(new Vector3(-1.5f, 1, 1), counter.topBorder.transform.localScale);
        Assert.Equal(new Vector3(-15, 0, 0), counter.topBorder.transform.position);
        Assert.Equal(new Vector3(15, 0, 0), counter.bottomBorder.transform.position);
        Assert.Equal(new Vector3(0, 0, -15), counter.leftBorder.transform.position);
        Assert.Equal(new Vector3(0, 0, 15), counter.rightBorder.transform.position);
        // 420 seconds in 0.1 second steps is seven more minutes. At 2.5 per shrink the scale would
        // reach -16.5, but it stops at -14, six shrinks from 1.
        Engine.Run(420f, 0.1f);
        Assert.Equal(new Vector3(-14, 1, 1), counter.topBorder.transform.localScale);
    }

    [Fact]
    public void FunFactsOfASpeciesFollowInTurnAndWrap()
    {
        var counter = Counter();
        var trackers = new[] { Shark("BlackTip"), Shark("BlackTip", 10), Shark("Hammerhead", 20) };
        Engine.Step();
        // A 0.04 second run after each catch lets the counter update funfacts before the text is
        // read.
        var facts = trackers.Select(t => { Catch(t); Engine.Run(0.04f); return counter.funfacts.text; }).ToArray();
        Assert.NotEqual(facts[0], facts[1]);
        // The text is "Sabias que: ", a newline, then one fact of the species. Two blacktip
        // catches give b1 and b2 in some order.
        Assert.All(facts.Take(2), f => Assert.Matches("^Sabias que: \nb[12]$", f));
        Assert.Equal("Sabias que: \nh", facts[2]);
        // A third blacktip catch wraps back to the first fact shown.
        Catch(Shark("BlackTip", 30));
        Engine.Run(0.04f);
        Assert.Equal(facts[0], counter.funfacts.text);
    }

    [Fact]
    public void SkipPartFreesTheTrackersAndEndsTheTaskWithOneRow()
    {
        var counter = Counter();
        var trackers = Targets.Select((s, i) => Shark(s, 10 * i)).ToArray();
        var skipPart = Obj("Skip part", active: false).AddComponent<SkipPart>();
        skipPart.object_w_c = counter.gameObject;
        // cam_track gets every tracking-camera holder.
        skipPart.cam_track = trackers.Select(t => t.transform.parent.gameObject).ToArray();
        skipPart.gameObject.SetActive(true);
        Engine.Run(1f);
        // After a second, every tracker is active under a Shark-tagged parent, and every holder
        // compares equal to null because it was destroyed.
        Assert.All(trackers, t => Assert.True(t.gameObject.activeInHierarchy && t.transform.parent.CompareTag("Shark")));
        Assert.All(skipPart.cam_track, holder => Assert.True(holder == null));
        // Skipping ends the task the same way as catching every target: the end display is shown
        // and one row is written.
        Assert.True(counter.endDisplay.gameObject.activeSelf);
        Assert.Equal(2, Results().Length);
    }

    [Fact]
    public void TrackGreenLightsGreenOnASharkAheadOnTouchOrWhenTheAnimationEnds()
    {
        var green = Add<TrackGreen>("Tracker", active: false);
        var animator = green.gameObject.AddComponent<Animator>();
        green.gameObject.AddComponent<Rigidbody>();
        green.gameObject.AddComponent<Collider>();
        green.lightComponent = green.gameObject.AddComponent<Light>();
        green.gameObject.SetActive(true);
        // Speed 0 freezes the animation, so only the shark's position can change the light until
        // the speed is restored.
        animator.speed = 0;
        var shark = Obj("Shark", tag: "Shark").AddComponent<Collider>();
        shark.transform.position = new Vector3(50, 0, 0);
        Engine.Step();
        // A shark 50 units away on x leaves the light yellow.
        Assert.Equal(Color.yellow, green.lightComponent.color);
        // Rotating (-10, 0, 0) by -12.5 degrees about y puts the shark 10 units out, 12.5 degrees
        // off the -x axis. Green shows this counts as a shark ahead.
        shark.transform.position = Quaternion.Euler(0, -12.5f, 0) * Vector3.left * 10;
        Engine.Step();
        Assert.Equal(Color.green, green.lightComponent.color);
        // A touching shark keeps the light green at intensity 20.
        shark.transform.position = new Vector3(0, 0.5f, 0.5f);
        Engine.Step();
        Assert.Equal(Color.green, green.lightComponent.color);
        Assert.Equal(20, green.lightComponent.intensity);
        // A Miss-tagged collider touching and then leaving does not change the colour.
        var miss = Obj("Rock", tag: "Miss").AddComponent<Collider>();
        miss.transform.position = new Vector3(0, -0.6f, -0.6f);
        Engine.Step();
        miss.transform.position = new Vector3(0, -50, 0);
        Engine.Step();
        Assert.Equal(Color.green, green.lightComponent.color);
        // Moving the shark away brings yellow back, so neither the sighting nor the touch latches.
        shark.transform.position = new Vector3(50, 0, 0);
        Engine.Step();
        Assert.Equal(Color.yellow, green.lightComponent.color);
        animator.speed = 1;
        // Once the animation runs again it ends within 1.1 seconds, turning the light green at
        // intensity 30.
        Engine.Run(1.1f);
        Assert.Equal(Color.green, green.lightComponent.color);
        Assert.Equal(30, green.lightComponent.intensity);
    }

    [Fact]
    public void RandomSpeedTrackerGivesTheAnimatorASpeedInTheRange()
    {
        var random = Add<RandomSpeedTracker>("Random");
        random.game = Obj("Tracker");
        var animator = random.game.AddComponent<Animator>();
        random.minVelocity = 0.4f;
        random.maxVelocity = 0.5f;
        Engine.Step();
        // The speed is drawn once, at the first step, within minVelocity and maxVelocity.
        Assert.InRange(animator.speed, 0.4f, 0.5f);
    }

    [Fact]
    public void AnimalsWanderInsideThePlanesAtTheirHeightFacingWhereTheyGo()
    {
        // Four 10 by 10 planes centred at (±5, 0, ±5) tile the square from -10 to 10 on x and z.
        for (int i = 0; i < 4; i++)
        {
            var plane = Obj(i == 0 ? "Plane" : $"Plane ({i})").AddComponent<Collider>();
            plane.transform.position = new Vector3(i % 2 == 0 ? -5 : 5, 0, i < 2 ? -5 : 5);
            plane.transform.localScale = new Vector3(10, 0.1f, 10);
        }
        var animal = Add<AnimalsMovement>("Shark");
        animal.transform.position = new Vector3(0, 3, 0);
        animal.rotationSpeed = 100;
        Engine.Step();
        // Over 500 frames the animal must stay in that square and at height 3. On any frame where
        // it moves more than 0.09 units it must face along its motion.
        for (int frame = 0; frame < 500; frame++)
        {
            Vector3 before = animal.transform.position;
            Engine.Step();
            Vector3 moved = animal.transform.position - before;
            Assert.InRange(animal.transform.position.x, -10, 10);
            Assert.InRange(animal.transform.position.z, -10, 10);
            Assert.Equal(3, animal.transform.position.y);
            if (moved.magnitude > 0.09f) Near(moved.normalized, animal.transform.forward);
        }
    }
}
