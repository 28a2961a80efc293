// Stand-in for the bridge's native message box: printed, open until the host closes it.
using System;
using System.Collections.Generic;

namespace AlleTro {
	public class Message {
		private static List<Message> open = new List<Message>();

		public static Message current {
			get { return open.Count > 0 ? open[open.Count - 1] : null; }
		}

		public string title, message;
		public event Action OnComplete;

		public static Message Create(string title, string message) {
			Message msg = new Message();
			msg.title = title;
			msg.message = message;
			open.Add(msg);
			Console.WriteLine("[message] " + title + ": " + message + " [OK]");
			return msg;
		}

		public void Close() {
			if (!open.Remove(this)) {
				return;
			}
			if (OnComplete != null) OnComplete();
		}
	}
}
