/*
 * Moves the object named "Diver-Player" with the left stick of the first connected gamepad, at
 * five units per second in each pressed direction. Start logs the names of all connected pads.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PS3Controller : MonoBehaviour
{

    private GameObject diver;
    // Start is called before the first frame update
    void Start(){
        for(int i = 0 ; i < Gamepad.all.Count ; i++)
            Debug.Log(Gamepad.all[i].name);
        diver = GameObject.Find("Diver-Player");
    }

    // Update is called once per frame
    void Update()
    {
        // Without this check, Gamepad.all[0] would throw when no pad is connected.
        if(Gamepad.all.Count > 0){
            if(Gamepad.all[0].leftStick.left.isPressed){
                Debug.Log("Left pressed!");
                diver.transform.position += Vector3.left*Time.deltaTime*5;
            }

            // Each direction is tested on its own, so a diagonal stick adds two moves, about 7.07
            // units per second.
            if(Gamepad.all[0].leftStick.right.isPressed){ 
                diver.transform.position += Vector3.right*Time.deltaTime*5 ;
            }

            if(Gamepad.all[0].leftStick.up.isPressed){
                diver.transform.position += Vector3.up*Time.deltaTime*5;
            }

            if(Gamepad.all[0].leftStick.down.isPressed){
                diver.transform.position += Vector3.down*Time.deltaTime*5;
            }

        }

            
        
    }
}
