// The start: does the host's part (Unity's) for the scripts in src/. It builds the scenes, runs the
// frames and takes one command a line on standard input:
//   press KEY, release KEY, wait N (frames), click NAME, slide NAME VALUE, show, show NAME
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program {
	public static void Main() {
		Start();
		for (string line; !Engine.quit && (line = Console.ReadLine()) != null;)
			Run(line.Trim());
	}

	/// <summary>Starts the game afresh at the boot scene.</summary>
	public static void Start() {
		Scenes.Register();
		Engine.Start();
	}

	public static void Run(string line) {
		string[] words = line.Split(' ', 2);
		string arg = words.Length > 1 ? words[1] : null;
		switch (words[0]) {
			case "press":
				Input.Press(Enum.Parse<KeyCode>(arg));
				break;
			case "release":
				Input.Release(Enum.Parse<KeyCode>(arg));
				break;
			case "wait":
				for (int i = int.Parse(arg); i > 0 && !Engine.quit; i--)
					Engine.Step();
				break;
			case "click":
				GameObject.Find(arg)?.GetComponent<UIButton>()?.Click();
				break;
			case "slide":
				int space = arg.LastIndexOf(' ');
				UISlider slider = GameObject.Find(arg.Substring(0, space))?.GetComponent<UISlider>();
				if (slider != null)
					slider.value = float.Parse(arg.Substring(space + 1), CultureInfo.InvariantCulture);
				break;
			case "show":
				Show(arg);
				break;
			default:
				Console.WriteLine("commands: press KEY, release KEY, wait N, click NAME, slide NAME VALUE, show, show NAME");
				break;
		}
	}

	/// <summary>The scene and its active objects, or one object (active or not) with its components' public state.</summary>
	static void Show(string name) {
		if (name == null) {
			Console.WriteLine($"scene {Application.loadedLevel} {Application.loadedLevelName}, time {Time.time:F2}");
			foreach (var same in Engine.objects.Where(g => g.activeInHierarchy).GroupBy(g => g.name))
				Console.WriteLine("  " + same.Key + (same.Count() > 1 ? " x" + same.Count() : ""));
			return;
		}
		GameObject go = Engine.objects.FirstOrDefault(g => g.name == name);
		if (go == null) {
			Console.WriteLine("nothing named " + name);
			return;
		}
		Console.WriteLine($"{name}: active {go.activeInHierarchy}, position {go.transform.position}");
		foreach (Component c in go.GetComponents<Component>().Where(c => !(c is Transform))) {
			var flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
			var state = c.GetType().GetFields(flags).Where(f => !typeof(Delegate).IsAssignableFrom(f.FieldType)).Select(f => f.Name + " " + Text(f.GetValue(c)))
				.Concat(c.GetType().GetProperties(flags).Select(p => p.Name + " " + Text(p.GetValue(c))));
			Console.WriteLine($"  {c.GetType().Name}: {string.Join(", ", state)}");
		}
	}

	static string Text(object value) {
		if (value is UnityEngine.Object o)
			return o == null ? "none" : o.name;
		if (value is Array array)
			return "[" + string.Join(", ", array.Cast<object>().Select(Text)) + "]";
		return value?.ToString() ?? "none";
	}
}
