/*
 * Loads the "Final" scene in the background but holds it back from activating. Once check_Active
 * is shown, it waits 5 seconds, hides that canvas, shows the fading canvas, and after 5 more
 * seconds lets the load finish. Start begins the load coroutine, and the timer chain of Update,
 * WaitFor, WaitBeforeTurning and NextScene releases it through the shared waitForCondition flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChangeScene : MonoBehaviour
{
    public Canvas check_Active;
    public GameObject animatorCanvas;
    private Animator animCanvas;
    public Canvas canvas;

    /// <summary>
    /// LoadSceneAndWait checks this every frame, and only NextScene sets it, so the scene stays
    /// held until then.
    /// </summary>
    private bool waitForCondition = false;
    private Coroutine waiting;


    void Start()
    {
        animCanvas = animatorCanvas.GetComponent<Animator>();
        StartCoroutine(LoadSceneAndWait());

    }

    void Update()
    {

        if(check_Active.gameObject.activeSelf){ 
            // Started once; the canvas stays active for the whole wait.
            if (waiting == null) waiting = StartCoroutine(WaitFor());
        }
    }

    IEnumerator WaitFor(){
       yield return new WaitForSeconds(5);
        WaitBeforeTurning();
    }

    void WaitBeforeTurning(){
        
            check_Active.gameObject.SetActive(false);
            canvas.gameObject.SetActive(true);
            animCanvas.Play("FadeIn");
            // Gives the FadeIn animation five seconds before the held scene may activate.
            Invoke("NextScene", 5f);
        
    }

    void NextScene(){
        waitForCondition = true;
    }

    IEnumerator LoadSceneAndWait()
    {
        // Load the scene
        AsyncOperation asyncOperation = SceneManager.LoadSceneAsync("Final");

        // Delay the scene activation
        asyncOperation.allowSceneActivation = false;

        // Wait for some condition to be met
        while (!waitForCondition)
        {
            yield return null;
        }

        // Allow scene activation
        asyncOperation.allowSceneActivation = true;
    }
    
}
