// The start: does the engine's part for the scripts in src/ on the stand-in in stubs/. Reads one
// command a line (see Commands.run) and prints what the player would see after each.
using System;
using UnityEngine;

Commands.start();
Console.WriteLine(Commands.describe());
string line;
while (!Application.hasQuit && (line = Console.ReadLine()) != null)
{
    if (line.Trim().Length > 0)
    {
        Console.WriteLine(Commands.run(line));
    }
}
