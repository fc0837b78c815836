using System;
using System.Globalization;
using System.Linq;

// The start: builds the scene, then reads commands line by line until input ends.
public static class Program
{
	const string Usage = "commands: tap X Y | drag X1 Y1 X2 Y2 | wait S | show  (world units; start with --touch for touches)";

	public static void Main(string[] args)
	{
		var scene = Scene.Load();
		scene.touch = args.Contains("--touch");
		Console.Write(scene.Show());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			var numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : float.NaN).ToArray();
			if (numbers.Any(float.IsNaN)) words[0] = "?";
			switch (words[0] + " " + numbers.Length)
			{
				case "tap 2": scene.Tap(numbers[0], numbers[1]); break;
				case "drag 4": scene.Drag(numbers[0], numbers[1], numbers[2], numbers[3]); break;
				case "wait 1": scene.Wait(numbers[0]); break;
				case "show 0": Console.Write(scene.Show()); break;
				default: Console.WriteLine(Usage); break;
			}
		}
	}
}
