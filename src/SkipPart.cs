using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unparents and shows every child of the tracking devices, removes the device containers, and
/// fills the shark counter.
/// </summary>
public class SkipPart : MonoBehaviour
{
    SharkTrackerCounter counter;
    public GameObject object_w_c;

    //camera-tracking device
    public GameObject[] cam_track;

    // Start is called before the first frame update
    void Start()
    {
        counter = object_w_c.GetComponent<SharkTrackerCounter>();
        DestroyObject();
        counter.MakeCounterFull();
    }

    void DestroyObject()
    {
        // loop through each parent GameObject in the array
        foreach (GameObject parent in cam_track)
        {
            // Children are copied first because reparenting while iterating the transform would
            // skip some of them.
            List<Transform> children = new List<Transform>();
            foreach (Transform child in parent.transform)
            {
                children.Add(child);
            }

            // loop through all child GameObjects of the parent
            foreach (Transform child in children)
            {
                if (child != null)
                {
                    // remove the child from the parent (this will make the child a child of the scene)
                    child.transform.parent = parent.transform.parent;

                    // activate the child GameObject
                    child.gameObject.SetActive(true);
                }
            }

            // destroy the parent GameObject AFTER all children have been removed and activated
            Object.Destroy(parent);
        }
    }
}
