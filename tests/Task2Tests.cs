/*
 * Exercises the second task, where sharks carry nets that a quiz removes. Quiz builds a QnA with
 * two options per question, highlight objects and sounds. Answer finds the right option in the
 * Right table, moves the highlight with JoystickButton5, confirms with JoystickButton1 and waits
 * for the next question. QuizAlone runs the quiz against one net, while Task2On puts Task2 on the
 * radar so the help screen, trash camera, rules, quiz and results row can run. NearBoat decides
 * which sharks get nets. Results go to numbered quiz logs and Task2_Results.csv.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Task2Tests : EngineTest
{
    /// <summary>
    /// The right option for each question text the Quiz helper sets; Answer uses it to decide which
    /// option to pick.
    /// </summary>
    static readonly Dictionary<string, string> Right = new Dictionary<string, string>
    {
        ["Q1"] = "R1", ["Q2"] = "R2", ["T1"] = "Verdadeiro", ["T2"] = "Falso", ["D1"] = "Sim",
    };

    static QnA Quiz(int version, GameObject radar)
    {
        // The quiz starts inactive so its version and arrays are set before it first runs.
        var q = Add<QnA>("Quiz", active: false);
        q.version = version;
        q.questions = new[] { "Q1", "Q2" };
        q.answers = new[] { "R1", "W1", "R2", "W2" };
        q.questions2 = new[] { "T1", "T2" };
        q.true_false = new[] { "Verdadeiro", "Falso" };
        q.decisions = new[] { "D1" };
        q.answers3 = new[] { "Sim" };
        q.firstquestionary = Add<TMP_Text>("Question", q.gameObject);
        // Each option has a label and an "On" child holding the Image panel that Panel reads for
        // the feedback colour.
        TMP_Text Option(string name)
        {
            var option = Obj(name, q.gameObject);
            Add<Image>("Panel", Obj("On", option));
            return Add<TMP_Text>("Label", option);
        }
        q.answer1 = Option("Option 1");
        q.answer2 = Option("Option 2");
        q.one = Obj("Highlight 1", q.gameObject);
        q.two = Obj("Highlight 2", q.gameObject);
        q.radar = radar;
        q.missSound = Add<AudioSource>("Miss");
        // The tests expect the cheer clip to be played on the miss source right after this clip.
        q.missSound.clip = new AudioClip("miss", 1.5f);
        q.motivationalSounds = new[] { new AudioClip("cheer") };
        q.correctSound = Add<AudioSource>("Correct");
        return q;
    }

    /// <summary>
    /// Walks from an option's label to its feedback panel through the "On" child.
    /// </summary>
    static Image Panel(TMP_Text answer) => answer.transform.parent.Find("On").Find("Panel").GetComponent<Image>();

    /// <summary>Picks the right or a wrong option with the shoulder buttons, confirms it (twice: again a frame later) and waits for the next question.</summary>
    static string Answer(QnA q, bool right, bool twice = false)
    {
        // The right option comes from the current question's text, so the helper works whatever
        // order the options are shown in.
        bool firstIsRight = q.answer1.text == Right[q.firstquestionary.text];
        bool wantFirst = firstIsRight == right;
        // The active state of one shows whether the first option is highlighted. One
        // JoystickButton5 press moves the highlight when it is on the other option.
        if (wantFirst != q.one.activeSelf)
        {
            Engine.Press(KeyCode.JoystickButton5);
            Engine.Step();
        }
        var chosen = wantFirst ? q.answer1 : q.answer2;
        // The text is read before confirming because the labels change for the next question.
        string text = chosen.text;
        Engine.Press(KeyCode.JoystickButton1);
        Engine.Step();
        // On confirm, the chosen option's panel turns green if right and red if wrong.
        Assert.Equal(right ? Color.green : Color.red, Panel(chosen).color);
        // The second press comes a frame after the first; the callers check it is not counted as
        // another answer.
        if (twice) { Engine.Press(KeyCode.JoystickButton1); Engine.Step(); }
        // A 1.1 second wait lets the next question appear.
        Engine.Run(1.1f);
        return text;
    }

    /// <summary>
    /// The net is a Trash-tagged child of the shark holding a Rope child with the Renderer. Callers
    /// reach the net through the renderer's transform.parent.parent.
    /// </summary>
    static Renderer Net(GameObject shark, bool active = true)
    {
        var net = Obj("Net", shark, active, tag: "Trash");
        return Add<Renderer>("Mesh", Obj("Rope", net));
    }

    static (QnA quiz, Task2 task) QuizAlone(int version)
    {
        // The radar starts inactive, and Task2 gets the net directly as fishNetOrHook.
        var radar = Obj("Radar", active: false);
        var task = radar.AddComponent<Task2>();
        task.fishNetOrHook = Net(Obj("Shark")).transform.parent.parent;
        var quiz = Quiz(version, radar);
        quiz.gameObject.SetActive(true);
        Engine.Step();
        return (quiz, task);
    }

    /// <summary>Task2 on the radar object, with its canvases and the quiz it hands the net to.</summary>
    static QnA Task2On(GameObject radar, GameObject player, Camera main)
    {
        var task = radar.AddComponent<Task2>();
        task.player = player;
        task.main = main;
        task.help = Add<Canvas>("Help", active: false);
        task.counter = Add<Canvas>("Counter");
        task.endtaskPanel = Add<Canvas>("End panel", active: false);
        task.sharkWNFin = Obj("Shark with net", active: false);
        task.rules = Obj("Rules", active: false);
        var quiz = Quiz(0, radar);
        // Task2 is handed the quiz through a Canvas on the quiz's own object.
        task.qna = quiz.gameObject.AddComponent<Canvas>();
        return quiz;
    }

    /// <summary>
    /// The log for player number 0.
    /// </summary>
    static string Log() => File.ReadAllText(Data("Task2/Task2Quiz/Task2Quiz_0.txt"));

    [Fact]
    public void QuizChecksLogsFadesTheNetAndFreesTheSharkAfterThreeRightInARow()
    {
        var (quiz, task) = QuizAlone(0);
        var mesh = task.fishNetOrHook.GetComponentInChildren<Renderer>();
        // changed is set so the test can see the quiz clear it when done.
        task.changed = true;
        // The net's alpha steps from 1 to 0.7, 0.3 and then 0 over three right answers in a row.
        float[] alphas = { 0.7f, 0.3f };
        for (int i = 0; i < 2; i++)
        {
            // The first answer is confirmed twice, yet alpha is 0.7, so the extra press does not
            // count again.
            Answer(quiz, true, twice: i == 0);
            Assert.Equal(alphas[i], mesh.material.color.a, 3);
            // After the wait the first option's panel is back to white for the next question.
            Assert.Equal(Color.white, Panel(quiz.answer1).color);
        }
        // The log opens with a header, then one "question / chosen / True" line per answer.
        Assert.StartsWith("Question / Answer / Correct \n\n", Log());
        Assert.Contains("Q1 / R1 / True\n", Log());
        Answer(quiz, true);
        Assert.Equal(0f, mesh.material.color.a);
        Assert.True(quiz.done);
        Assert.False(task.changed);
        Assert.False(quiz.gameObject.activeSelf);
        // Three correct sounds, one per right answer, despite the double press.
        Assert.Equal(3, quiz.correctSound.played.Count);
    }

    [Fact]
    public void WrongAnswerResetsTheStreakAndTheNetAndQuestionsWrap()
    {
        var (quiz, task) = QuizAlone(1);
        var mesh = task.fishNetOrHook.GetComponentInChildren<Renderer>();
        var asked = new List<string> { quiz.firstquestionary.text };
        Answer(quiz, true);
        asked.Add(quiz.firstquestionary.text);
        Answer(quiz, true);
        asked.Add(quiz.firstquestionary.text);
        // A wrong third answer puts the net back to alpha 1 and plays the cheer after the miss.
        // Two questions wrap, so the third asked is the first again.
        Answer(quiz, false);
        Assert.Equal(1f, mesh.material.color.a);
        Assert.Equal(new[] { "cheer" }, quiz.missSound.played.Skip(1).Select(c => c.name));
        Assert.Equal(asked[0], asked[2]);
        Assert.NotEqual(asked[0], asked[1]);
        // After the reset the streak is rebuilt: two right answers leave the quiz open and the
        // third closes it.
        Answer(quiz, true);
        Answer(quiz, true);
        Assert.True(quiz.gameObject.activeSelf);
        Answer(quiz, true);
        Assert.False(quiz.gameObject.activeSelf);
    }

    [Fact]
    public void TrueFalseAndDecisionVersionsCheckAndLogTheChosenOption()
    {
        for (int version = 2; version <= 3; version++)
        {
            // Each version starts from a reset engine.
            Engine.Reset();
            var (quiz, _) = QuizAlone(version);
            string question = quiz.firstquestionary.text;
            // Swapping the labels puts the right option first, so a wrong pick is the second
            // label. The log must record that chosen option, not the first one.
            if (quiz.answer2.text == Right[question]) (quiz.answer1.text, quiz.answer2.text) = (quiz.answer2.text, quiz.answer1.text);
            string wrong = Answer(quiz, false);
            Assert.Equal(new[] { "miss", "cheer" }, quiz.missSound.played.Select(c => c.name));
            string log = Log();
            Assert.Contains($"{question} / {wrong} / False\n", log);
            Assert.DoesNotContain($"{question} / {Right[question]} / False", log);
            // The log is deleted so the next version writes number 0 again.
            File.Delete(Data("Task2/Task2Quiz/Task2Quiz_0.txt"));
        }
    }

    [Fact]
    public void EachPlayerGetsTheNextFreeQuizLog()
    {
        // With logs 0 and 2 present, the new log is 3: one past the highest, not the free gap at
        // 1.
        File.WriteAllText(Data("Task2/Task2Quiz/Task2Quiz_0.txt"), "");
        File.WriteAllText(Data("Task2/Task2Quiz/Task2Quiz_2.txt"), "");
        var (quiz, _) = QuizAlone(0);
        Answer(quiz, true);
        Assert.Contains(" / True", File.ReadAllText(Data("Task2/Task2Quiz/Task2Quiz_3.txt")));
    }

    [Fact]
    public void RadarMarkerFollowsItsTargetAndColoursByTrashState()
    {
        var shark = Obj("BlackTip", tag: "Shark");
        var trash = Net(shark, active: false).transform.parent.parent.gameObject;
        var marker = Add<RadarObjectMovement>("Radar", active: false);
        var sprite = marker.gameObject.AddComponent<SpriteRenderer>();
        marker.objectToFollow = trash;
        // The marker sits at height 50, above the shark.
        marker.transform.position = new Vector3(0, 50, 0);
        marker.gameObject.SetActive(true);
        shark.transform.position = new Vector3(4, -3, 7);
        Engine.Step();
        // The marker takes x and z from the shark carrying the followed net and keeps its own
        // height 50.
        Assert.Equal(new Vector3(4, 50, 7), marker.transform.position);
        // Green while the net is inactive.
        Assert.Equal(Color.green, sprite.color);
        trash.SetActive(true);
        Engine.Step();
        // Red once the net is active.
        Assert.Equal(Color.red, sprite.color);
        // quiz_Done turns the marker green again even though the net stays active.
        marker.quiz_Done = true;
        Engine.Step();
        Assert.Equal(Color.green, sprite.color);
        // A marker following a Hook on a Shark-tagged object with a TrackingCamera child is
        // expected to be fully transparent.
        var untagged = Obj("Hammerhead", tag: "Shark");
        Obj("TrackingCamera", untagged);
        var hidden = Add<RadarObjectMovement>("Radar", active: false);
        hidden.gameObject.AddComponent<SpriteRenderer>();
        hidden.objectToFollow = Obj("Hook", untagged, tag: "Trash");
        hidden.gameObject.SetActive(true);
        Engine.Step();
        Assert.Equal(0f, hidden.GetComponent<SpriteRenderer>().color.a);
        // A marker with no objectToFollow must run 0.1 seconds without throwing.
        Add<RadarObjectMovement>("Unassigned").gameObject.AddComponent<SpriteRenderer>();
        Engine.Run(0.1f);
    }

    [Fact]
    public void NearBoatPicksUpToNSharksWithoutATrackingCameraAfterTaskOne()
    {
        var near = Add<NearBoat>("Near boat");
        near.endCanvas = Add<Canvas>("End task 1", active: false);
        near.boat = Obj("Boat");
        near.player = Obj("Diver-Player");
        // With the boat at the origin, the prompt shows at z 29 and not at 31, so the range lies
        // between those distances.
        near.player.transform.position = new Vector3(0, 0, 29);
        near.nearBoat = Add<Canvas>("Boat prompt", active: false);
        near.trackingCanvas = Add<Canvas>("Tracking");
        near.radar = Obj("Radar");
        near.numberOfSharks = 2;
        var sharks = new[] { "BlackTip", "WhaleShark", "Hammerhead", "Sketchfab_model", "BronzeShark" }.Select(name =>
        {
            var shark = Obj(name, tag: "Shark");
            Net(shark, active: false);
            Add<Light>("Light", Obj("TrackingDeviceLeft", shark));
            return shark;
        }).ToArray();
        // The BronzeShark keeps a TrackingCamera child. The test expects every chosen shark among
        // the first three, so neither it nor Sketchfab_model is picked.
        Obj("TrackingCamera", sharks[4]);
        Engine.Step();
        // Before the task 1 end canvas shows, the radar and prompt stay hidden even at 29.
        Assert.False(near.radar.activeSelf);
        Assert.False(near.nearBoat.gameObject.activeSelf);
        near.endCanvas.gameObject.SetActive(true);
        // With task 1 ended, the player at 31 units is still too far for the prompt.
        near.player.transform.position = new Vector3(0, 0, 31);
        Engine.Step();
        Assert.False(near.nearBoat.gameObject.activeSelf);
        near.player.transform.position = new Vector3(0, 0, 29);
        Engine.Step();
        Assert.True(near.nearBoat.gameObject.activeSelf);
        Assert.False(near.trackingCanvas.gameObject.activeSelf);
        // Keypad3 activates nets on numberOfSharks (2) sharks, shows the radar and hides the
        // prompt.
        Engine.Press(KeyCode.Keypad3);
        Engine.Step();
        var chosen = sharks.Where(s => s.transform.Find("Net").gameObject.activeSelf).ToArray();
        Assert.Equal(2, chosen.Length);
        Assert.All(chosen, s => Assert.Contains(s, sharks.Take(3)));
        // Chosen sharks' tracking lights turn red and the others white.
        Assert.All(sharks, s => Assert.Equal(chosen.Contains(s) ? Color.red : Color.white, s.GetComponentInChildren<Light>().color));
        Assert.True(near.radar.activeSelf);
        Assert.False(near.nearBoat.gameObject.activeSelf);
    }

    [Fact]
    public void Task2ShowsTheRulesThenTheQuizAndCompletesTheRowWhenAllAreFreed()
    {
        // The seeded row ends in a comma, and Task2 is expected to append the time to it instead
        // of adding a new row.
        File.WriteAllText(Data("Task2/Task2_Results.csv"), "ID,x\n1,0,0,0,");
        var shark = Obj("BlackTip", tag: "Shark");
        shark.transform.position = new Vector3(0, 0, 29);
        Net(shark);
        var light = Add<Light>("Light", Obj("TrackingDevice", shark));
        var trashCamera = Add<Camera>("TrashCamera", shark, active: false);
        var radar = Obj("Radar", active: false);
        var marker = Add<RadarObjectMovement>("Radar marker", Obj("Markers", radar));
        marker.gameObject.AddComponent<SpriteRenderer>();
        marker.objectToFollow = shark.transform.Find("Net").gameObject;
        var quiz = Task2On(radar, Obj("Diver-Player"), MainCamera());
        var task = radar.GetComponent<Task2>();
        radar.SetActive(true);
        Engine.Step();
        Assert.True(task.help.gameObject.activeSelf);
        Assert.False(task.counter.gameObject.activeSelf);
        // JoystickButton1 starts the task. At 7.9 seconds the trash camera and rules are shown and
        // the quiz is still hidden.
        Engine.Press(KeyCode.JoystickButton1);
        Engine.Run(7.9f);
        Assert.True(trashCamera.gameObject.activeSelf);
        Assert.True(task.rules.activeSelf);
        Assert.False(quiz.gameObject.activeSelf);
        // By 8.1 seconds the rules are gone and the quiz is up, so the rules last about 8 seconds.
        Engine.Run(0.2f);
        Assert.False(task.rules.activeSelf);
        Assert.True(quiz.gameObject.activeSelf);
        Assert.Equal("Net", task.fishNetOrHook.name);
        // Marking done and hiding the quiz stands for a finished quiz. Task2 then clears done,
        // returns to the main camera, turns the tracking light green and sets the marker's
        // quiz_Done.
        quiz.done = true;
        quiz.gameObject.SetActive(false);
        Engine.Step();
        Assert.False(quiz.done);
        Assert.True(task.main.gameObject.activeSelf);
        Assert.Equal(Color.green, light.color);
        Assert.True(marker.quiz_Done);
        // On the next step every net is freed, so the end panel shows and the time is appended to
        // row 1.
        Engine.Step();
        Assert.True(task.endtaskPanel.gameObject.activeSelf);
        Assert.Matches(@"^1,0,0,0,00:00:\d\d\.\d+$", File.ReadAllLines(Data("Task2/Task2_Results.csv"))[1]);
    }

    [Fact]
    public void NearBoatTask2AndQuizFreeThreeSharksAndWriteTheResultsRow()
    {
        MainCamera();
        var player = Obj("Diver-Player");
        var near = Add<NearBoat>("Near boat");
        near.endCanvas = Add<Canvas>("End task 1", active: false);
        near.boat = Obj("Boat");
        // The boat at z 25 is close enough to the player at the origin for the prompt.
        near.boat.transform.position = new Vector3(0, 0, 25);
        near.player = player;
        near.nearBoat = Add<Canvas>("Boat prompt", active: false);
        near.trackingCanvas = Add<Canvas>("Tracking");
        var radar = near.radar = Obj("Radar");
        var quiz = Task2On(radar, player, Camera.main);
        var task = radar.GetComponent<Task2>();
        var markers = Obj("Markers", radar);
        var sharks = new[] { "BlackTip", "Hammerhead", "WhaleShark", "BronzeShark" }.Select((species, i) =>
        {
            var shark = Obj(species, tag: "Shark");
            // Rotating (0, 0, -40) by 90 degree steps puts the four sharks 40 units from the
            // origin, about 57 units from each other.
            shark.transform.position = Quaternion.Euler(0, 90 * i, 0) * new Vector3(0, 0, -40);
            Net(shark, active: false);
            foreach (var device in new[] { "TrackingDeviceLeft", "TrackingDevice" }) Add<Light>("Light", Obj(device, shark));
            Add<Camera>("TrashCamera", shark, active: false);
            var marker = Add<RadarObjectMovement>("Radar " + species, markers, active: false);
            marker.gameObject.AddComponent<SpriteRenderer>();
            marker.objectToFollow = shark.transform.Find("Net").gameObject;
            marker.gameObject.SetActive(true);
            return shark;
        }).ToArray();
        // The BronzeShark keeps a TrackingCamera, so the nets go to the other three.
        Obj("TrackingCamera", sharks[3]);
        Engine.Step();
        Assert.False(radar.activeSelf);
        near.endCanvas.gameObject.SetActive(true);
        Engine.Step();
        Assert.True(near.nearBoat.gameObject.activeSelf);
        Engine.Press(KeyCode.Keypad3);
        Engine.Step();
        Assert.True(radar.activeSelf);
        Assert.All(sharks.Take(3), s => Assert.True(s.transform.Find("Net").gameObject.activeSelf));
        Assert.Equal(Color.red, sharks[0].transform.Find("TrackingDeviceLeft").GetComponentInChildren<Light>().color);
        Assert.False(sharks[3].transform.Find("Net").gameObject.activeSelf);
        for (int freed = 0; freed < 3; freed++)
        {
            // Each round moves the player 5 units from the next shark that still has a net.
            var shark = sharks.First(s => s.transform.Find("Net").gameObject.activeSelf);
            player.transform.position = shark.transform.position + new Vector3(0, 0, 5);
            Engine.Step();
            Assert.True(task.help.gameObject.activeSelf);
            Assert.False(quiz.gameObject.activeSelf);
            // From the second shark on, the log is read before the press to show that starting
            // again does not write to it.
            string logged = freed > 0 ? Log() : null;
            Engine.Press(KeyCode.JoystickButton1);
            Engine.Step();
            if (freed > 0) Assert.Equal(logged, Log());
            Assert.True(shark.transform.Find("TrashCamera").gameObject.activeSelf);
            Assert.False(task.main.gameObject.activeSelf);
            // Only the first round waits through the 8 second rules; later rounds show the quiz
            // within 0.5 seconds.
            Engine.Run(freed == 0 ? 8.1f : 0.5f);
            Assert.True(quiz.gameObject.activeSelf);
            // One wrong answer on the second shark is expected as 1 in that shark's column.
            if (freed == 1) Answer(quiz, false);
            for (int i = 0; i < 3; i++) Answer(quiz, true);
            Engine.Step();
            Assert.True(task.main.gameObject.activeSelf);
            Assert.False(shark.transform.Find("Net").gameObject.activeSelf);
            Assert.All(shark.GetComponentsInChildren<Light>(), l => Assert.Equal(Color.green, l.color));
            Assert.Equal(Color.green, markers.transform.Find("Radar " + shark.name).GetComponent<SpriteRenderer>().color);
        }
        Engine.Step();
        Assert.True(task.endtaskPanel.gameObject.activeSelf);
        Assert.False(radar.activeSelf);
        var rows = File.ReadAllLines(Data("Task2/Task2_Results.csv"));
        Assert.Equal("ID,Shark 1 wrong answers,Shark 2 wrong answers,Shark 3 wrong answers,Time taken", rows[0]);
        // The row has ID 1, then wrong answers per shark in freeing order (0, 1, 0), then the
        // time.
        Assert.Matches(@"^1,0,1,0,00:00:\d\d\.\d+$", rows[1]);
    }

    [Fact]
    public void End2TaskWritesTheEndTextAndHidesTheImages()
    {
        var end = Add<End2Task>("End");
        end.endText = "Parabéns";
        end.tracker = Add<Canvas>("Tracker");
        var panel = Obj("Panel", end.gameObject);
        var label = Add<TMP_Text>("Label", panel);
        var image = Add<RawImage>("Image", panel);
        // The first step hides the tracker canvas.
        Engine.Step();
        Assert.False(end.tracker.gameObject.activeSelf);
        // Keypad1 writes endText into the panel's label and hides its image.
        Engine.Press(KeyCode.Keypad1);
        Engine.Step();
        Assert.Equal("Parabéns", label.text);
        Assert.False(image.gameObject.activeSelf);
    }

    [Fact]
    public void GoBackShowsTheEndCanvasAndHidesItsParent()
    {
        var panel = Obj("Panel");
        var back = Add<GoBack>("Back", panel);
        back.endcanvas = Obj("End", active: false);
        // Keypad1 shows endcanvas and hides the panel holding the component.
        Engine.Press(KeyCode.Keypad1);
        Engine.Step();
        Assert.True(back.endcanvas.activeSelf);
        Assert.False(panel.activeSelf);
    }
}
