// The start: launches the game on a level file (the shipped level.txt when none is given) and
// runs each command typed on standard input, printing what a player would see after it.
using System;
using System.IO;

var scene = Scene.Launch(File.ReadAllLines(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "level.txt")));
Console.WriteLine(scene.Status());
string line;
while ((line = Console.ReadLine()) != null)
	if (line.Trim().Length > 0)
		Console.WriteLine(scene.Command(line));
