// Starts the game as the engine would: the menu scene, a click on a save slot's button on the Load
// screen, then the game scene for the frames asked. Usage: Example [slot 1-3] [frames]
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

int slot = args.Length > 0 ? int.Parse(args[0]) : 1;
int frames = args.Length > 1 ? int.Parse(args[1]) : 600;
Scenes.Register();
SceneManager.LoadScene(Scenes.Menu);
Engine.Frame(5);
Engine.FindAll<Load>()[0].GameButton(slot);
Engine.Frame(frames);
Console.WriteLine($"Ran {frames} frames in slot {slot}; saves are in {Application.persistentDataPath}");
