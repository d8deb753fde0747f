/*
 * Tests for the menu, questionnaire, typing, dialogue and ending scripts, run on the simulated
 * engine. Each test presses keys or joystick buttons through Engine.Press and advances time with
 * Engine.Step or Engine.Run. It then checks which canvases show, what the texts read, which scene
 * is active, whether quit was requested and what the answer files hold. Most timings are pinned by
 * checks just before and just after the expected moment. BuildQuiz wires either questionnaire
 * script to the same scene, and Answer plays one pass through it, so both types face the same
 * input.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class OpeningTests : EngineTest
{
    static GameObject FadeAnimator() { var o = Obj("Fade animator"); o.AddComponent<Animator>(); return o; }
    /// <summary>
    /// Reads the state on animator layer 0 to tell whether a script has started a given fade
    /// animation.
    /// </summary>
    static bool Playing(GameObject animated, string state) => animated.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);

    [Fact]
    public void MenuButtonThreeFadesAndActivatesInitialButtonOneQuits()
    {
        var menu = Add<ControllerInput>("Menu");
        menu.canvas = Add<Canvas>("Fade", active: false);
        menu.animatorCanvas = FadeAnimator();
        Engine.Run(1f);
        Engine.Press(KeyCode.JoystickButton3);
        Engine.Step();
        Assert.True(menu.canvas.gameObject.activeSelf);
        Assert.True(Playing(menu.animatorCanvas, "FadeIn"));
        // Activation is expected about 3 s after the press, between 2.9 and 3.1 s. SceneManager
        // makes a load active only once its activation is allowed, so this pins when the script
        // allows it.
        Engine.Run(2.9f);
        Assert.Null(SceneManager.GetActiveScene().name);
        Engine.Run(0.2f);
        Assert.Equal("Initial", SceneManager.GetActiveScene().name);
        Assert.False(Application.quitRequested);
        Engine.Press(KeyCode.JoystickButton1);
        Engine.Step();
        Assert.True(Application.quitRequested);
    }

    /// <summary>A questionnaire scene: intro canvas, two questions, two follow-up screens, goodbye.</summary>
    sealed class Quiz
    {
        public dynamic script;
        public Canvas perception, initial, last, fade;
        public AudioSource voice;
        public Animator avatar;
        public TMP_Text question, answer1;
        public AudioClip[] clips = Enumerable.Range(0, 8).Select(i => new AudioClip("voice" + i)).ToArray();
        public RuntimeAnimatorController[] anim = { new RuntimeAnimatorController("talk"), new RuntimeAnimatorController("nod") };
    }

    static Quiz BuildQuiz<T>(string intro = "Hi") where T : MonoBehaviour, new()
    {
        var q = new Quiz();
        var camera = MainCamera();
        q.voice = camera.gameObject.AddComponent<AudioSource>();
        q.avatar = Obj("Avatar").AddComponent<Animator>();
        q.fade = Add<Canvas>("Fade", active: false);
        q.initial = Add<Canvas>("Intro");
        q.question = Add<TMP_Text>("Question", q.initial.gameObject);
        q.question.text = intro;
        q.answer1 = Add<TMP_Text>("Answer1", q.initial.gameObject);
        q.perception = Add<Canvas>("Perception");
        // Each answer option gets a label and an inactive On child; the On children are the
        // highlights, given both to Questionary and to the script as activated.
        var highlights = new[] { "Sim", "Não" }.Select(label =>
        {
            var option = Obj(label, q.perception.gameObject);
            Add<TMP_Text>("Label", option).text = label;
            return Obj("On", option, active: false);
        }).ToArray();
        q.perception.gameObject.AddComponent<Questionary>().choosen = highlights;
        q.last = Add<Canvas>("Goodbye", active: false);
        // Through dynamic, one builder can wire either script type by field name; a field the type
        // lacks fails at run time rather than at compile time.
        dynamic s = q.script = Obj("Questionnaire").AddComponent<T>();
        s.perception = q.perception; s.initial = q.initial; s.activated = highlights;
        s.questions = new[] { "Q1", "Q2" };
        s.question_display = Add<TMP_Text>("Display", q.perception.gameObject);
        s.audios = q.clips; s.anim = q.anim; s.waving = new RuntimeAnimatorController("wave");
        s.mainCamera = camera;
        s.question = q.question; s.answer1 = q.answer1; s.answer2 = Add<TMP_Text>("Answer2", q.initial.gameObject);
        // Follow-ups come in threes, a prompt and two answers, so P1/Yes/No is the first screen
        // and P2/Ok/No the second.
        s.afterQuestionary = new[] { "P1", "Yes", "No", "P2", "Ok", "No" };
        s.lastCanvas = q.last; s.lastCanvasText = Add<TMP_Text>("Bye", q.last.gameObject);
        s.lastCanvasText.text = "Bye";
        s.canvas = q.fade; s.sceneToLoad = "Task";
        s.animatorCanvas = FadeAnimator(); s.animationObject = q.avatar.gameObject;
        return q;
    }

    // Intro, "Sim" to Q1, "Não" to Q2 (button 5 moves the highlight back), its closing step, then the two follow-ups.
    static void Answer(Quiz q, KeyCode ok)
    {
        Engine.Run(1.5f);
        // As in the Questionary test, the last highlight, Não, starts lit. Button 4 wraps forward
        // to Sim and button 5 wraps back to Não, which is why the saved row reads Sim then Não.
        foreach (KeyCode key in new[] { ok, KeyCode.JoystickButton4, ok, KeyCode.JoystickButton5, ok, ok, ok })
        {
            Engine.Press(key);
            Engine.Run(0.5f);
        }
        Assert.False(q.last.gameObject.activeSelf);
    }

    [Fact]
    public void InitialQuestionnaireSavesAnswersShowsFollowUpsInThreesAndActivatesItsScene()
    {
        var q = BuildQuiz<QuestionnaireInitial>();
        Answer(q, KeyCode.JoystickButton1);
        // With no file yet, the initial questionnaire writes the header and ID 1, while the ending
        // one below starts at 0.
        Assert.Equal(new[] { "ID,Q1,Q2", "1,Sim,Não" }, File.ReadAllLines(Data("InitialQuiz/InitialSceneAnswers.csv")));
        Assert.Equal("P2", q.question.text);
        Assert.Equal("Ok", q.answer1.text);
        Assert.Equal("talk", q.avatar.runtimeAnimatorController.name);
        // This press after the last follow-up leads to the goodbye canvas and the wave controller,
        // and 5.5 s later to the fade. The scene becomes active between 5.5 and 10.5 s after the
        // press.
        Engine.Press(KeyCode.JoystickButton1);
        Engine.Run(1f);
        Assert.True(q.last.gameObject.activeSelf);
        Assert.False(q.initial.gameObject.activeSelf);
        Assert.Equal("wave", q.avatar.runtimeAnimatorController.name);
        // Seven of the eight clips have played, in order, by the time the goodbye shows.
        Assert.Equal(q.clips.Take(7), q.voice.played);
        Engine.Run(4.5f);
        Assert.True(q.fade.gameObject.activeSelf);
        Assert.Null(SceneManager.GetActiveScene().name);
        Engine.Run(5f);
        Assert.Equal("Task", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void EndingQuestionnaireSavesAnswersThenShowsTheLastCanvas()
    {
        var q = BuildQuiz<QuestionaryEnding>();
        Answer(q, KeyCode.Keypad1);
        Assert.Equal(new[] { "ID,Q1,Q2", "0,Sim,Não" }, File.ReadAllLines(Data("EndScene/EndSceneAnswers.csv")));
        // The ending questionnaire confirms with Keypad 1 and finishes with Keypad 0, whereas the
        // initial one uses joystick button 1 for both.
        Engine.Press(KeyCode.Keypad0);
        Engine.Run(1f);
        Assert.True(q.last.gameObject.activeSelf);
        Assert.False(q.initial.gameObject.activeSelf);
        Assert.Equal("Bye", q.script.lastCanvasText.text);
        Assert.False(q.voice.isPlaying);
    }

    [Fact]
    public void QuestionnairesAppendTheNextIdAfterTheLastRow()
    {
        // The seeded files end with IDs 4 and 9, so the new rows must take 5 and 10: one past the
        // last row's ID, not a count of rows.
        File.WriteAllLines(Data("InitialQuiz/InitialSceneAnswers.csv"), new[] { "ID,Q1,Q2", "4,Sim,Sim" });
        File.WriteAllLines(Data("EndScene/EndSceneAnswers.csv"), new[] { "ID,Q1,Q2", "9,Sim,Sim" });
        Answer(BuildQuiz<QuestionnaireInitial>(), KeyCode.JoystickButton1);
        Engine.Reset();
        Answer(BuildQuiz<QuestionaryEnding>(), KeyCode.Keypad1);
        Assert.Equal("5,Sim,Não", File.ReadAllLines(Data("InitialQuiz/InitialSceneAnswers.csv"))[2]);
        Assert.Equal("10,Sim,Não", File.ReadAllLines(Data("EndScene/EndSceneAnswers.csv"))[2]);
    }

    [Fact]
    public void QuestionnaireTypingIsFilledInByAPressWithoutMovingOn()
    {
        var q = BuildQuiz<QuestionnaireInitial>("A long introduction to the dive");
        // 0.1 s into the intro the text is still being typed, so it differs from the full
        // sentence.
        Engine.Run(0.1f);
        Assert.NotEqual("A long introduction to the dive", q.question.text);
        // This first press only completes the typing: the intro stays and the perception canvas is
        // not shown, so a press while typing does not count as an answer.
        Engine.Press(KeyCode.JoystickButton1);
        Engine.Run(0.1f);
        Assert.Equal("A long introduction to the dive", q.question.text);
        Assert.True(q.initial.gameObject.activeSelf);
        Assert.False(q.perception.gameObject.activeSelf);
    }

    [Fact]
    public void QuestionaryShoulderButtonsMoveTheOnlyVisibleChoiceAndWrap()
    {
        // All three start hidden, and the first step lights the last one, C. Button 4 wraps from
        // the end to A, while button 5 goes back, wrapping from A to C and then to B.
        var choices = new[] { Obj("A", active: false), Obj("B", active: false), Obj("C", active: false) };
        Add<Questionary>("Choices").choosen = choices;
        string Visible() => string.Concat(choices.Where(c => c.activeSelf).Select(c => c.name));
        Engine.Step();
        Assert.Equal("C", Visible());
        Engine.Press(KeyCode.JoystickButton4);
        Engine.Step();
        Assert.Equal("A", Visible());
        Engine.Press(KeyCode.JoystickButton5);
        Engine.Step();
        Assert.Equal("C", Visible());
        Engine.Press(KeyCode.JoystickButton5);
        Engine.Step();
        Assert.Equal("B", Visible());
    }

    [Fact]
    public void TypingEffectTypesStopsOnAPressAndRetypesChangedText()
    {
        var label = Add<TMP_Text>("Label", active: false);
        label.text = "Hello";
        label.gameObject.AddComponent<TypingEffect>().textMeshPro = label;
        label.gameObject.SetActive(true);
        Engine.Step();
        Assert.Equal("H", label.text);
        Engine.Run(0.1f);
        Assert.Equal("He", label.text);
        // A press while typing is expected to leave the label empty a second later; a press after
        // the text has changed restarts typing from its first character.
        Engine.Press(KeyCode.JoystickButton1);
        Engine.Run(1f);
        Assert.Equal("", label.text);
        label.text = "New";
        Engine.Press(KeyCode.JoystickButton1);
        Engine.Step();
        Assert.Equal("N", label.text);
        Engine.Run(1f);
        Assert.Equal("New", label.text);
    }

    [Fact]
    public void InitialDialogueShowsTheTaskThenSwitchesAfterTwelveSecondsOrAtTheNextPress()
    {
        // Pass 0 waits for the timeout; pass 1 presses Keypad 1 again and expects the switch
        // within 0.02 s.
        for (int secondPress = 0; secondPress < 2; secondPress++)
        {
            Engine.Reset();
            var dialogue = Add<InitialDialogue>("Dialogue");
            dialogue.displayText = Add<TMP_Text>("Text");
            dialogue.canvasToDisable = Add<Canvas>("Tutorial");
            dialogue.toBeDisplayed = Add<Canvas>("Next");
            Engine.Step();
            Assert.False(dialogue.toBeDisplayed.gameObject.activeSelf);
            Engine.Press(KeyCode.Keypad1);
            Engine.Step();
            Assert.StartsWith("A tua primeira tarefa", dialogue.displayText.text);
            if (secondPress == 1) Engine.Press(KeyCode.Keypad1);
            // Without a second press, the switch falls about 12 s after the first press, between
            // 11.9 and 12.1 s.
            Engine.Run(secondPress == 1 ? 0.02f : 11.9f);
            Assert.Equal(secondPress == 1, dialogue.toBeDisplayed.gameObject.activeSelf);
            Engine.Run(0.2f);
            Assert.True(dialogue.toBeDisplayed.gameObject.activeSelf);
            Assert.False(dialogue.canvasToDisable.gameObject.activeSelf);
        }
    }

    [Fact]
    public void DisplayingHoldsThePlayerUntilTwelveSecondsAfterKeypadOne()
    {
        var pad = InputSystem.AddDevice<Gamepad>();
        var player = Add<PlayerMovement>("Player");
        var shown = player.canvasToCheck = Add<Canvas>("Intro", active: false);
        player.congrats = Add<Canvas>("Congrats", active: false);
        var display = Add<Displaying>("Display");
        display.canvasToDisplay = shown;
        display.tracker = Add<Canvas>("Tracker");
        display.textToChange = Add<TMP_Text>("Text", shown.gameObject);
        display.toDisable = Add<RawImage>("Image", shown.gameObject);
        display.textToDisplay = "Go";
        display.playerObject = player.gameObject;
        // Down on the stick drives +z at 5 units a second, as in the left-stick movement test. z >
        // 4 after the last second needs over 0.8 s of movement, so the player must be released by
        // about 12.1 s after the press.
        pad.leftStick.Set(new Vector2(0, -1));
        Engine.Step();
        Assert.False(player.enabled);
        Assert.False(display.tracker.gameObject.activeSelf);
        Engine.Press(KeyCode.Keypad1);
        Engine.Run(11.9f);
        Assert.Equal("Go", display.textToChange.text);
        Assert.False(display.toDisable.gameObject.activeSelf);
        // Still being at the origin after 11.9 s shows the player cannot move while the intro
        // shows, even with the stick held.
        Assert.Equal(Vector3.zero, player.transform.position);
        Engine.Run(1f);
        Assert.False(shown.gameObject.activeSelf);
        Assert.True(player.enabled);
        Assert.True(player.transform.position.z > 4);
    }

    [Fact]
    public void FinishGameShowsMedalOrLeafletAndKeypadZeroQuitsAfterTheFade()
    {
        foreach (var key in new[] { KeyCode.Keypad1, KeyCode.Keypad3, KeyCode.Keypad0 })
        {
            Engine.Reset();
            var end = Add<FinishGame>("End", active: false);
            var audio = end.gameObject.AddComponent<AudioSource>();
            // Medal and leaflet sit under an inactive Prizes object, so the script must also show
            // Prizes for either of them to be seen.
            var prizes = Obj("Prizes", active: false);
            end.medalha = Obj("Medal", prizes, active: false);
            end.folheto = Obj("Leaflet", prizes, active: false);
            end.canvas = Add<Canvas>("Fade", active: false);
            end.animatorCanvas = FadeAnimator();
            end.gameObject.SetActive(true);
            Engine.Step();
            Assert.True(audio.isPlaying);
            Engine.Press(key);
            Engine.Run(4.9f);
            // For Keypad 1 and 3 the prizes show and the FinishGame object hides; Keypad 0 instead
            // starts the fade and requests quit between 4.9 and 5.1 s after the press.
            Assert.Equal(key != KeyCode.Keypad0, prizes.activeSelf && !end.gameObject.activeSelf);
            Assert.Equal(key == KeyCode.Keypad1, end.medalha.activeSelf);
            Assert.Equal(key == KeyCode.Keypad3, end.folheto.activeSelf);
            Assert.Equal(key == KeyCode.Keypad0, end.canvas.gameObject.activeSelf && Playing(end.animatorCanvas, "FadeIn"));
            Assert.False(Application.quitRequested);
            Engine.Run(0.2f);
            Assert.Equal(key == KeyCode.Keypad0, Application.quitRequested);
        }
    }

    [Fact]
    public void ChangeSceneFadesFiveSecondsAfterTheCheckCanvasAndActivatesFinalFiveLater()
    {
        var change = Add<ChangeScene>("Change");
        change.check_Active = Add<Canvas>("Check", active: false);
        change.canvas = Add<Canvas>("Fade", active: false);
        change.animatorCanvas = FadeAnimator();
        Engine.Run(1f);
        change.check_Active.gameObject.SetActive(true);
        Engine.Run(4.9f);
        Assert.False(change.canvas.gameObject.activeSelf);
        Engine.Run(0.2f);
        Assert.True(change.canvas.gameObject.activeSelf);
        Assert.False(change.check_Active.gameObject.activeSelf);
        Engine.Run(4.8f);
        Assert.Null(SceneManager.GetActiveScene().name);
        Engine.Run(0.2f);
        Assert.Equal("Final", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RandomTextIsPickedOnEnableOnlyWhileItsCanvasShows()
    {
        foreach (bool canvasShows in new[] { true, false })
        {
            var random = Add<RandomTextOnCanvas>("Random", active: false);
            random.canvas = Add<Canvas>("Canvas", active: canvasShows);
            random.textComponent = Add<TMP_Text>("Text");
            random.randomTexts = new() { "a", "b", "c" };
            // No step runs between enabling and the check, so the text is expected to be chosen
            // during enabling itself; with the canvas hidden, the text is left as something
            // outside the list.
            random.gameObject.SetActive(true);
            Assert.Equal(canvasShows, random.randomTexts.Contains(random.textComponent.text));
        }
    }
}
