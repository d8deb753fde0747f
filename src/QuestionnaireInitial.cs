/*
 * Drives the narrated opening questionnaire and then loads the next scene. Start preloads
 * sceneToLoad with activation held back, types the first text and plays the intro clip. Each later
 * confirm press advances one step: it shows a question, records the highlighted answer, shows a
 * follow-up triple or shows the closing text, and every step plays the next audio clip and swaps
 * the character's animator controller. While TypeText is typing, presses only skip to the full
 * text. The answers are written as a CSV row once all questions are answered, and the closing step
 * starts two five-second delays before ChangeScene lets the preloaded scene activate.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using System.Text;
using JetBrains.Annotations;

public class QuestionnaireInitial : MonoBehaviour
{
    private string path;
    /// <summary>
    /// Text of the chosen option for each question, in question order; CreateCSV writes them as one
    /// row.
    /// </summary>
    List<string> answers = new List<string>();

    public Canvas perception;
    public Canvas initial;

    /// <summary>
    /// Highlight objects of the options; the one active when confirm is pressed marks the chosen
    /// answer.
    /// </summary>
    public GameObject[] activated;
    private int counter = 0;
    private int userId = 1;
    GameObject active;


    public string[] questions;
    public TMP_Text question_display;
    public AudioClip[] audios;
    /// <summary>
    /// audios is played strictly in order through clipIndex, while anim is cycled through
    /// controllerIndex and wraps to 0.
    /// </summary>
    public RuntimeAnimatorController[] anim;
    AudioSource src;

    public Camera mainCamera;
    public TMP_Text question; public TMP_Text answer1; public TMP_Text answer2;
    /// <summary>
    /// Triples of question text, first option and second option shown after the questionnaire;
    /// finished is set only when a triple ends at the last index.
    /// </summary>
    public string[] afterQuestionary;
    bool questions_asked = false;
    int secondCounter = 0;


    public Canvas lastCanvas;
    public TMP_Text lastCanvasText;
    bool finished = false;

    void Start()
    {
        path = Application.dataPath + "/TextFiles/InitialQuiz/InitialSceneAnswers.csv";
        animator = animationObject.GetComponent<Animator>();
        animCanvas = animatorCanvas.GetComponent<Animator>();

        src = mainCamera.GetComponent<AudioSource>();
        question_display.text = questions[counter];
        // TypeText replaces its second argument with the label's current text, so the label's
        // existing text is what gets typed here.
        StartCoroutine(TypeText(question,fulltext));
        perception.gameObject.SetActive(false);
        initial.gameObject.SetActive(true);
        secondCounter = 0;
        // Loading starts at once, but the scene stays inactive until ChangeScene sets
        // waitForCondition.
        StartCoroutine(LoadSceneAndWait());

        StartCoroutine(PlayIntroClip());
    }
    void Update()
    {
        // While text is typing, only the else branch runs and records skip presses for TypeText,
        // so no step can advance mid-typing.
        if(running == false)
        {
            //FIRST CANVAS
            if (perception.gameObject.activeSelf && Input.GetKeyDown(KeyCode.JoystickButton1) && questions_asked == false)
            {
             
                // If several highlight objects are active, the last one in the array wins; if none
                // is, active keeps whatever it held before.
                for (int i = 0; i < activated.Length; i++)
                {
                    if (activated[i].activeSelf)
                    {
                        active = activated[i];
                    }
                }
                // Takes the first TMP_Text under the highlight object's parent, which holds the
                // option's label.
                var answerText = active.transform.parent.transform.GetComponentInChildren<TMP_Text>();
                answers.Add(answerText.text);
                counter++;
                if (counter < questions.Length)
                {
                    question_display.text = questions[counter];
                    // The label is set first because TypeText types the label's current text.
                    StartCoroutine(TypeText(question_display,questions[counter]));
                }
                else
                {
                    questions_asked = true;
                    // The CSV is written once, when the last question has been answered.
                    CreateCSV(questions, answers);
                    perception.gameObject.SetActive(false);
                    initial.gameObject.SetActive(true);

                }
              // Every step plays the next clip in order, so audios needs one clip per narrated
              // step, counting the clip from PlayIntroClip.
              src.clip = audios[clipIndex];
                src.Play();
                clipIndex++;
                RuntimeAnimatorController backToNormal = anim[controllerIndex];
                animator.runtimeAnimatorController = backToNormal;
                Check_Animator_Increment();
                // One press is one step: after the last answer the follow-ups wait for the next press.
                return;
            }



            ///SECOND CANVAS
            if (initial.gameObject.activeSelf && questions_asked == false)
            {
                // The initial canvas is shown first, so the first press after the intro opens the
                // questionnaire on the current question.
                if (Input.GetKeyDown(KeyCode.JoystickButton1) || Input.GetKeyDown(KeyCode.JoystickButton0))
                {
                    initial.gameObject.SetActive(false);
                    perception.gameObject.SetActive(true);
                    StartCoroutine(TypeText(question_display, questions[counter]));
                    src.clip = audios[clipIndex];
                    src.Play();
                    clipIndex++;
                    RuntimeAnimatorController backToNormal = anim[controllerIndex];
                    animator.runtimeAnimatorController = backToNormal;
                    Check_Animator_Increment();

                }
            }
            // Checked before the follow-up block, so the press that shows the last triple only
            // sets finished and the closing step waits for the next press.
            if (finished)
            {
                if (Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(KeyCode.JoystickButton1))
                {
                    lastCanvas.gameObject.SetActive(true);
                    StartCoroutine(TypeText(lastCanvasText, saver));
                    initial.gameObject.SetActive(false);
                    animator.runtimeAnimatorController = waving;
                    src.clip = audios[clipIndex];
                    src.Play();
                    clipIndex++;

                    Check_Animator_Increment();
                    // WaitBeforeTurning fades in after 5 s and ChangeScene runs 5 s later, so the
                    // scene switches about 10 s after this press.
                    Invoke("WaitBeforeTurning", 5f);
                    // Cleared so the closing step runs once.
                    finished = false;
                }

            }
            if (questions_asked == true)
            {
                if ((Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(KeyCode.JoystickButton1)) && initial.gameObject.activeSelf == true && secondCounter < afterQuestionary.Length)
                {

                    question.text = afterQuestionary[secondCounter];
                    StartCoroutine(TypeText(question, afterQuestionary[secondCounter]));
                    answer1.text = afterQuestionary[secondCounter + 1];
                    answer2.text = afterQuestionary[secondCounter + 2];
                    // Example with 6 entries: the first press shows 0 to 2 and moves secondCounter
                    // to 3; the second shows 3 to 5, and 3 + 2 equals 5, the last index, so
                    // finished is set.
                    if (secondCounter + 2 == afterQuestionary.Length - 1)
                    {
                        finished = true;
                    }
                    secondCounter = secondCounter + 3;
                    src.clip = audios[clipIndex];
                    src.Play();
                    clipIndex++;
                    RuntimeAnimatorController backToNormal = anim[controllerIndex];
                    animator.runtimeAnimatorController = backToNormal;
                    Check_Animator_Increment();
                }
            }
        }
        else
        {
            // Sets clicked for TypeText, which then shows the whole text on its next character.
            if(Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(KeyCode.JoystickButton1))
            {
                clicked = true;
            }
        }

    }
    /// <summary>
    /// Cycles controllerIndex through anim; with 3 controllers it goes 0, 1, 2, 0.
    /// </summary>
    void Check_Animator_Increment()
    {
        if(controllerIndex < anim.Length -1)
        {
            controllerIndex++;
        }
        else
        {
            controllerIndex = 0;
        }
    }
    /// <summary>
    /// Writes a header of ID plus the question texts when the file is new, then appends one row of
    /// the ID and the answers separated by commas, with no trailing comma.
    /// </summary>
    void CreateCSV(string[] questionary, List<string> lista)
    {
        string filePath = path;

        if (!File.Exists(filePath))
        {
            // File does not exist, create a new CSV file
            using (StreamWriter sw = new StreamWriter(filePath, append: false, System.Text.Encoding.UTF8))
            {
                // Write the header 
                sw.Write("ID,");
                var counter_h = 0;
                foreach (var column in questionary)
                {

                    if (questionary.Length - 1 != counter_h)
                    {
                        sw.Write(column + ",");
                    }
                    else
                    {
                        sw.Write(column); //so that no commas are left
                    }

                    counter_h++;
                }
                sw.WriteLine(); 
            }
        }
        else
        {
            // File already exists, read the last line
            var lastLine = GetLastLineFromFile(path);
            var userSplit = lastLine.Split(new char[] { ',' });

            // The first element is the user
            userId = int.Parse(userSplit[0]) + 1;
        }

        // For a new file userId keeps its starting value of 1.
        using (StreamWriter sw = new StreamWriter(filePath, append: true, System.Text.Encoding.UTF8))
        {
            // Write the values in appropriate columns
            sw.Write(string.Format("{0},", userId));
            var counter_k = 0;

            foreach (var answer in lista)
            {
                if (lista.Count - 1 != counter_k)
                {
                    sw.Write(answer + ",");
                }
                else
                {
                    sw.Write(answer);
                }

                counter_k++;
            }
            sw.WriteLine();
        }
    }


    /// <summary>
    /// Returns the last line, or null for an empty file.
    /// </summary>
    string GetLastLineFromFile(string filePath)
    {
        string lastLine = null;

        // Open the file for reading
        using (StreamReader reader = new StreamReader(filePath))
        {
            string line;

            // Read lines until the end of the file
            while ((line = reader.ReadLine()) != null)
            {
                lastLine = line; // Update lastLine with the current line
            }
        }

        return lastLine;
    }

    /// <summary>
    /// Plays audios[0] after a second and moves clipIndex on, so the first press plays the second
    /// clip.
    /// </summary>
    IEnumerator PlayIntroClip()
    {
        // Wait for 1 second
        yield return new WaitForSeconds(1f);
        src.clip = audios[clipIndex];
        src.Play();
        clipIndex++;


    }
    public Canvas canvas;
    bool waitForCondition = false;
    public string sceneToLoad;
    void WaitBeforeTurning()
    {
        canvas.gameObject.SetActive(true);
        animCanvas.Play("FadeIn");
        Invoke("ChangeScene", 5f);
    }
    void ChangeScene()
    {
        waitForCondition = true;
    }
    IEnumerator LoadSceneAndWait()
    {
        // Start loading the new scene
        AsyncOperation asyncOperation = SceneManager.LoadSceneAsync(sceneToLoad);
        // Prevent the scene from automatically activating until the specified condition is met
        asyncOperation.allowSceneActivation = false;

        // Wait until the specified condition is met
     
        while (!waitForCondition)
        {

            yield return null;

        }

        // Activate the scene once the condition is met
        asyncOperation.allowSceneActivation = true;
    }

    public GameObject animatorCanvas;
    Animator animCanvas;

    public GameObject animationObject;
    Animator animator;



    public RuntimeAnimatorController waving;
    int clipIndex = 0, controllerIndex = 0;
    string fulltext;
    string saver;
    bool running = false;
    /// <summary>
    /// Types the label's current text one character every 0.03 s, overwriting the passed string on
    /// entry. running blocks the other input in Update while it types, and a set clicked fills in
    /// the rest at once and is cleared.
    /// </summary>
    IEnumerator TypeText(TMP_Text textMeshPro, string oldtext)
    {
        running = true;
        oldtext = textMeshPro.text;
        textMeshPro.text = "";

        foreach (char character in oldtext)
        {
            if (clicked)
            {
                textMeshPro.text = oldtext;
                clicked = false;
                  break;
                // Break the loop if a click is detected
            }

            textMeshPro.text += character;
            yield return new WaitForSeconds(0.03f);
        }

        running = false;
    }
    /// <summary>
    /// Set only by Update while typing is running.
    /// </summary>
    bool clicked = false;


}
