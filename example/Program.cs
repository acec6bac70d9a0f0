using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

// Plays Unity's part: loads scene 0, then runs one frame for each line of standard input with the
// names held on that line ("*N" at the end repeats it N times), and quits at the end of input.
Scenes.Register();
SceneManager.LoadScene(0);
string line;
while ((line = Console.ReadLine()) != null)
{
	string[] names = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	int frames = 1;
	if (names.Length > 0 && names[^1].StartsWith("*"))
	{
		frames = int.Parse(names[^1].Substring(1));
		names = names[..^1];
	}
	for (int i = 0; i < frames; i++)
	{
		Host.Hold(names);
		Host.Frame();
	}
}
Host.Quit();
