using Actors;
using Game;
using Scenes;
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// Does the engine's part: loads FRAME, then takes one command a line, feeds the gamepads, runs frames and
    /// prints the screen.
    /// </summary>
    public static class Program
    {
        const string Commands = "commands: stick P X Y | press P A|X | wait S | scene FRAME|MENU|GAME | launch | newgame | next | pause | resume | exit | quit";

        static bool _Quit;
        static Director _Watched;

        static Director Current
        {
            get { return UnityEngine.Object.FindObjectsOfType<Director>().Last(); }
        }

        public static void Main(string[] args)
        {
            if (args.Length > 0)
            {
                UnityEngine.Random.InitState(int.Parse(args[0]));
            }
            SceneBuilder.Register();
            Application.quitting += () => _Quit = true;
            SceneManager.LoadScene(Existing.FRAME.ToString());

            string line;
            while (!_Quit && (line = Console.ReadLine()) != null)
            {
                try
                {
                    Watch();
                    Execute(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is InvalidOperationException)
                {
                    Console.WriteLine(Commands);
                }
            }
        }

        /// <summary>
        /// Prints the events of the newest Director: loading FRAME again wakes another one.
        /// </summary>
        static void Watch()
        {
            if (Current != _Watched)
            {
                _Watched = Current;
                Director.Engine.GameStarting += (s, e) => Console.WriteLine("event: GameStarting");
                Director.Engine.GameStarted += (s, e) => Console.WriteLine("event: GameStarted");
                Director.Engine.GameEnding += (s, e) => Console.WriteLine("event: GameEnding");
                Director.Engine.GameEnded += (s, e) => Console.WriteLine("event: GameEnded");
                Director.Scene.ChangingSceneStarted += (s, e) => Console.WriteLine("event: ChangingSceneStarted");
                Director.Scene.ChangingSceneFinished += (s, e) => Console.WriteLine("event: ChangingSceneFinished");
            }
        }

        static void Execute(string[] words)
        {
            switch (words.Length > 0 ? words[0] : "")
            {
                case "stick":
                    Input.SetAxis("Gamepad " + int.Parse(words[1]) + " Joystick Left X", float.Parse(words[2], CultureInfo.InvariantCulture));
                    Input.SetAxis("Gamepad " + int.Parse(words[1]) + " Joystick Left Y", float.Parse(words[3], CultureInfo.InvariantCulture));
                    break;
                case "press":
                    Input.PressButton("Gamepad " + int.Parse(words[1]) + " Button " + new[] { "A", "X" }.Single(b => b == words[2]));
                    break;
                case "wait":
                    Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    PrintScreen();
                    break;
                case "scene":
                    Director.Scene.ChangeScene(Enum.Parse<Existing>(words[1]));
                    break;
                case "launch": Current.GameLaunch(); break;
                case "newgame": Current.GameNewGame(); break;
                case "next": Director.GameNextRound(); break;
                case "pause": Director.GamePause(true); break;
                case "resume": Director.GameResume(true); break;
                case "exit": Director.GameExit(); break;
                case "quit": Current.ApplicationExit(); break;
                default: Console.WriteLine(Commands); break;
            }
        }

        static void PrintScreen()
        {
            Console.WriteLine("scene " + Director.Scene.CurrentScene + (Director.IsPaused ? ", paused" : ""));
            foreach (ScoreText score in UnityEngine.Object.FindObjectsOfType<ScoreText>())
            {
                Console.WriteLine("  " + score.GetComponent<UnityEngine.UI.Text>().text);
            }
            foreach (Player player in UnityEngine.Object.FindObjectsOfType<Player>())
            {
                Console.WriteLine("  player " + player.PlayerNum + " at " + player.transform.position + " facing " + player.transform.up
                    + (player.hasAnObjectInHands ? " holding " + player.ObjectInHand.ID : ""));
            }
            foreach (ObjectBase item in UnityEngine.Object.FindObjectsOfType<ObjectBase>())
            {
                Console.WriteLine("  item " + item.ID + " at " + item.transform.position + (item.isBeingHeld ? " held" : ""));
            }
            foreach (Receiver receiver in UnityEngine.Object.FindObjectsOfType<Receiver>())
            {
                Console.WriteLine("  asked: " + string.Join(" ", receiver._ObjectsAsked));
            }
        }
    }
}
