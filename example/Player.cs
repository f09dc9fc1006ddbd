// The player's part in the start: lines read on standard input, one command at a time.
//   tap NAME      clicks the active button, or pointer-click handler, named NAME
//   slide NAME V  moves the active slider named NAME to the value V
//   back          presses the device back key (Escape)
//   wait SECONDS  lets the frames run that long before the next command
//   screen        prints the windows and popups on the canvas, with their texts, buttons and raw images' texture sizes
//   quit          quits
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Start
{
    public static class Player
    {
        private static readonly ConcurrentQueue<string> s_lines = new ConcurrentQueue<string>();
        private static float s_waitUntil;

        public static void Listen()
        {
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                    s_lines.Enqueue(line.Trim());
            });
            reader.IsBackground = true;
            reader.Start();
        }

        /// <summary>
        /// Runs the next command, once the last wait is over
        /// </summary>
        public static void Frame()
        {
            string line;
            if (Time.unscaledTime < s_waitUntil || !s_lines.TryDequeue(out line) || line.Length == 0)
                return;
            var parts = line.Split(new[] { ' ' }, 2);
            var argument = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "tap": Tap(argument); break;
                case "back": Input.PressKey(KeyCode.Escape); break;
                case "slide": Slide(argument); break;
                case "wait": s_waitUntil = Time.unscaledTime + float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture); break;
                case "screen": Screen(); break;
                case "quit": Application.Quit(); break;
                default: Console.WriteLine("? tap NAME | slide NAME VALUE | back | wait SECONDS | screen | quit"); break;
            }
        }

        private static void Slide(string _argument)
        {
            var parts = _argument.Split(' ');
            var slider = UnityEngine.Object.FindObjectsOfType<Slider>().FirstOrDefault(s => s.name == parts[0] && s.IsInteractable());
            if (slider == null)
                Console.WriteLine("slide: nothing active named " + parts[0]);
            else
                slider.value = float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
        }

        private static void Tap(string _name)
        {
            var target = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>()
                .Where(m => m.name == _name && m.isActiveAndEnabled && m is IPointerClickHandler && (!(m is Selectable) || ((Selectable)m).IsInteractable()))
                .Cast<IPointerClickHandler>().FirstOrDefault();
            if (target == null)
                Console.WriteLine("tap: nothing active named " + _name);
            else
                target.OnPointerClick(new PointerEventData());
        }

        /// <summary>
        /// Each active view on a canvas (the children of its parents: windows, popups, loading), with what it shows
        /// </summary>
        private static void Screen()
        {
            foreach (var canvas in UnityEngine.Object.FindObjectsOfType<Canvas>())
            {
                var layers = canvas.GetComponentsInChildren<Transform>().Where(t => t.parent == canvas.transform);
                foreach (var view in layers.SelectMany(l => l.GetComponentsInChildren<Transform>().Where(t => t.parent == l)))
                {
                    Console.WriteLine(view.parent.name + ": " + view.name);
                    foreach (var text in view.GetComponentsInChildren<Graphic>().Where(g => g is Text || g is TMPro.TMP_Text))
                        Console.WriteLine("  " + text.name + " \"" + (text is Text ? ((Text)text).text : ((TMPro.TMP_Text)text).text) + "\"");
                    foreach (var image in view.GetComponentsInChildren<RawImage>().Where(i => i.texture != null))
                        Console.WriteLine("  " + image.name + " <" + image.texture.width + "x" + image.texture.height + ">");
                    foreach (var button in view.GetComponentsInChildren<Button>())
                        Console.WriteLine("  [" + button.name + "]" + (button.IsInteractable() ? "" : " (disabled)"));
                }
            }
        }
    }
}
