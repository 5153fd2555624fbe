using System;
using System.Text;
using UnityEngine;

/// <summary>
/// The console player: does the host's part for the scene, runs its frames, prints the screen and takes clicks.
/// </summary>
public static class Program {
    /// <summary>
    /// Runs frames of 1/60 s for the given game time; 3 s lets every fade settle.
    /// </summary>
    public static void Settle(float seconds = 3.0f) {
        for(int i = 0; i < seconds * 60; ++i) {
            Host.Frame(1.0f / 60.0f);
        }
    }

    public static void Main() {
        Console.InputEncoding = Console.OutputEncoding = Encoding.UTF8;
        var scene = new Scene();
        while(true) {
            Settle();
            if(Host.quitCalled) {
                return;
            }
            Console.WriteLine("----");
            Console.WriteLine(Host.ScreenText(scene.root));
            var line = Console.ReadLine()?.Trim();
            if(line == null) {
                return;
            } else if(line == "esc") {
                Host.keyDown = KeyCode.Escape;
            } else if(!int.TryParse(line, out var number) || !Host.Click(scene.root, number)) {
                Console.WriteLine("Napište číslo tlačítka, nebo esc.");
            }
        }
    }
}
