using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Cursor = UnityEngine.Cursor;

/// <summary>
/// Preloads "Initial" in the background and activates it about 3 s after button 3 starts the fade;
/// button 1 quits.
/// </summary>
public class ControllerInput : MonoBehaviour
{
    public Canvas canvas;
    public GameObject animatorCanvas;
    private Animator animCanvas;
    private bool waitForCondition = false;

    void Start()
    {
        animCanvas= animatorCanvas.GetComponent<Animator>();
        // Loading starts at once so the scene is ready when the fade ends.
        StartCoroutine(LoadSceneAndWait("Initial"));
    }

    void Update()
    {
        // Check for button press to trigger scene change
        if (Input.GetKeyDown(KeyCode.JoystickButton3))
        {
            canvas.gameObject.SetActive(true);
            animCanvas.Play("FadeIn");
            // The delay lets the FadeIn animation play before the scene takes over.
            Invoke("ChangeScene",3);
        }

        // Check for button press to quit the application
        if (Input.GetKeyDown(KeyCode.JoystickButton1))
        {
            Application.Quit();
        }
    }

    //Makes it wait for the loading of the scene
    void ChangeScene()
    {
        waitForCondition = true;
    }
    /// <summary>
    /// With activation held back, the load stays at 0.9 progress until the flag is set.
    /// </summary>
    System.Collections.IEnumerator LoadSceneAndWait(string sceneToLoad)
    {
        // Load the scene asynchronously
        AsyncOperation asyncOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneToLoad);

        // Prevent the scene from activating automatically
        asyncOperation.allowSceneActivation = false;

        // Wait until the condition is true
        while (!waitForCondition)
        {
            yield return null;
        }

        // Activate the scene
        asyncOperation.allowSceneActivation = true;
    }

}
