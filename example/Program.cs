// The start: does Unity's part and no more. It creates the first scene's GameApp object from the
// prefab that ships in src/Resources, then runs frames in real time, printing the log, until it is
// stopped: Ctrl+C, Application.Quit, or the end of --seconds N. It plays the player's part too:
// the commands read on standard input (Player.cs).
//
//   dotnet run --project example -- [--seconds N] [--data FOLDER]
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Start
{
    public static class Program
    {
        private const float FRAME_SECONDS = 1f / 30f;

        public static int Main(string[] _args)
        {
            float seconds = float.PositiveInfinity;
            Application.persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ECDS2017");
            for (int i = 0; i + 1 < _args.Length; i += 2)
            {
                if (_args[i] == "--seconds")
                    seconds = float.Parse(_args[i + 1], System.Globalization.CultureInfo.InvariantCulture);
                else if (_args[i] == "--data")
                    Application.persistentDataPath = Path.GetFullPath(_args[i + 1]);
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            UnityEngine.Debug.Log("Saved data: " + Application.persistentDataPath);

            Console.CancelKeyPress += (_sender, _event) =>
            {
                _event.Cancel = true;
                Application.Quit();
            };

            // the first scene holds the GameApp
            var prefab = Resources.Load<GameObject>("GameApp");
            var app = UnityEngine.Object.Instantiate(prefab);
            app.name = prefab.name;

            Player.Listen();
            var clock = Stopwatch.StartNew();
            double last = 0;
            while (!Host.QuitRequested && clock.Elapsed.TotalSeconds < seconds)
            {
                double now = clock.Elapsed.TotalSeconds;
                Player.Frame();
                Host.Step((float)(now - last));
                last = now;
                int sleep = (int)((FRAME_SECONDS - (clock.Elapsed.TotalSeconds - now)) * 1000);
                if (sleep > 0)
                    Thread.Sleep(sleep);
            }

            Host.Shutdown();
            return 0;
        }
    }
}
