// The engine's part: load the boot scene, run frames paced to the wall clock, and apply typed lines
// between frames until input ends.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

public static class Program
{
    const int FramesPerSecond = 30;

    public static void Main(string[] args)
    {
        var lines = new ConcurrentQueue<string>();
        bool inputEnded = false;
        var reader = new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null) lines.Enqueue(line);
            Volatile.Write(ref inputEnded, true);
        });
        reader.IsBackground = true;

        Scenes.Register();
        Engine.LoadScene(Scenes.Boot);
        reader.Start();

        // One line a frame at most, so a touch, a drag and a release land in separate frames as
        // they would when typed; `wait S` holds the next line back for S seconds of play.
        int holdFrames = 2;     // the boot frame, then the game scene's first frame
        while (true)
        {
            Engine.Frame();
            if (holdFrames > 0)
            {
                holdFrames--;
                continue;
            }
            bool ended = Volatile.Read(ref inputEnded);
            string next;
            if (lines.TryDequeue(out next))
            {
                float seconds;
                if (next.Trim().Length > 0) Console.WriteLine("> " + next.Trim());
                if (Commands.IsWait(next, out seconds))
                    holdFrames = Math.Max(0, (int)Math.Round(seconds * FramesPerSecond));
                else
                    Commands.Apply(next);
            }
            else if (ended)
            {
                break;
            }
        }
    }
}
