// Stand-in for the Android device: one per process, driven by the example and the tests; its main loop, settings, dialogs and log.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Stubs
{
	public class Dialog
	{
		public string Title;
		public string Message;
		public readonly List<KeyValuePair<string, Action>> Buttons = new List<KeyValuePair<string, Action>>();
		public Action<int> Rate;
		public override string ToString()
		{
			var text = "dialog: " + Title + " | " + Message;
			foreach (var button in Buttons) text += " [" + button.Key + "]";
			if (Rate != null) text += " [rating 1-5]";
			return text;
		}
	}

	public static partial class Phone
	{
		static readonly object gate = new object();
		static readonly Queue<Action> queue = new Queue<Action>();
		static readonly LoopContext context = new LoopContext();
		static int logRead;

		public static string DataDir { get; private set; }
		public static readonly List<string> Log = new List<string>();
		public static readonly List<Dialog> Dialogs = new List<Dialog>();
		public static readonly List<string> Opened = new List<string>();
		public static bool NetworkOn = true;
		public static bool LocationOn = true;
		public static bool NotificationsOn = true;
		public static bool Killed;
		public static Action<bool> PermissionPrompt;

		static partial void ResetForms();
		static partial void ResetAndroid();
		static partial void ResetServices();

		public static void Start(string dataDir, bool fresh)
		{
			if (fresh && System.IO.Directory.Exists(dataDir)) System.IO.Directory.Delete(dataDir, true);
			System.IO.Directory.CreateDirectory(System.IO.Path.Combine(dataDir, "Documents"));
			DataDir = dataDir;
			Environment.SetEnvironmentVariable("HOME", dataDir);
			lock (gate) queue.Clear();
			Log.Clear();
			logRead = 0;
			Dialogs.Clear();
			Opened.Clear();
			NetworkOn = LocationOn = true;
			Killed = false;
			PermissionPrompt = null;
			ResetForms();
			ResetAndroid();
			ResetServices();
		}

		public static void Record(string line)
		{
			lock (Log) Log.Add(line);
		}

		public static List<string> TakeLog()
		{
			lock (Log)
			{
				var lines = Log.GetRange(logRead, Log.Count - logRead);
				logRead = Log.Count;
				return lines;
			}
		}

		public static void Open(string what)
		{
			Opened.Add(what);
			Record("open: " + what);
		}

		public static void Show(Dialog dialog)
		{
			Dialogs.Add(dialog);
			Record(dialog.ToString());
		}

		public static void Press(string text)
		{
			for (int i = Dialogs.Count - 1; i >= 0; i--)
			{
				var dialog = Dialogs[i];
				var button = dialog.Buttons.Find(b => string.Equals(b.Key, text, StringComparison.OrdinalIgnoreCase));
				if (button.Key == null) continue;
				Dialogs.Remove(dialog);
				Record("pressed: " + button.Key);
				Post(button.Value);
				return;
			}
			throw new InvalidOperationException("no button " + text + " on screen");
		}

		public static void Rate(int stars)
		{
			var dialog = Dialogs.FindLast(d => d.Rate != null) ?? throw new InvalidOperationException("no rating on screen");
			Record("rated: " + stars);
			Post(() => dialog.Rate(stars));
		}

		public static void Answer(bool granted)
		{
			var prompt = PermissionPrompt ?? throw new InvalidOperationException("no permission prompt on screen");
			PermissionPrompt = null;
			Record(granted ? "permission: granted" : "permission: denied");
			Post(() => prompt(granted));
		}

		public static void Post(Action action)
		{
			lock (gate)
			{
				queue.Enqueue(action);
				Monitor.PulseAll(gate);
			}
		}

		/// <summary>Runs the main loop until nothing is left to do and nothing new came for quietMs.</summary>
		public static void Run(int quietMs = 150)
		{
			var previous = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(context);
			try
			{
				while (true)
				{
					Action next;
					lock (gate)
					{
						// This loop returns once quietMs pass with nothing queued. Android's main
						// looper instead waits for messages for as long as the process lives.
						if (queue.Count == 0 && !Monitor.Wait(gate, quietMs)) return;
						if (queue.Count == 0) continue;
						next = queue.Dequeue();
					}
					if (!Killed) next();
				}
			}
			finally
			{
				SynchronizationContext.SetSynchronizationContext(previous);
			}
		}

		class LoopContext : SynchronizationContext
		{
			public override void Post(SendOrPostCallback d, object state) => Phone.Post(() => d(state));
			public override void Send(SendOrPostCallback d, object state) => d(state);
			public override SynchronizationContext CreateCopy() => this;
		}
	}
}
