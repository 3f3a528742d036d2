// The player: does the Unity host's part. It builds the named scene in code (as a saved scene would
// hold it), runs the frame loop with the scene's scripted input and prints what happens.
using System;
using System.Linq;

static class Program
{
	static int Main(string[] args)
	{
		Scenes.Register();
		if (args.Length == 0 || !Scenes.Has(args[0]))
		{
			Console.WriteLine("usage: player <scene> [settings file] [key=value ...]; scenes: " + string.Join(", ", Scenes.Names));
			return 2;
		}
		Settings.Load(args.Skip(1).ToArray());
		Settings.Apply();
		Scenes.Play(args[0]);
		return 0;
	}
}
