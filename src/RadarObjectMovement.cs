using UnityEngine;

/// <summary>
/// Pins a radar sprite above objectToFollow at its starting height, and for "Trash" targets colours
/// it by state.
/// </summary>
public class RadarObjectMovement : MonoBehaviour
{
    //Gets the object to follow and does the calculations
    public GameObject objectToFollow;
    /// <summary>
    /// Captured once in Start so the sprite stays on the radar plane whatever the target's height.
    /// </summary>
    private float initialY;

    //Used to get the Color of the object, and set it back after disapearing by the trash
    SpriteRenderer spriteRenderer;
    Color opaqueGreen;
    Color opaqueRed;
    Color newColor;

    //Bool to track when Object has camera
    private bool hasCamera=false;
    private bool isChoosen;
    public bool quiz_Done = false;

    void Start()
    {
        
        if (gameObject != null)
        {
            initialY = gameObject.transform.position.y;
            spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            // Trash markers start fully transparent green, hidden until Update recolours them.
            if (objectToFollow != null && objectToFollow.CompareTag("Trash"))
            {
                newColor = Color.green;
                newColor.a = 0f;
                spriteRenderer.color = newColor;
            }

            //Fills the green color (it changes later for planes)
            opaqueGreen = Color.green;
            opaqueGreen.a = 1f;

            // Fills the red color (it changes later for planes)
            opaqueRed=Color.red;
            opaqueRed.a=1f;
        }
        
        
    }

    void Update()
    {
        
        if (objectToFollow != null && gameObject != null)
        {
            Vector3 targetPosition = objectToFollow.transform.position;
            Vector3 currentPosition = gameObject.transform.position;

            // Update X and Z coordinates while preserving the original Y coordinate
            currentPosition.x = targetPosition.x;
            currentPosition.z = targetPosition.z;
            currentPosition.y = initialY;

            // Update the position
            gameObject.transform.position = currentPosition;
        }

      
        if(objectToFollow != null && objectToFollow.CompareTag("Trash"))
        {
            // Loop through each child Transform of the followed object's parent
            bool contains = false;
            foreach (Transform child in objectToFollow.transform.parent)
            {
                // Check if the child's name contains "TrackingCamera"
                if (child.name.Contains("TrackingCamera"))
                {
                    // Checks only siblings of the trash object, the direct children of its parent.
                    contains = true;
                }
            }
            if (objectToFollow.activeSelf)
            {
                // Once the trash has been active this stays true; nothing resets it.
                isChoosen= true;
            }

            // Does the coloring thing
            if (contains == false && isChoosen==false && spriteRenderer.color!=opaqueGreen)
            {
                spriteRenderer.color = opaqueGreen;
            }
            if(contains == false && isChoosen == true && spriteRenderer.color!=opaqueRed)
            {
                spriteRenderer.color = opaqueRed;
            }
            if (quiz_Done==true && spriteRenderer.color != opaqueGreen)
            {
                spriteRenderer.color = opaqueGreen;
            }
          
        }
    }
}
