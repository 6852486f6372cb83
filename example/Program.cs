// The host's part: loads the game's scene data, runs frames at a fixed step and takes commands from standard input.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
  public static int Main(string[] args)
  {
    // With no argument, the scene is read from scene.json beside the executable.
    string scene = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "scene.json");
    Host.load_scene(scene);
    string line;
    // Reading stops at end of input or once the application is quitting; Host.quit runs either
    // way.
    while (!Application.IsQuitting && (line = Console.ReadLine()) != null) {
      string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
      if (words.Length == 0 || words[0].StartsWith("#")) {
        continue;
      }
      switch (words[0]) {
        case "wait":
          // The invariant culture makes a dot the decimal mark, whatever the machine's locale.
          Host.run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
          break;
        case "send":
          // Words after the second are rejoined with single spaces into one argument, so "send a b
          // c d" passes "c d"; with three words it passes null.
          if (!Host.send(words[1], words[2], words.Length > 3 ? string.Join(" ", words, 3, words.Length - 3) : null)) {
            Console.WriteLine("no object " + words[1]);
          }
          Host.step();
          break;
        case "trigger":
          Host.trigger(words[1], words[2]);
          Host.step();
          break;
        // Pausing takes no step; resume steps one frame at once.
        case "pause":
          Host.pause(true);
          break;
        case "resume":
          Host.pause(false);
          Host.step();
          break;
        default:
          Console.WriteLine("unknown command " + words[0]);
          break;
      }
    }
    Host.quit();
    return 0;
  }
}
