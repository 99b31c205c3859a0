/*
 * Describes one selectable dialog choice: its label, an asynchronous action to run, and whether it
 * is enabled, which defaults to true.
 */
using System;
using System.Threading.Tasks;

namespace GalmeLio.Core.Settings.Application.Platform.Abstraction
{
    public class DialogOption
    {
        public DialogOption(string text, Func<Task> action, bool enabled = true)
        {
            Text = text;
            Action = action;
            Enabled = enabled;
        }

        public bool Enabled { get; set; }

        public string Text { get; set; }

        public Func<Task> Action { get; set; }
    }
}
