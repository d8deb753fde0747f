/*
 * Hides the tracker canvas every frame. On keypad 1 it walks two levels down the hierarchy: each
 * child of this object, then each grandchild. It sets any TMP_Text found there to endText and
 * deactivates any object carrying a RawImage.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class End2Task : MonoBehaviour
{
    public string endText;
    public Canvas tracker;
    void Update()
    {
        tracker.gameObject.SetActive(false);
        if (Input.GetKeyDown(KeyCode.Keypad1)){
            foreach (Transform canvas in gameObject.transform){
                
                foreach (Transform child in canvas){
                    TMP_Text text = child.GetComponent<TMP_Text>(); // get the text mesh pro variable
                    if (text != null){
                        text.text = endText;
                    }
                    RawImage image = child.GetComponent<RawImage>();
                    if (image != null) {
                        image.gameObject.SetActive(false);
                    }
                }

            }
        }
    }
}
