/*
 * Each time this component is enabled while the canvas is active, it puts one randomly chosen list
 * entry into the text component.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class RandomTextOnCanvas : MonoBehaviour
{
    public Canvas canvas;
    public TMP_Text textComponent;
    public List<string> randomTexts;

    private void OnEnable()
    {
        if (canvas.isActiveAndEnabled)
        {
            ChangeText();
        }
    }

    private void ChangeText()
    {
        // Integer Random.Range excludes its upper bound, so the index runs from 0 to Count - 1.
        string randomText = randomTexts[Random.Range(0, randomTexts.Count)];
        textComponent.text = randomText;
    }
}
