/*
 * Platform dialogs: simple alerts with optional buttons and actions, full-screen dialogs that are
 * pushed and popped by an optional id, and action sheets with an async cancel callback. Two events
 * are raised around alert appearance.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalmeLio.Core.Settings.Application.Platform.Abstraction
{
    public interface IDialogService
    {
        /// <summary>
        /// Every argument after message is optional and defaults to null, so a plain message dialog
        /// needs only a title and message.
        /// </summary>
        Task ShowDialogAsync(string title, string message, string proceedButton = null, Action proceedAction = null, string cancelButton = null, Action cancelAction = null);

        Task ShowFullScreenDialog(FullScreenDialogData fullScreenDialogData, bool forcePush = false);

        Task PopFullScreenDialog(string popupId = null);

        event Action AlertWillAppearing;

        event Action AlertWasDisappearing;

        Task ShowActionSheetAsync(
                   string title,
                   string description,
                   List<DialogOption> options,
                   Func<Task> onCancel = null);
    }
}
