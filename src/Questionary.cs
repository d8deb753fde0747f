/*
 * Shows one of the choosen objects at a time, starting with the last. Joystick button 5 steps back
 * and button 4 steps forward, and both wrap around the ends.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Questionary : MonoBehaviour{
    public GameObject[] choosen;
    private int counter;

    void Start()
    {
        counter = choosen.Length-1;
        choosen[counter].gameObject.SetActive(true);
    }

    void  Update(){
        if(Input.GetKeyDown(KeyCode.JoystickButton5)){
            int prev = counter;
            // Going back wraps from the first item to the last; with 3 items the order runs 2, 1,
            // 0, 2.
            if(counter == 0){
                counter = choosen.Length-1;
            }
            else{
                counter--;
            }
            choosen[prev].gameObject.SetActive(false);
            choosen[counter].gameObject.SetActive(true);
        }
        if(Input.GetKeyDown(KeyCode.JoystickButton4)){
            int prev = counter;
            if(counter == (choosen.Length-1)){
                counter= 0;
            }
            else{
                counter++;
            }
            choosen[prev].gameObject.SetActive(false);
            choosen[counter].gameObject.SetActive(true);
        }
    }



}
