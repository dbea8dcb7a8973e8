// The start: does the engine's part for the scripts, one command a line from standard input.
using System;
using UnityEngine.SceneManagement;

var scene = new Scene();
string line;
while (SceneManager.Loaded.Count == 0 && (line = Console.ReadLine()) != null)
{
    Console.WriteLine(scene.Run(line) ? scene.Report() : Scene.Commands);
}
