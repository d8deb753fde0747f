/*
 * Steps an intro dialogue with keypad 1. The first press replaces displayText with the first-task
 * instructions and schedules DisableCanvas in 12 seconds. Any later press cancels that timer and
 * calls DisableCanvas at once. DisableCanvas hides the dialogue canvas and shows toBeDisplayed,
 * which Start hides.
 */
using UnityEngine;
using TMPro;

public class InitialDialogue : MonoBehaviour
{
    public TMP_Text displayText;
    private bool canvasDisabled = false;
    public Canvas canvasToDisable;
    int count = 0;
    public Canvas toBeDisplayed;

    // Start is called before the first frame update
    void Start()
    {
        if (displayText == null)
        {
            Debug.LogError("Text component not assigned in inspector!");
        }

        
        
        toBeDisplayed.gameObject.SetActive(false);

    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Keypad1)){
            count++;
            OnContinueButtonClicked();
        }
    }


     public void OnContinueButtonClicked()
    {   
        if (count == 1){
            displayText.text = "A tua primeira tarefa é fazer tracking de tubarões, tens de encontrar pelo menos 2 tubarões de pontas pretas, 2 tubarões baleia, 1 tubarão martelo e 1 tubarão bronze! Boa Sorte";

            // This flag ensures the 12-second timer is scheduled at most once.
            if (!canvasDisabled)
            {   
                canvasDisabled = true;
                Invoke("DisableCanvas", 12f);
            }
        }else{
            CancelInvoke("DisableCanvas");
            DisableCanvas();
            Debug.Log("Hello, world!");
        }

    }

    void DisableCanvas(){
        canvasToDisable.gameObject.SetActive(false);        
        toBeDisplayed.gameObject.SetActive(true);   
    }
}
