/*
 * Types a label's text character by character at typingSpeed, and retypes it when other code
 * changes the text and confirm is pressed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
public class TypingEffect : MonoBehaviour
{
    public TMP_Text textMeshPro;
    public float typingSpeed = 0.1f;
    bool running;


    string fullText, oldText;
    Coroutine typing;

    void Start()
    {

        // Get the original text
        fullText = textMeshPro.text;
        oldText = fullText;
        textMeshPro.text = string.Empty; // Clear the text
        typing = StartCoroutine(TypeText());
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.JoystickButton1) && running == true)
        {
            // Stops the running typing, so the label stays cleared.
            StopCoroutine(typing);
            textMeshPro.text = "";
            fullText = textMeshPro.text;
            oldText = textMeshPro.text;
            typing = StartCoroutine(TypeText());
        }
        // Example: after typing ends, other code sets new text, which differs from oldText, so the
        // next press retypes it; once typed, text equals oldText and presses do nothing.
        if (Input.GetKeyDown(KeyCode.JoystickButton1) && running == false && oldText != textMeshPro.text)
        {
            fullText = textMeshPro.text;
            oldText = textMeshPro.text;
            textMeshPro.text = "";
            typing = StartCoroutine(TypeText());
        }
    }

    IEnumerator TypeText()
    {
        running = true;
        foreach (char c in fullText)
        {
            textMeshPro.text += c;
            yield return new WaitForSeconds(typingSpeed);
        }
        running = false;
    }
}
