// Plays the engine's part for the opening menu: builds ControllerInput with its fade canvas and
// animator object, steps frames, presses button 3 and waits for the preloaded scene "Initial".
using UnityEngine;
using UnityEngine.SceneManagement;

var fade = new GameObject("Fade").AddComponent<Canvas>();
fade.gameObject.SetActive(false);
var animatorObject = new GameObject("FadeAnimator");
animatorObject.AddComponent<Animator>();

var menu = new GameObject("Menu");
var input = menu.AddComponent<ControllerInput>();
input.canvas = fade;
input.animatorCanvas = animatorObject;

Engine.Run(1f);
Engine.Press(KeyCode.JoystickButton3);
Engine.Run(3.5f);

string scene = SceneManager.GetActiveScene().name;
System.Console.WriteLine(scene == "Initial" ? "The menu opened scene Initial." : "Scene Initial was not activated.");
return scene == "Initial" ? 0 : 1;
