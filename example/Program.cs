// The start: builds the scene and runs it on the stand-in host. game_controller.Awake's identifier
// check quits after the first frame, as it asks, because this build's identifier is not the game's.
using System;
using UnityEngine;

Scene.Build();
Host.Run();
Console.WriteLine("Quit after frame 1: game_controller.Awake's identifier check stopped the start.");
