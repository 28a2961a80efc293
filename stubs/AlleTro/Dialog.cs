// Stand-in for the bridge's native yes/no dialog: printed, open until the host answers.
using System;
using System.Collections.Generic;

namespace AlleTro {
	public class Dialog {
		private static List<Dialog> open = new List<Dialog>();

		public static Dialog current {
			get { return open.Count > 0 ? open[open.Count - 1] : null; }
		}

		public string title, message, yes, no;
		public event Action<bool> OnComplete;

		public static Dialog Create(string title, string message, string yes, string no) {
			Dialog dialog = new Dialog();
			dialog.title = title;
			dialog.message = message;
			dialog.yes = yes;
			dialog.no = no;
			open.Add(dialog);
			Console.WriteLine("[dialog] " + title + ": " + message + " [" + yes + " / " + no + "]");
			return dialog;
		}

		public void Answer(bool result) {
			if (!open.Remove(this)) {
				return;
			}
			Console.WriteLine("[dialog] " + (result ? yes : no));
			if (OnComplete != null) OnComplete(result);
		}
	}
}
