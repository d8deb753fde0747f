/*
 * Counts each frame, for four species, the Shark-tagged objects with no descendant named with
 * TrackingCamera, and shows each count against its goal (2, 2, 1, 1). When a count changes, a
 * rotating fact is shown. While the goals are unmet, each 60 seconds without a count change
 * shrinks and moves four border objects, up to six times. Once all goals are met it shows the end
 * canvas, sums the misses stored on TrackAShark trackers and appends one row to a CSV file. Update
 * drives everything in this order: UpdateCounters, the intro check, then either the change
 * handling or the minute timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using TMPro;
using UnityEngine;

public class SharkTrackerCounter : MonoBehaviour
{
  
        // Public variables to store counters accessible from other scripts
        public int HammerheadCounter;
        public int BlackTipCounter;
        public int BronzeSharkCounter;
        public int WhaleSharkCounter;

        // Private variables to store previous counter values
        private int prevHammerheadCounter;
        private int prevBlackTipCounter;
        private int prevBronzeSharkCounter;
        private int prevWhaleSharkCounter;
        
        public TMP_Text hammerheadtext;
        public TMP_Text bronzetext;
        public TMP_Text blacktiptext;
        public TMP_Text whalesharktext;

        /// <summary>
        /// Progress labels in the form count/goal, written in Start and again after each count
        /// change.
        /// </summary>
        public TMP_Text hammerheadc;
        public TMP_Text bronzec;
        public TMP_Text blacktipc;
        public TMP_Text whalesharkc;
        
        //border
        public GameObject topBorder;
        public GameObject bottomBorder;
        public GameObject leftBorder;
        public GameObject rightBorder;
        /// <summary>
        /// Number of border shrinks done so far; it is written to the CSV as the shrink total.
        /// </summary>
        private float count = 0;
        /// <summary>
        /// Seconds since the last shrink or count change.
        /// </summary>
        private float timer = 0;
        /// <summary>
        /// Set once by CheckIfEnd; it stops the shrink timer.
        /// </summary>
        private bool IsFinished = false;
        
        //Time Count for CSV
        private DateTime initialTime;
        /// <summary>
        /// Taken when the goals are met; its difference from initialTime is the task time in the
        /// CSV.
        /// </summary>
        private DateTime endTime;
        
        //used for showing the End Display
        public Canvas endDisplay;
        public Canvas firstTimeDisplay;
        /// <summary>
        /// The intro canvas is shown only while this camera's object is inactive.
        /// </summary>
        public Camera mainCamera;

        //Counters/values to CSV
        private float missed;
        private float cams;
        /// <summary>
        /// Number of intro WaitCanvas runs that have finished; the intro shows only while this is
        /// 0.
        /// </summary>
        private float firstcount = 0;

        public string[] hammerheadfacts;
        public string[] blacktipfacts;
        public string[] whalesharkfacts;
        public string[] bronzesharkfacts;
    /// <summary>
    /// Next fact to show for each species; each starts at a random position and wraps to 0 after
    /// the last entry.
    /// </summary>
    private int hammerheadFactIndex;
    private int blackTipFactIndex;
    private int whaleSharkFactIndex;
    private int bronzeSharkFactIndex;
    public TMP_Text funfacts;
        public Canvas funcanvas;
    /// <summary>
    /// Set in Start; the TextFiles/Task1 folder must already exist or the writer throws.
    /// </summary>
    private string path;

    /// <summary>
    /// ID written in the row: it stays 0 when CreateCSV creates the file, otherwise it is the last
    /// row's ID plus one.
    /// </summary>
    private int userId;
    /// <summary>
    /// Catches beyond the goals, summed over all four species.
    /// </summary>
    private int additional;
    void Start()
    {
        // Application.dataPath is the Assets folder in the editor and the player's data folder in
        // a build.
        path = Application.dataPath + "/TextFiles/Task1/Task1_Results.csv";
        initialTime = DateTime.Now;
        // The prev fields are still 0 here, so any species already counted at start shows up as a
        // change on the first Update.
        UpdateCounters();
        blacktiptext.text = "Tubarão de Pontas Pretas";
        whalesharktext.text = "Tubarão Baleia";
        hammerheadtext.text = "Tubarão Martelo";
        bronzetext.text = "Tubarão Cobre";
        // The goals shown (2, 2, 1, 1) match the thresholds in CheckIfEnd.
        blacktipc.text = BlackTipCounter.ToString()+ "/" + 2.ToString();
        whalesharkc.text = WhaleSharkCounter.ToString() + "/" + 2.ToString();
        hammerheadc.text = HammerheadCounter.ToString() + "/" + 1.ToString();
        bronzec.text = BronzeSharkCounter.ToString() + "/" + 1.ToString();
        // Each species gets its own random start index, so its fact list is walked from a
        // different point on each run.
        var r = new System.Random();
        hammerheadFactIndex = r.Next(0, hammerheadfacts.Length);
        blackTipFactIndex = r.Next(0, blacktipfacts.Length);
        whaleSharkFactIndex = r.Next(0,whalesharkfacts.Length);
        bronzeSharkFactIndex = r.Next(0,bronzesharkfacts.Length);
    }

    void Update()
        {
            // Counters are rebuilt from the scene every frame, so a count can also drop, and any
            // difference from the prev values counts as a change.
            UpdateCounters();
            FirstTimeCanvas();
            // Check if any of the counters have changed since last frame
            if (HammerheadCounter != prevHammerheadCounter ||
                BlackTipCounter != prevBlackTipCounter ||
                BronzeSharkCounter != prevBronzeSharkCounter ||
                WhaleSharkCounter != prevWhaleSharkCounter)
            {
                // If several species change in one frame, each writes funfacts in turn
                // (hammerhead, black tip, whale, bronze), so the last one written is shown, and
                // ShowCanvas is scheduled once per changed species.
                if (HammerheadCounter != prevHammerheadCounter)
                {
                   funfacts.text="Sabias que: \n" + hammerheadfacts[hammerheadFactIndex];
                   // The fact is shown first and the index moved on after: with three facts, index
                   // 2 is shown, set to -1, then incremented to 0.
                   if(hammerheadFactIndex == hammerheadfacts.Length - 1) hammerheadFactIndex = -1;
                   hammerheadFactIndex++;
                       // ShowCanvas runs 1 second later and hides the fact canvas 7 seconds after
                       // that.
                       Invoke("ShowCanvas", 1);
               }
                if (BlackTipCounter != prevBlackTipCounter)
                {
                   funfacts.text="Sabias que: \n" + blacktipfacts[blackTipFactIndex];
                   if(blackTipFactIndex == blacktipfacts.Length - 1) blackTipFactIndex = -1;
                   blackTipFactIndex++;
                       Invoke("ShowCanvas", 1);
               }
                if (WhaleSharkCounter != prevWhaleSharkCounter)
                {
                   funfacts.text="Sabias que: \n" + whalesharkfacts[whaleSharkFactIndex];
                   if(whaleSharkFactIndex == whalesharkfacts.Length - 1) whaleSharkFactIndex = -1;
                   whaleSharkFactIndex++;
                       Invoke("ShowCanvas", 1);
               }
                if (BronzeSharkCounter != prevBronzeSharkCounter)
                {
                   funfacts.text="Sabias que: \n" + bronzesharkfacts[bronzeSharkFactIndex];
                   if(bronzeSharkFactIndex == bronzesharkfacts.Length - 1) bronzeSharkFactIndex = -1;
                   bronzeSharkFactIndex++;
                       Invoke("ShowCanvas", 1);
               }
               
                // Update the previous counter values
                prevHammerheadCounter = HammerheadCounter;
                prevBlackTipCounter = BlackTipCounter;
                prevBronzeSharkCounter = BronzeSharkCounter;
                prevWhaleSharkCounter = WhaleSharkCounter;
                blacktipc.text = BlackTipCounter.ToString() + "/" + 2.ToString();
                whalesharkc.text = WhaleSharkCounter.ToString() + "/" + 2.ToString();
                hammerheadc.text = HammerheadCounter.ToString() + "/" + 1.ToString();
                bronzec.text = BronzeSharkCounter.ToString() + "/" + 1.ToString();
                // A change restarts the minute timer, and the return below skips the timer for
                // this frame.
                timer = 0;
                CheckIfEnd();
                return;
            }
            
            if (!IsFinished)
            {
                timer += Time.deltaTime;
                // Values of count from 0 to 5 pass, so at most six shrinks happen, each needing 60
                // seconds with no count change.
                if (timer >= 60 && count <= 5) // every minute
                {
                    DecreasePlanes();
                    count++;
                    timer = 0;
                }
            }

        }

        void ShowCanvas()
        {
            funcanvas.gameObject.SetActive(true);
            // Each call schedules its own HideCanvas, so with overlapping calls the canvas hides 7
            // seconds after the earliest one.
            Invoke("HideCanvas",7);
        }

        void HideCanvas()
        {
            funcanvas.gameObject.SetActive(false);
        }
        
        private void FirstTimeCanvas()
        {
            // This check runs every frame and firstcount rises only when WaitCanvas ends, so each
            // frame of those 5 seconds starts another WaitCanvas, and each one adds 1 when it
            // finishes.
            if (HammerheadCounter == 0 && BlackTipCounter == 0 && BronzeSharkCounter == 0 &&
                WhaleSharkCounter == 0 && mainCamera.gameObject.activeSelf==false && firstcount==0)
            {
                firstTimeDisplay.gameObject.SetActive(true);
                StartCoroutine(WaitCanvas());
            }
        }

        private IEnumerator WaitCanvas()
        {
            yield return new WaitForSeconds(5f);
            firstTimeDisplay.gameObject.SetActive(false);
            firstcount = firstcount + 1;
        }

        private void CountMissed()
        {
            // Only direct children whose lowercased name contains trackingdevice are read, and
            // sharks whose names contain Sketchfab are skipped.
            GameObject[] sharkObjects = GameObject.FindGameObjectsWithTag("Shark"); //finds sharks
            foreach (GameObject shark in sharkObjects) // check if it isnot a sharkdummy
            {
                if (!shark.name.Contains("Sketchfab")) // only valid Sharks
                {
                    foreach (Transform child in shark.transform) // gets the children
                    {
                        if (child.name.ToLower().Contains("trackingdevice")) // looks for the children that are trackers
                        {
                            TrackAShark trackAShark = child.GetComponent<TrackAShark>();
                            if (trackAShark != null)
                            {
                                // Call GetTotalMissing() on the TrackAShark component
                                float missingValue = trackAShark.GetTotalMissing();
                                // missed is never reset; CheckIfEnd calls this only on the pass
                                // that sets IsFinished.
                                missed += missingValue; //counter missed by adding all specie counters together for a single value
                            }
                        }
                    }
                }
            }
        }

        private void DecreasePlanes()
        {
        // Decreases the planes to create obstacles in the map (In Task 1)
            Vector3 topscale = topBorder.transform.localScale;
            // Each call takes 2.5 off every border's local X scale and moves each border 15 units:
            // top toward -X, bottom toward +X, left toward -Z, right toward +Z. After six calls
            // that is 15 off each scale and 90 units of travel.
            topscale.x -= 2.5f;
            topBorder.transform.localScale = topscale;
            Vector3 bottomscale = bottomBorder.transform.localScale;
            bottomscale.x -= 2.5f;
            bottomBorder.transform.localScale = bottomscale;
            Vector3 leftscale = leftBorder.transform.localScale;
            leftscale.x -= 2.5f;
            leftBorder.transform.localScale = leftscale;
            Vector3 rightscale = rightBorder.transform.localScale;
            rightscale.x -= 2.5f;
            rightBorder.transform.localScale = rightscale;

            Vector3 toppos = topBorder.transform.position;
            toppos.x -= 15;
            topBorder.transform.position = toppos;
            Vector3 bottompos = bottomBorder.transform.position;
            bottompos.x += 15;
            bottomBorder.transform.position = bottompos;
            Vector3 leftpos = leftBorder.transform.position;
            leftpos.z -= 15;
            leftBorder.transform.position = leftpos;
            Vector3 rightpos = rightBorder.transform.position;
            rightpos.z += 15;
            rightBorder.transform.position = rightpos;
        }

        /// <summary>
        /// Ends the task once; changes of a counter after that write no more rows.
        /// </summary>
        private void CheckIfEnd()
        {
        // Ends the task after tracking all correctly

            if (!IsFinished && BlackTipCounter >= 2 && WhaleSharkCounter >= 2 && HammerheadCounter >= 1 && BronzeSharkCounter >= 1)
            {
                // Example: counts 3, 2, 1, 2 give (3-2)+(2-2)+(1-1)+(2-1) = 2.
                additional = (BlackTipCounter - 2) + (WhaleSharkCounter - 2) + (HammerheadCounter - 1) + (BronzeSharkCounter - 1);
            endDisplay.gameObject.SetActive(true);
                // Calculate the time difference
                endTime = DateTime.Now;
                IsFinished = true;//this is a check so it doesnt change anything after finishing the task
                CountMissed(); //counts the MISSED
                // The span runs from Start to the frame in which the goals were met.
                TimeSpan timeDifference = endTime - initialTime;
                CreateCSV(timeDifference,count,missed,additional);
            }
        }
        
        //counts how many trackers are still by the shark,
        //if there is only the sensor (trash) doesnt count it after searching
        private void UpdateCounters()
        {
            // FindGameObjectsWithTag returns only active objects, so inactive sharks are not
            // counted.
            GameObject[] sharkObjects = GameObject.FindGameObjectsWithTag("Shark");
            HammerheadCounter = 0;
            BlackTipCounter = 0;
            BronzeSharkCounter = 0;
            WhaleSharkCounter = 0;
            
            foreach (GameObject shark in sharkObjects)
            {
                // Because of the else-if order, a name that contains two species names counts only
                // for the first match, checked as Hammerhead, BlackTip, BronzeShark, WhaleShark.
                if (shark.name.Contains("Hammerhead"))
                {
                    CountSharkWithNoTrackingCamera(shark.transform, ref HammerheadCounter);
                }
                else if (shark.name.Contains("BlackTip"))
                {
                    CountSharkWithNoTrackingCamera(shark.transform, ref BlackTipCounter);
                }
                else if (shark.name.Contains("BronzeShark"))
                {
                    CountSharkWithNoTrackingCamera(shark.transform, ref BronzeSharkCounter);
                }
                else if (shark.name.Contains("WhaleShark"))
                {
                    CountSharkWithNoTrackingCamera(shark.transform, ref WhaleSharkCounter);
                }
            }
        }
        /// <summary>
        /// A shark adds 1 to its species counter when nothing under it has a name containing
        /// TrackingCamera.
        /// </summary>
        private void CountSharkWithNoTrackingCamera(Transform sharkTransform, ref int counter)
        {
            if (!HasChildNamed(sharkTransform, "TrackingCamera"))
            {
                counter++;
            }
        }
        
        private bool HasChildNamed(Transform parent, string name)
        {
            // Passing true includes inactive descendants, and the list also holds the parent's own
            // Transform, so the parent's own name is checked too.
            foreach (Transform child in parent.GetComponentsInChildren<Transform>(true))
            {
                if (child.name.Contains(name))
                {
                    return true;
                }
            }
            return false;
        }

        private void CreateCSV(TimeSpan totalTime,float numberBorders,float numberMissed,int additional)
        {
            // Check if the CSV file exists
            if (!File.Exists(path))
            {
                // Create the CSV file and write the header row
                using (StreamWriter writer = new StreamWriter(path, false, Encoding.UTF8))
                {
                    // The header is written only when the file is new, and the data row is
                    // appended after it.
                    writer.Write("ID,Time_Conclude_Task1,Number_Border_Shrinked,Number_Fin_Missed,Additional_Sharks_Caught"); // Header
                    writer.WriteLine();
                }
            }
            else
            {
                string lastLine = GetLastLineFromFile(path);
                // The new ID is the first comma field of the last line plus one; a last line
                // starting with 4 gives 5.
                userId = int.Parse(lastLine.Split(',')[0]) + 1;

            }

            // Create or append data to the CSV file
            using (StreamWriter writer = new StreamWriter(path, true, Encoding.UTF8)) // True for appending; False for rewriting
            {
                writer.Write(string.Format("{0},", userId));
                // TimeSpan's default text form is [d.]hh:mm:ss[.fffffff], for example
                // 00:03:12.4500000.
                writer.Write(string.Format("{0},", totalTime));
                writer.Write(string.Format("{0},", numberBorders));
                writer.Write(string.Format("{0},", numberMissed));
                writer.Write(string.Format("{0}", additional));

                // Move to the next line
                writer.WriteLine();
            }
        }

        private string GetLastLineFromFile(string filePath)
        {
            string lastLine = null;
            // Reads the whole file and keeps the last line read; an empty file gives null.
            using (StreamReader reader = new StreamReader(filePath))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    lastLine = line;
                }
            }
            return lastLine;
        }

        // For utils
        public void MakeCounterFull()
        {
            // Exact goals make CheckIfEnd write 0 as the additional value; the next Update
            // overwrites these counters with counts from the scene.
            HammerheadCounter = 1;
            BlackTipCounter = 2;
            BronzeSharkCounter = 1;
            WhaleSharkCounter = 2;
            CheckIfEnd();
        }
}
