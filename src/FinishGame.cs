/*
 * Plays the attached AudioSource once at start, then reacts to keypad input. Keypad 0 shows a
 * canvas, plays its FadeIn animation and quits the application five seconds later. Keypad 1 or 3
 * hides this object, activates the shared parent of medalha, then shows medalha or folheto
 * respectively and hides the other.
 */
using UnityEngine;
using TMPro;

public class FinishGame : MonoBehaviour
{
    public GameObject medalha, folheto;
    public Canvas canvas;
    
    public GameObject animatorCanvas;
    private Animator animCanvas;
   
    void Start()
    {   
        // Get the AudioSource component attached to the GameObject
        AudioSource audioSource = GetComponent<AudioSource>();

        // Check if AudioSource component is found
        if (audioSource != null)
        {
            // Play the audio
            audioSource.Play();
        }

        animCanvas = animatorCanvas.GetComponent<Animator>();
        
    }
    
    void Update() {

        if (Input.GetKeyDown(KeyCode.Keypad0)){
            WaitBeforeTurning();
        }
        
        if (Input.GetKeyDown(KeyCode.Keypad1)) {
            // Deactivating this object stops its Update, so later key presses are ignored here
            // until something re-enables it.
            gameObject.SetActive(false);
            medalha.transform.parent.gameObject.SetActive(true);
            medalha.gameObject.SetActive(true);
            folheto.gameObject.SetActive(false);   
        }
        

        if (Input.GetKeyDown(KeyCode.Keypad3)) {
            gameObject.SetActive(false);
            medalha.transform.parent.gameObject.SetActive(true);
            folheto.gameObject.SetActive(true);
            medalha.gameObject.SetActive(false);
        }
    }

    private void WaitBeforeTurning()
     { 
        canvas.gameObject.SetActive(true);
        animCanvas.Play("FadeIn");
        Invoke("QuitGame", 5f);
     }
     private void QuitGame() {
        Application.Quit();
     }

}
