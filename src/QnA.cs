/*
 * Runs a two-option quiz for the shark task and scores each press against the question set chosen
 * by version. Start shuffles the questions together with their answer pairs and shows the first
 * question. Update reads the confirm button, scores the highlighted option, logs it through
 * CreateText, colours that option's panel and fades the net or hook that Task2 exposes as
 * fishNetOrHook. ChangeColorAfterDelay then shows the next question, or after three right answers
 * in a row hides the quiz and stores the wrong-answer count for the current shark. It also sets
 * done so Task2 can release that shark; after the third shark, CreateCSV starts a results row that
 * Task2 finishes with the elapsed time.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using TMPro;
using JetBrains.Annotations;
using UnityEngine.UI;
using UnityEngine.Rendering.PostProcessing;

public class QnA : MonoBehaviour
{
    /// <summary>
    /// Picks the question set: 0 and 1 use questions with answers, 2 uses questions2 with
    /// true_false, and 3 uses decisions with answers3; any other value neither fills nor scores a
    /// question.
    /// </summary>
    public int version;

    public string[] questions;
    /// <summary>
    /// Holds two entries per question, at 2k and 2k+1 for questions[k], and the first of each pair
    /// is the one scored as right; ShuffleCounter moves pairs whole, so this layout survives the
    /// shuffle.
    /// </summary>
    public string[] answers;

    public string[] questions2;
    /// <summary>
    /// One entry per questions2 item, compared as text with the chosen label, so each must equal
    /// one of the two labels ChangeQuestion writes for this version.
    /// </summary>
    public string[] true_false;
 
    public string[] decisions;
    /// <summary>
    /// One entry per decisions item, compared as text with the chosen label, so each must equal one
    /// of the two labels written for version 3.
    /// </summary>
    public string[] answers3;

    /// <summary>
    /// Log file for this session; CreateText moves it to the first free numbered name before the
    /// first write.
    /// </summary>
    string firstpath;
    /// <summary>
    /// Results CSV shared with Task2, which appends the elapsed time to the row CreateCSV leaves
    /// open.
    /// </summary>
    public string path;

    int userIdfirst = 1;
    int counter = 0;
    /// <summary>
    /// counter is the index of the next question to show and answer_counter runs ahead with it, so
    /// when Update scores, the current entry sits at answer_counter - 2 for paired answers and at
    /// answer_counter - 1 for the other sets.
    /// </summary>
    int answer_counter = 0;
    public TMP_Text firstquestionary;   
    public TMP_Text answer1;
    public TMP_Text answer2;
    public GameObject one;
    public GameObject two;
    /// <summary>
    /// 0 means the answer1 option is selected and 1 means answer2; the shoulder buttons toggle it
    /// and Update shows the matching highlight object.
    /// </summary>
    int panelCounter = 0;
    int userId = 1;
    /// <summary>
    /// Which shark's quiz is running, from 1; ChangeColorAfterDelay uses it to pick the slot for
    /// the wrong-answer count.
    /// </summary>
    int sharkCounter = 1;
    public GameObject radar;
    Task2 task2;

    public AudioSource missSound;
    public AudioClip[] motivationalSounds;
    public AudioClip[] correctSounds;
    public AudioSource correctSound;
    
    GameObject parentPanel;
    Image parentPanelImage;
    Color originalColor;

    /// <summary>
    /// correctStreak counts right answers in a row and goes back to 0 on any wrong one; it also sets
    /// how transparent the net or hook is.
    /// </summary>
    int correctStreak = 0, wrong_answers = 0;
    /// <summary>
    /// Raised when a shark's quiz is finished; Task2 reads it and clears it after releasing that
    /// shark.
    /// </summary>
    public bool done;
    Transform netOrHook;
    /// <summary>
    /// Wrong answers given for each of the three sharks, written together by CreateCSV after the
    /// third.
    /// </summary>
    private int shark1 = 0, shark2 = 0, shark3 = 0;

    bool logFileChosen = false;
    // Set from a confirmed answer until ChangeColorAfterDelay moves on, so a press in between is not scored.
    bool answered;

    void Start()
    {
        // Numbering starts at 0 here; CreateText tries 1, 2 and so on if this name is already
        // taken.
        firstpath = Application.dataPath + "/TextFiles/Task2/Task2Quiz/Task2Quiz_0.txt";
        path = Application.dataPath + "/TextFiles/Task2/Task2_Results.csv";
        task2 = radar.GetComponent<Task2>();
        // Only the version 0 and 1 arrays are shuffled; questions2 and decisions are asked in
        // their stored order.
        ShuffleCounter(questions, answers);
        // Fills the first question before any press can be scored, since Update indexes the answer
        // arrays relative to the already advanced answer_counter.
        ChangeQuestion();

        parentPanel = answer1.transform.parent.gameObject;
        // This local hides the parentPanelImage field; it is only used to record the panel's
        // starting colour.
        Image parentPanelImage = parentPanel.transform.Find("On").Find("Panel").GetComponent<Image>();

        // ChangeColorAfterDelay restores whichever option panel was last coloured to this colour,
        // so the answer2 panel also gets the answer1 panel's starting colour back.
        originalColor = parentPanelImage.color;
    }
  
    Transform panelChild;
    Image panelImage;
 
    // Update is called once per frame
    void Update()
    {
        // JoystickButton1 confirms the option chosen by panelCounter; the two halves below differ
        // only in which label and panel they use.
        if (Input.GetKeyDown(KeyCode.JoystickButton1) && !answered)
        {
          
            if (panelCounter == 0)
            {
                // panelImage is kept in a field so ChangeColorAfterDelay restores exactly the
                // panel coloured here.
                parentPanel = answer1.transform.parent.gameObject;
                panelChild = parentPanel.transform.Find("On");
                panelImage = panelChild.Find("Panel").GetComponent<Image>();
                if (version == 1 || version == 0)
                {
                    // answer_counter was advanced by 2 when this question was shown, so
                    // answer_counter - 2 is the first of its pair, the right answer. Example: with
                    // the third question shown, answer_counter is 6 and the label is compared with
                    // answers[4].
                    if (answer1.text == answers[answer_counter - 2])
                    {
                       

                        CreateText(firstquestionary.text,answer1.text,true);
                       
                        panelImage.color = Color.green;
                        correctSound.Play();
                      
                        correctStreak++;
                    }
                    else
                    {
                 
                        CreateText(firstquestionary.text,answer1.text,false);

                        panelImage.color = Color.red;
                        // A wrong answer plays the miss sound and then a random motivational clip
                        // instead of the correct sound.
                        StartCoroutine(PlaySound());
                        wrong_answers++;
                        correctStreak = 0;
                    }
                }
                if (version == 2)
                {
                    // answer_counter was advanced by 1 when this question was shown, so
                    // answer_counter - 1 is the entry for the displayed question.
                    if (answer1.text == true_false[answer_counter - 1])
                    {
                       
                        CreateText(firstquestionary.text,answer1.text,true);

                        correctSound.Play();
                        panelImage.color = Color.green;
                        correctStreak++;
                    }
                    else
                    {
                       
                        CreateText(firstquestionary.text,answer1.text,false);

                        StartCoroutine(PlaySound());
                        panelImage.color = Color.red;
                        wrong_answers++;

                        correctStreak = 0;
                    }

                }
                if (version == 3)
                {
                    // As in version 2, answer_counter - 1 is the entry for the decision on screen.
                    if (answer1.text == answers3[answer_counter - 1])
                    {
                      
                        CreateText(firstquestionary.text,answer1.text,true);
                        panelImage.color = Color.green;
                        correctSound.Play();
                      
                        correctStreak++;
                    }
                    else
                    {
                        CreateText(firstquestionary.text,answer1.text,false);

                        panelImage.color = Color.red;
                        StartCoroutine(PlaySound());
                        wrong_answers++;
                        correctStreak = 0;
                    }
                }
            }
            else
            {
                // Same scoring as for answer1, reading answer2 and its panel.
                parentPanel = answer2.transform.parent.gameObject;
                panelChild = parentPanel.transform.Find("On");
                panelImage = panelChild.Find("Panel").GetComponent<Image>();

                if (version == 1 || version == 0)
                {
                    if (answer2.text == answers[answer_counter - 2])
                    {
                       
                        CreateText(firstquestionary.text,answer2.text,true);
                        correctSound.Play();
                        panelImage.color = Color.green;
                        correctStreak++;
                    }
                    else
                    {
                       
                        CreateText(firstquestionary.text,answer2.text,false);

                        StartCoroutine(PlaySound());

                        panelImage.color = Color.red;
                        wrong_answers++;
                        correctStreak = 0;

                    }

                }
                if (version == 2)
                {
                    if (answer2.text == true_false[answer_counter - 1])
                    {
                      
                        CreateText(firstquestionary.text,answer2.text,true);

                        correctSound.Play();
                        panelImage.color = Color.green;
                       
                        correctStreak++;
                    }
                    else
                    {
                        CreateText(firstquestionary.text,answer2.text,false);

                        panelImage.color = Color.red;
                        StartCoroutine(PlaySound());
                        wrong_answers++;
                        correctStreak = 0;
                    }
                }
                if (version == 3)
                {
                    if (answer2.text == answers3[answer_counter - 1])
                    {
                        CreateText(firstquestionary.text,answer2.text,true);

                        correctSound.Play();
                        panelImage.color = Color.green;                      
                        correctStreak++;
                    }
                    else
                    {
                        CreateText(firstquestionary.text,answer2.text,false);
                        StartCoroutine(PlaySound());
                        panelImage.color = Color.red;
                        wrong_answers++;
                        correctStreak = 0;
                    }
                }
            }
            





            // The coroutine runs up to its first wait and returns here, so setting answered
            // afterwards still takes effect before the one-second delay ends.
            StartCoroutine(ChangeColorAfterDelay());
            answered = true;
            
            // Task2 sets fishNetOrHook when the player reaches the shark, before the quiz is
            // shown.
            netOrHook = task2.fishNetOrHook;
            // Streaks 0, 1, 2 and 3 map to alpha 1, 0.7, 0.3 and 0: the net or hook fades with
            // each right answer and turns fully opaque again after any wrong one.
            var alpha = 0f; if (correctStreak == 0) { alpha = 1; }
            if (correctStreak == 1) { alpha = 0.7f; }
            if (correctStreak == 2) { alpha = 0.3f; }
            if (correctStreak == 3) { alpha = 0f; }
            AdjustTransparencyRecursive(netOrHook, alpha);
        }

        // Runs every frame, so the highlight follows panelCounter even between presses.
        if (panelCounter == 0)
        {
            one.gameObject.SetActive(true);
            two.gameObject.SetActive(false);
        }
        if (panelCounter == 1)
        {
            two.gameObject.SetActive(true);
            one.gameObject.SetActive(false);
        }
        // Both shoulder buttons toggle between the two options; with only two options, either
        // button reaches the other one.
        if (Input.GetKeyDown(KeyCode.JoystickButton5))
        {
            if (panelCounter == 0) {panelCounter = 1;}
            else {panelCounter = 0;}
        }
        if (Input.GetKeyDown(KeyCode.JoystickButton4))
        {
            if (panelCounter == 1) {panelCounter = 0;}
            else{panelCounter = 1;}
        }
    }
    /// <summary>
    /// Plays the miss clip, waits until one second before it ends, then overlays one randomly
    /// chosen motivational clip; PlayOneShot leaves missSound.clip set to the miss clip for the
    /// next call.
    /// </summary>
    IEnumerator PlaySound()
    {

        missSound.Play();
        yield return new WaitForSeconds(missSound.clip.length - 1);

        // The int overload excludes the upper bound, so any index from 0 to Length - 1 can be
        // chosen.
        int randomIndex = Random.Range(0, motivationalSounds.Length);
        AudioClip sound = motivationalSounds[randomIndex];
        missSound.PlayOneShot(sound);
    }

    /// <summary>
    /// Sets the alpha of every renderer's material below parent, depth first, while parent's own
    /// renderer is left as it is. Reading renderer.material gives each renderer its own material
    /// instance, so other objects sharing the material keep their alpha.
    /// </summary>
    void AdjustTransparencyRecursive(Transform parent, float alphaValue)
    {
        foreach (Transform child in parent)
        {
            Renderer renderer = child.GetComponent<Renderer>();
            if (renderer != null && renderer.material != null)
            {
                Color color = renderer.material.color;
                color.a = alphaValue;
                renderer.material.color = color;
            }

            AdjustTransparencyRecursive(child, alphaValue);
        }
    }

    /// <summary>
    /// Ends the feedback for one press after one second and decides what comes next.
    /// </summary>
    IEnumerator ChangeColorAfterDelay()
    {

        yield return new WaitForSeconds(1f);
        answered = false;
        panelImage.color = originalColor;
        // Three right answers in a row finish this shark's quiz; the streak never goes past 3
        // because it is reset here.
        if (correctStreak == 3)
        {
          
            // Hiding the quiz, raising done and clearing task2.changed hand control back to Task2,
            // which restores the main camera and removes this shark from its list on its next
            // Update.
            this.gameObject.SetActive(false);
            if (sharkCounter == 1)
            {
                shark1 = wrong_answers;
            }
            if (sharkCounter == 2)
            {
                shark2 = wrong_answers;
            }
            // The third shark's count completes the set, so the results row is written now; later
            // values of sharkCounter write nothing more.
            if (sharkCounter == 3)
            {
                shark3 = wrong_answers;
                CreateCSV(shark1, shark2, shark3);
            }
            
            done = true;
            task2.changed = false;
            sharkCounter++;
            correctStreak = 0;
            wrong_answers = 0;
        }
        else
        {
            // When the streak reaches 3 this call is skipped, so the next shark's quiz opens on
            // the question just answered and scores it against the same entry.
            ChangeQuestion();
        }

    }

    private int soundCounter;
    /// <summary>
    /// Shows the next question of the active set and writes its two options in random order, so
    /// either position can hold the right answer.
    /// </summary>
    void ChangeQuestion()
    {
        // Change the question and answers
        bool randomNumber = Random.Range(0, 2) == 0;

        if (version == 1 || version == 0)
        {


            // Once every question has been shown, the counters return to 0 and the method calls
            // itself to show the first one again, so the quiz cycles for as long as it is needed.
            if (counter < questions.Length)
            {
              
                firstquestionary.text = questions[counter];
                soundCounter = counter;
                
        
                if (randomNumber)
                {
                    answer1.text = answers[answer_counter];
                    answer2.text = answers[answer_counter + 1];
              
                }
                else
                {
                    answer2.text = answers[answer_counter];
                    answer1.text = answers[answer_counter + 1];
                }

                counter++;
                // Advancing by 2 keeps answer_counter at twice counter, the start of the next
                // pair.
                answer_counter = answer_counter + 2;

            }
            else
            {
                counter = 0;
                answer_counter = 0;
                ChangeQuestion();
            }
        }
        if (version == 2)
        {
            if (counter < questions2.Length)
            {

                firstquestionary.text = questions2[counter];
             

                if (randomNumber)
                {
                    // These labels must match the entries in true_false exactly, since Update
                    // compares text.
                    answer1.text = "Verdadeiro";
                    answer2.text = "Falso";
                  

                }
                else
                {
                    answer1.text = "Falso";
                    answer2.text = "Verdadeiro";
                }

                counter++;
                answer_counter++;

            }
            else
            {
                counter = 0;
                answer_counter = 0;
                ChangeQuestion();
            }
        }
        if (version == 3)
        {
            if (counter < decisions.Length)
            {

                firstquestionary.text = decisions[counter];

                if (randomNumber)
                {
                    // These labels must match the entries in answers3 exactly, since Update
                    // compares text.
                    answer1.text = "Sim";
                    answer2.text = "Não";

                }
                else
                {
                    answer2.text = "Sim";
                    answer1.text = "Não";
                }

                counter++;
                answer_counter++;

            }
            else
            {
                counter = 0;
                answer_counter = 0;
                ChangeQuestion();
            }
        }


    }
    /// <summary>
    /// Shuffles array in place and moves the answers pair at 2i and 2i+1 along with each element,
    /// so every question keeps its own two answers in their order. Example: i = 2 with randomIndex
    /// = 0 swaps array[2] with array[0], and answers[4] and answers[5] with answers[0] and
    /// answers[1]. answers needs at least twice as many entries as array.
    /// </summary>
    void ShuffleCounter<T>(T[] array, T[] answers)
    {
        // Fisher-Yates shuffle algorithm
        for (int i = array.Length - 1; i > 0; i--)
        {
            // The upper bound i + 1 is exclusive, so element i can stay in place.
            int randomIndex = Random.Range(0, i + 1);
            
            // Swap the elements in the array
            T tempI = array[i];
            array[i] = array[randomIndex];
            array[randomIndex] = tempI;



            // Swap the elements in the answers array
            T tempAnswerI = answers[i * 2];
            T tempAnswerJ = answers[i * 2 + 1];

            answers[i * 2] = answers[randomIndex * 2];
            answers[i * 2 + 1] = answers[randomIndex * 2 + 1];

            answers[randomIndex * 2] = tempAnswerI;
            answers[randomIndex * 2 + 1] = tempAnswerJ;
        }

    }

    /// <summary>
    /// Appends one entry per answer to this session's log: the question, the chosen text and True
    /// or False from bool.ToString, then a separator line.
    /// </summary>
    void CreateText(string question, string answer, bool correct_wrong)
    {
        // Loops only on the first call, trying the next numbered name until one does not exist and
        // then creating it with a header. Example: with _0 and _1 present, the log becomes
        // Task2Quiz_2.txt.
        while(logFileChosen==false)
        {
            if (!File.Exists(firstpath))
            {
              
                File.WriteAllText(firstpath, "Question / Answer / Correct \n\n");

                logFileChosen = true;
            }
            else
            {
          
                userIdfirst++;
                firstpath = Application.dataPath + "/TextFiles/Task2/Task2Quiz/Task2Quiz_" + userIdfirst.ToString() + ".txt";
            }
        }
        if(logFileChosen == true)
        {
            string text = question + " / " + answer + " / " + correct_wrong.ToString() + "\n" + "////////////////////////// \n";
            File.AppendAllText(firstpath, text);
        }
    }

    /// <summary>
    /// Starts this participant's results row with an ID and the three wrong-answer counts, each
    /// followed by a comma and with no line break, so Task2.CreateCSV must append the time and the
    /// newline.
    /// </summary>
    void CreateCSV(int r_s1, int r_s2, int r_s3)
    {
        string filePath = path;

        // A new file gets the header and userId stays at 1; an existing file takes its ID from the
        // first field of its last line plus one, so that line must start with an integer. Example:
        // a last line of 4,2,0,1,00:03:10 gives ID 5.
        if (!File.Exists(filePath))
        {
            using (StreamWriter sw = new StreamWriter(filePath, append: false, System.Text.Encoding.UTF8))
            {
                // Write the header
                sw.Write("ID,Shark 1 wrong answers,Shark 2 wrong answers,Shark 3 wrong answers,Time taken");
                sw.WriteLine();  // Move to the next line
            }
        }
        else
        {

            var lastLine = GetLastLineFromFile(path);
            // Split the text using the comma as a delimiter
            var userSplit = lastLine.Split(new char[] { ',' });

            // The first element is the user
            userId = int.Parse(userSplit[0]) + 1;



        }

        using (StreamWriter sw = new StreamWriter(filePath, append: true, System.Text.Encoding.UTF8))
        {
            //write in rows
            sw.Write(string.Format("{0},", userId) + string.Format("{0},", r_s1) + string.Format("{0},", r_s2) + string.Format("{0},",r_s3));
            
        }
    }



    /// <summary>
    /// Reads the whole file and returns its last line, or null for an empty file.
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
}
