/*
 * On keypad 1, shows endcanvas and deactivates this object's parent, which also hides this object.
 */
using UnityEngine;

public class GoBack : MonoBehaviour
{
    public GameObject endcanvas;
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Keypad1)) {
            endcanvas.SetActive(true);
            gameObject.transform.parent.gameObject.SetActive(false);
        }
    }
}
