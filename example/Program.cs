// The host's part: builds the arena, then runs frames with the controls read from standard input and prints each
// player's HUD. A line is a number of frames, then the controls held during them: name (held at 1) or name=value.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	public const float FrameTime = 0.02f;

	public static void Main()
	{
		var arena = Arena.Build();
		string line;
		while ((line = Console.ReadLine()) != null)
			if (line.Trim().Length > 0) Console.WriteLine(Run(arena, line));
	}

	/// <summary>Runs one line of input and returns both players' HUD lines.</summary>
	public static string Run(Arena arena, string line)
	{
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		var controls = words.Skip(1).Select(w => w.Split('=')).Select(c => (name: c[0],
			value: c.Length == 1 ? 1 : float.TryParse(c[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : (float?)null)).ToList();
		if (!int.TryParse(words[0], out var frames) || controls.Any(c => c.value == null)) return "expected: <frames> control[=value] ...";
		Input.ResetInputAxes();
		foreach (var (name, value) in controls) Input.SetAxis(name, value.Value);
		for (int i = 0; i < frames; i++) World.Frame(FrameTime);
		return Hud(arena, 0) + Environment.NewLine + Hud(arena, 1);
	}

	/// <summary>The HUD texts of a player that are shown; numbers carry the name of their text.</summary>
	public static string Hud(Arena arena, int player) => "P" + (player + 1) + " " + string.Join(" | ",
		arena.huds[player].transform.Cast<Transform>().Select(t => t.GetComponent<GUIText>())
			.Where(text => text && text.enabled).Select(text => text.text.Any(char.IsLetter) ? text.text : text.gameObject.name + " " + text.text));
}
