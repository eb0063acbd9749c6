// Starts the game as Unity would load its scene, then reads one command a line from standard input
// and prints what the screen shows after each.
using System;
using Example;

var scene = new Scene();
Console.WriteLine(Scene.Help);
Console.WriteLine(scene.Describe());
for (var line = Console.ReadLine(); line != null; line = Console.ReadLine())
{
    Console.WriteLine("> " + line);
    if (!scene.Run(line)) break;
    Console.WriteLine(scene.Describe());
}
