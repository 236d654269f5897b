using System;
using UnityEngine;
using UnityEngine.SceneManagement;

// The start: Unity's part. Loads Splash, then plays the typed commands of standard input.
Scenes.Register();
SceneManager.LoadScene("Splash");
Console.WriteLine(Commands.Screen());
string line;
while ((line = Console.ReadLine()) != null)
{
    if (Console.IsInputRedirected) Console.WriteLine("> " + line);
    Console.WriteLine(Commands.Run(line));
    if (line.Trim() == "quit") return;
    if (Engine.QuitRequested) break;
}
Commands.Run("quit");
