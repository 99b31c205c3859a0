// Stand-in for Mono.Android's Android.App.AlertDialog (and its Builder): a shown dialog waits for the
// host, which reads its title, message, buttons and list items and answers with one of them.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Widget;

namespace Android.App;

public class DialogClickEventArgs : EventArgs
{
    public DialogClickEventArgs(int which) => Which = which;
    public int Which { get; }
}

public class AlertDialog : Java.Lang.Object
{
    static readonly List<AlertDialog> showing = new List<AlertDialog>();
    readonly List<(string Text, int Which, EventHandler<DialogClickEventArgs> Handler)> buttons =
        new List<(string, int, EventHandler<DialogClickEventArgs>)>();
    IListAdapter adapter;
    EventHandler<DialogClickEventArgs> itemHandler;

    /// <summary>The dialogs on screen, the last one on top.</summary>
    public static IReadOnlyList<AlertDialog> Showing { get { lock (showing) return showing.ToList(); } }

    public string Title { get; private set; }
    public string Message { get; private set; }
    public event EventHandler DismissEvent;

    /// <summary>What the dialog offers: its list items, then its buttons.</summary>
    public IEnumerable<string> Choices =>
        Enumerable.Range(0, adapter?.Count ?? 0).Select(i => adapter.GetItem(i)?.ToString()).Concat(buttons.Select(b => b.Text));

    public void Show() { lock (showing) showing.Add(this); }

    public void Dismiss()
    {
        lock (showing) if (!showing.Remove(this)) return;
        DismissEvent?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>The host's answer: the item or button so named runs its handler, then the dialog closes.</summary>
    public bool Answer(string choice)
    {
        var items = adapter?.Count ?? 0;
        var index = Choices.ToList().FindIndex(t => string.Equals(t, choice, StringComparison.OrdinalIgnoreCase));
        if (index < 0) return false;
        if (index < items) itemHandler?.Invoke(this, new DialogClickEventArgs(index));
        else buttons[index - items].Handler?.Invoke(this, new DialogClickEventArgs(buttons[index - items].Which));
        Dismiss();
        return true;
    }

    public class Builder
    {
        readonly AlertDialog dialog = new AlertDialog();

        public Builder(Context context) { }

        public Builder SetTitle(string title) { dialog.Title = title; return this; }
        public Builder SetMessage(string message) { dialog.Message = message; return this; }
        public Builder SetCancelable(bool cancelable) => this;
        public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(text, -1, handler);
        public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(text, -2, handler);

        public Builder SetAdapter(IListAdapter adapter, EventHandler<DialogClickEventArgs> handler)
        {
            dialog.adapter = adapter;
            dialog.itemHandler = handler;
            return this;
        }

        public AlertDialog Create() => dialog;

        Builder Button(string text, int which, EventHandler<DialogClickEventArgs> handler)
        {
            dialog.buttons.Add((text, which, handler));
            return this;
        }
    }
}
