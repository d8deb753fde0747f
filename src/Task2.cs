/*
 * Runs the shark clean-up task, from finding the nearest shark to writing the elapsed time. Start
 * collects sharks whose first Trash-tagged descendant is active and records the start time. Each
 * frame, Update waits for the player to come within 30 units of the closest remaining shark and
 * press confirm to switch to its trash camera, then shows the rules once and then the QnA quiz.
 * Once QnA reports done, it marks that shark's radar entry, turns its tracking lights green, hides
 * its trash and removes the shark. With no sharks left, it appends the elapsed time to the results
 * row and disables itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using TMPro;

public class Task2 : MonoBehaviour
{

    /// <summary>
    /// Sharks still to be freed; the task ends when this list is empty.
    /// </summary>
    List<GameObject> sharksWithTrash = new List<GameObject>();
    public GameObject player;
    GameObject closestShark;
    public Canvas help;
    public Camera main;
    GameObject trashCamera;
    /// <summary>
    /// True while the trash camera and quiz are up; QnA sets it back to false when the shark's quiz
    /// is finished.
    /// </summary>
    public bool changed = false;
    public Canvas qna;
    string path;
    bool quiz_done = false;
    QnA quiz;
    public Canvas counter;
    public Canvas endtaskPanel;

    public GameObject sharkWNFin;
    /// <summary>
    /// The Trash child of the shark being approached; QnA fades it with each right answer.
    /// </summary>
    public Transform fishNetOrHook;
    DateTime initialTime, endTime;
    // Start is called before the first frame update
    void Start()
    {
        path = Application.dataPath + "/TextFiles/Task2/Task2_Results.csv";
        initialTime = System.DateTime.Now;
        quiz = qna.GetComponent<QnA>();
        // Find all GameObjects with the "Shark" tag
        GameObject[] sharks = GameObject.FindGameObjectsWithTag("Shark");
        foreach (GameObject shark in sharks)
        {
            // FindChildWithTag also checks the shark itself and inactive children, and returns the
            // first match.
            GameObject trashChild = FindChildWithTag(shark, "Trash");
            if (trashChild != null) //gameobject null
            {
                if (trashChild.activeSelf && !trashChild.name.Contains("Sketchfab"))
                {
                    sharksWithTrash.Add(shark);
                }
            }



        }
        sharkWNFin.gameObject.SetActive(true);
    }
    public GameObject rules;
    // Update is called once per frame
    void Update()
    {
        if (sharksWithTrash.Count != 0)
        {
            quiz_done = quiz.done;
            if (quiz_done)
            {
                foreach (Transform child2 in transform)
                {

                    foreach (Transform child in child2)
                    {

                        if (child.name.Contains("Radar"))
                        {

                            RadarObjectMovement r = child.GetComponent<RadarObjectMovement>();
                            // closestShark is not recomputed while changed is true, so it still
                            // names the shark whose quiz just finished.
                            if (r.objectToFollow.transform.parent.name == closestShark.name)
                            {
                                r.quiz_Done = true;
                            }
                        }
                    }
                }
                main.gameObject.SetActive(true);
                trashCamera.gameObject.SetActive(false);
                //Torch change
                foreach (Transform part in closestShark.transform)
                {


                    if (part.name.Contains("TrackingDevice"))
                    {
                        foreach (Transform devicePart in part)
                        {

                            Light light = devicePart.gameObject.GetComponent<Light>();
                            if (light != null)
                            {
                                light.color = Color.green;
                            }

                        }


                    }
                    if (part.CompareTag("Trash"))
                    {
                        part.gameObject.SetActive(false);
                    }

                }
                // Cleared here so each completion is handled once.
                quiz.done = false;
                RemoveGameObjectFromList(sharksWithTrash, closestShark);
            }
            else
            {
                counter.gameObject.SetActive(false);
                if (!changed)
                {
                    ClosestSharkFind();

                    // Example: a shark 25 units away shows the help canvas, while at 35 units it
                    // is hidden.
                    if (Vector3.Distance(closestShark.transform.position, player.transform.position) < 30f && changed == false)
                    {

                        help.gameObject.SetActive(true);
                        foreach (Transform child in closestShark.transform)
                        {
                            if (child.CompareTag("Trash"))
                            {
                                // If several direct children carry the Trash tag, the last one is
                                // kept.
                                fishNetOrHook = child;
                            }

                            // Called once per child, so the confirm press is checked on every
                            // pass; after the first switch the later calls find the same camera.
                            CameraSwitch();

                        }

                    }
                    else
                    {
                        help.gameObject.SetActive(false);
                    }
                }

                else
                {

                    help.gameObject.SetActive(false);
                    // counting stays 0 until waitABit finishes, and rulesShowing keeps it from
                    // starting twice; from the second shark on, the quiz appears directly.
                    if (counting == 0)
                    {
                        if (rulesShowing == null) rulesShowing = StartCoroutine(waitABit());
                    }
                    else
                    {

                        qna.gameObject.SetActive(true);

                    }

                }
            }
        }

        else
        {
            endTime = System.DateTime.Now;
            TimeSpan difference = endTime - initialTime;
            // Writes the time and the newline that complete the row QnA.CreateCSV began.
            CreateCSV(difference);
            endtaskPanel.gameObject.SetActive(true);
            // Disabling stops Update, so the time is written once.
            gameObject.SetActive(false);
        }

    }
    void RemoveGameObjectFromList(List<GameObject> list, GameObject gameObjectToRemove)
    {
        // Check if the list contains the GameObject
        if (list.Contains(gameObjectToRemove))
        {
            // Remove the GameObject from the list
            list.Remove(gameObjectToRemove);
            Debug.Log(list.Count);
        }
    }
    int counting = 0;
    Coroutine rulesShowing;
    /// <summary>
    /// Keeps the rules on screen for 8 seconds, then shows the quiz. Update starts it once, before
    /// the first quiz.
    /// </summary>
    IEnumerator waitABit()
    {
        rules.gameObject.SetActive(true);
        yield return new WaitForSeconds(8f);
        qna.gameObject.SetActive(true);
        rules.gameObject.SetActive(false);
        counting++;
    }
    /// <summary>
    /// Leaves closestShark unchanged when the list is empty.
    /// </summary>
    void ClosestSharkFind()
    {
        float closestDistance = Mathf.Infinity;

        foreach (GameObject shark in sharksWithTrash)
        {
            float distance = Vector3.Distance(player.transform.position, shark.transform.position);

            if (distance < closestDistance)
            {
                closestDistance = distance;
                closestShark = shark;
            }
        }

    }
    GameObject FindChildWithTag(GameObject parent, string tag)
    {

        foreach (Transform child in parent.GetComponentsInChildren<Transform>(true))
        {
            if (child.CompareTag(tag))
            {
                return child.gameObject;
            }

        }
        return null;
    }

    GameObject FindChildGameObject(GameObject parent, string name)
    {

        foreach (Transform child in parent.GetComponentsInChildren<Transform>(true))
        {
            if (child.name == name)
            {
                return child.gameObject;
            }

        }
        return null;
    }

    /// <summary>
    /// Acts only on the frame confirm is pressed; if the shark has no child named TrashCamera,
    /// nothing changes.
    /// </summary>
    void CameraSwitch()
    {
        if (Input.GetKeyDown(KeyCode.JoystickButton1) && closestShark != null) // 1
        {


            trashCamera = FindChildGameObject(closestShark, "TrashCamera");
            if (trashCamera != null)
            {
                trashCamera.gameObject.SetActive(true);
                main.gameObject.SetActive(false);
                changed = true;
            }

        }

    }

    /// <summary>
    /// TimeSpan's default text, for example 00:04:12.5000000, goes into the last column.
    /// </summary>
    void CreateCSV(TimeSpan time)
    {
        path = quiz.path;
        using (StreamWriter sw = new StreamWriter(path, append: true,Encoding.UTF8))
        {
            //write in rows
            sw.Write(string.Format("{0}", time));
            sw.WriteLine();
        }
    }
}
