using System;
using UnityEngine;

// The start: builds the game's scenes, then plays one command a line from standard input and
// prints the screen after each.
Game.Start();
Console.Write(Game.Screen());
string line;
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);
    Game.Run(line);
    Console.Write(Game.Screen());
}
