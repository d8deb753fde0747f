/*
 * Runs an end-of-game questionnaire driven by keypads 0 and 1: an intro canvas, questions on the
 * perception canvas, follow-up screens from afterQuestionary, then a last canvas. Each step sets
 * text and types it out with TypeText, plays the next clip from audios and gives the character
 * animator the next controller from anim. Each answer is the label beside whichever activated
 * object is active when keypad 1 is pressed. After the last answer, all answers are appended as
 * one CSV row. While text is typing, a press only sets clicked, which completes the text at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System;
using UnityEngine.SceneManagement;
using System.IO;

public class QuestionaryEnding : MonoBehaviour
{
    public Canvas perception, initial;
    public GameObject[] activated;
    private int counter = 0;
    private int userId;
    private GameObject active;
    public string[] questions;  // Coloca as perguntas a fazer ao jogador, cada pergunta tem a resposta binária
    public TMP_Text question_display;
    public AudioClip[] audios;
    public RuntimeAnimatorController[] anim;
    private AudioSource src;
    public Camera mainCamera;
    public TMP_Text question, answer1, answer2;
    public string[] afterQuestionary;  // Coloca o texto a mostrar nessa mesma ordem
    private bool questions_asked;
    private int secondCounter;
    public Canvas lastCanvas;
    private bool finished;
    public Canvas canvas;
    private string path;
    private bool waitForCondition = false;
    public string sceneToLoad;
    public GameObject animatorCanvas;
    private Animator animCanvas;
    public GameObject animationObject;
    private Animator animator;
    public TMP_Text lastCanvasText;
    public RuntimeAnimatorController waving;
    private int clipIndex = 0;
    private int controllerIndex = 0;
    private string fulltext;
    private string saver;
    private bool running = false;
    private bool clicked;
    private List<string> answers = new List<string>();
    
    
    void Start()
    {   
        // StreamWriter throws if the TextFiles/EndScene folder does not exist under the data path.
        path = Application.dataPath + "/TextFiles/EndScene/EndSceneAnswers.csv";
        animator = animationObject.GetComponent<Animator>();
        animCanvas = animatorCanvas.GetComponent<Animator>();
        src = mainCamera.GetComponent<AudioSource>();
        question_display.text = questions[counter];
        StartCoroutine(TypeText(question, fulltext));
        perception.gameObject.SetActive(false);
        initial.gameObject.SetActive(true);
        secondCounter = 0;
        // PlayIntroClip consumes audios[0] after one second, so the first question plays
        // audios[1].
        StartCoroutine(PlayIntroClip());

    }

    // Update is called once per frame
    void Update()
    {
        // running is true while TypeText is typing, so a step cannot advance mid-sentence.
        if (!running){
            if (perception.gameObject.activeSelf && Input.GetKeyDown(KeyCode.Keypad1) && !questions_asked){  // Se está ativo e o botão é pressionado
                
                // If several entries are active, the last one wins. If none is active, active
                // keeps the object picked for the previous answer.
                for (int i = 0; i < activated.Length; i++){
                    if (activated[i].activeSelf){
                        active = activated[i];
                    }
                }    
                // The recorded answer is the first TMP_Text under the selected object's parent, so
                // each option object must sit beside its label.
                TMP_Text textMeshPro = active.transform.parent.transform.GetComponentInChildren<TMP_Text>(); // get the text mesh pro variable
                answers.Add(textMeshPro.text);
                counter++;

                // For example, with 3 questions, the first two presses show questions 2 and 3. The
                // third press records the last answer, writes the CSV and returns to the initial
                // canvas for the follow-ups.
                if (counter < questions.Length){
                    question_display.text = questions[counter];
                    StartCoroutine(TypeText(question_display, questions[counter])); 

                }
                else{

                    questions_asked = true;
                    CreateCSV(questions, answers);
                    perception.gameObject.SetActive(false);
                    initial.gameObject.SetActive(true);
                }

                // clipIndex advances on every voiced step with no wrap, so audios needs one clip
                // per voiced step: the intro, each question, the close of the questionnaire and
                // each follow-up screen.
                src.clip = audios[clipIndex];
                src.Play();
                clipIndex++;
                

                RuntimeAnimatorController rac = anim[controllerIndex];
                animator.runtimeAnimatorController = rac;
                Check_Animator_Increment();  
                // One press is one step: after the last answer the follow-ups wait for the next press.
                return;
            }
            // Intro screen: keypad 0 or 1 opens the first question, which Start already placed in
            // question_display.
            if (initial.gameObject.activeSelf && !questions_asked){
                if (Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.Keypad0)){

                    initial.gameObject.SetActive(false);
                    perception.gameObject.SetActive(true);
                    StartCoroutine(TypeText(question_display, questions[counter])); 

                    src.clip = audios[clipIndex];
                    src.Play();
                    clipIndex++;

                    RuntimeAnimatorController rac = anim[controllerIndex];
                    animator.runtimeAnimatorController = rac;
                    Check_Animator_Increment();

                }

            }
            // This is checked before the follow-up block, so the press after the final follow-up
            // screen shows lastCanvas. Because it hides initial, the follow-up block does not also
            // run on that press.
            if (finished){
                if (Input.GetKeyDown(KeyCode.Keypad0) || Input.GetKeyDown(KeyCode.Keypad1)){

                    // The clip is only stopped here, and clipIndex does not advance.
                    src.clip = audios[clipIndex];
                    src.Stop();
                    lastCanvas.gameObject.SetActive(true);
                    initial.gameObject.SetActive(false);
                    StartCoroutine(TypeText(lastCanvasText, saver));
                }
            }

            if (questions_asked && (Input.GetKeyDown(KeyCode.Keypad0) || Input.GetKeyDown(KeyCode.Keypad1)) && initial.gameObject.activeSelf){
                
                // afterQuestionary is read in triples: prompt, first answer, second answer. With 6
                // entries, the first press shows entries 0 to 2, and the second shows 3 to 5 and
                // sets finished, since 5 is the last index. The length must be a multiple of three
                // for the +1 and +2 reads to stay in range.
                if (secondCounter < afterQuestionary.Length){

                    question.text = afterQuestionary[secondCounter];
                    StartCoroutine(TypeText(question, afterQuestionary[secondCounter]));
                    answer1.text = afterQuestionary[secondCounter+1];
                    answer2.text = afterQuestionary[secondCounter+2];
                    if (secondCounter+2 == afterQuestionary.Length - 1){
                        finished = true;
                    }
                    secondCounter = secondCounter + 3;

                    src.clip = audios[clipIndex];
                    src.Play();
                    clipIndex++;

                    RuntimeAnimatorController rac = anim[controllerIndex];
                    animator.runtimeAnimatorController = rac;
                    Check_Animator_Increment();
                }
            }
        }
        else{
            if (Input.GetKeyDown(KeyCode.Keypad0) || Input.GetKeyDown(KeyCode.Keypad1)){
                clicked = true;
            }
            
        }
    }

    /// <summary>
    /// Cycles controllerIndex over 0..anim.Length-1, e.g. with 3 controllers: 0,1,2,0.
    /// </summary>
    private void Check_Animator_Increment(){
        controllerIndex++;
        if (controllerIndex > anim.Length - 1){
            controllerIndex = 0;
        }
    }

    /// <summary>
    /// For a new file, writes a header row of "ID" followed by the question texts. In every case it
    /// then appends one row: the user ID and the answers, in the order they were given.
    /// </summary>
    private void CreateCSV(string[] questionary, List<string> lista){
        if (!File.Exists(path))
        {
            using (StreamWriter writer = new StreamWriter(path, false, System.Text.Encoding.UTF8))
            {   
                writer.Write("ID,");
                
                int counter = 0;
                foreach (string column in questionary)
                {   
                    if (questionary.Length-1 != counter){
                        writer.Write(column+",");
                    }
                    else{
                        writer.Write(column);
                    }
                    counter++;
                }

                writer.WriteLine();
            }
        }
        else{
            string lastline = GetLastLineFromFile(path);
            // The new ID is one more than the first field of the last line; for example, a last
            // row starting "4," gives 5. A new file keeps userId at its default of 0.
            userId = int.Parse(lastline.Split(",")[0]) + 1;
        }

        using (StreamWriter writer = new StreamWriter(path, true, System.Text.Encoding.UTF8))
        { 

            writer.Write($"{userId},"); 

            int counter = 0;
            // Write the answers
            foreach (string answer in lista)
            {   
                if (lista.Count-1 != counter){
                    writer.Write(answer+",");
                }
                else{
                    writer.Write(answer);
                }
                counter++;
            }

            writer.WriteLine();
        }
    }

    /// <summary>
    /// Reads every line and keeps the last one; an empty file yields null.
    /// </summary>
    private string GetLastLineFromFile(string filePath)
    {
        string lastLine = null;

        using (StreamReader reader = new StreamReader(filePath))
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                lastLine = line;
            }
        }

        return lastLine;
    }

    private IEnumerator PlayIntroClip()
    {
        yield return new WaitForSeconds(1f);
        
        
        src.clip = audios[clipIndex];
        src.Play();
        clipIndex++;


    }

    private IEnumerator TypeText(TMP_Text textMeshPro, string oldtext)
    {   
        running = true;

        // The argument is replaced by the field's current text, so callers assign .text before
        // starting this coroutine. At 0.03 seconds per letter, 100 letters take about 3 seconds.
        oldtext = textMeshPro.text;
        textMeshPro.text = "";

        foreach (char letter in oldtext)
        {
            // clicked is set by Update only while running is true, and is consumed here to write
            // the full text at once.
            if (clicked){
                textMeshPro.text = oldtext;
                clicked = false;
                break;
            }

            
            textMeshPro.text += letter; // Append each letter to the existing text
            
            yield return new WaitForSeconds(0.03f); // Adjust the duration as needed
        }
        
        // break only leaves the loop, so running is cleared here on both the normal and the
        // skipped path.
        running = false;
    }

}
