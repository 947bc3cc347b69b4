/*
 * Runs the lobby from the console: Main connects and loads the lobby through LobbyScene.Open, then
 * keeps running engine frames while a background thread queues typed lines. Each click or load
 * command runs, then half a second of frames follows before the screen is printed. End of input
 * ends Main.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the engine's part: connects as the login scene would, loads the lobby scene, runs about
/// 60 frames a second and takes typed commands, printing the screen after each one.
/// </summary>
public class Program
{
    public static void Main(string[] args)
    {
        // int.Parse throws if the port or the id is not a number.
        if (args.Length != 5)
        {
            Console.WriteLine("usage: HOST PORT USER_ID DISPLAY_NAME LOCATION");
            return;
        }
        LobbyScene.Open(args[0], int.Parse(args[1]), int.Parse(args[2]), args[3], args[4]);
        ConcurrentQueue<string> commands = new ConcurrentQueue<string>();
        Thread input = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                commands.Enqueue(line);
            }
            // null marks end of input, since no line read can be null; Main returns on it.
            commands.Enqueue(null);
        });
        // Background, so a ReadLine still blocked does not keep the process alive after Main
        // returns.
        input.IsBackground = true;
        input.Start();

        // A second of frames before the first print, which stays empty while Canvas is unset.
        Run(1f);
        Print();
        while (true)
        {
            string command;
            if (!commands.TryDequeue(out command))
            {
                // Idle: usually one frame, since the first check sees almost no time passed and
                // the 16 ms sleep then reaches the limit.
                Run(0.016f);
                continue;
            }
            if (command == null)
            {
                return;
            }
            Console.WriteLine("> " + command);
            // At most two parts, so a path keeps any spaces: "click hudGroup/0" gives click and
            // hudGroup/0.
            string[] parts = command.Trim().Split(' ', 2);
            try
            {
                if (parts[0] == "click" && parts.Length == 2)
                {
                    LobbyScene.Click(parts[1]);
                }
                else if (parts[0] == "load" && parts.Length == 2)
                {
                    SceneManager.LoadScene(parts[1]);
                }
                else
                {
                    // Unknown commands get no frames and no print.
                    Console.WriteLine("commands: click PATH, load SCENE");
                    continue;
                }
            }
            catch (Exception e)
            {
                // A failed command still gets its frames and print below.
                Console.WriteLine(e.Message);
            }
            Run(0.5f);
            Print();
        }
    }

    /// <summary>Runs frames for the given time.</summary>
    private static void Run(float seconds)
    {
        Stopwatch clock = Stopwatch.StartNew();
        // Checked before each frame, so at least one frame runs; 0.5 seconds gives about 30 frames
        // of 16 ms sleep each plus frame time.
        while (clock.Elapsed.TotalSeconds < seconds)
        {
            EngineLoop.RunFrame();
            Thread.Sleep(16);
        }
    }

    private static void Print()
    {
        // Unity's bool test is false for an unset or destroyed Canvas.
        if (LobbyScene.Canvas)
        {
            Console.Write(LobbyScene.Screen());
        }
    }
}
