/*
 * Implements the app's dialogs on Android: native AlertDialogs for messages and action sheets, and
 * Rg.Plugins.Popup pages for full-screen dialogs. Message dialogs and full-screen popups raise
 * AlertWillAppearing before they appear and AlertWasDisappearing when they close; action sheets
 * raise neither. The native dialogs are built on the current activity's UI thread and report their
 * outcome through a TaskCompletionSource, so callers can await them without blocking. Full-screen
 * popups carry their image key in StyleId, which drives analytics and removal by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Media;
using Android.Widget;
using GalmeLio.Core.Resources;
using GalmeLio.Core.Settings.Application.Platform.Abstraction;
using GalmeLio.Screens.Popup;
using GalmeLio.ViewModels.Popup;
using Microsoft.AppCenter.Analytics;
using Plugin.CurrentActivity;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

namespace GalmeLio.Droid.Services
{
    public class DialogService : IDialogService
    {
        private Activity activity => CrossCurrentActivity.Current.Activity;

        private Dictionary<string, string> popupEvents;

        public event Action AlertWillAppearing;
        public event Action AlertWasDisappearing;

        public DialogService()
        {
            // Maps a popup's StyleId to the analytics event tracked when that popup is shown.
            popupEvents = new Dictionary<string, string>
            {
                { "Problem_gps", GalmeLio.Core.Constants.Analytics.Events.DisabledGPS },
                { "Problem_camera", GalmeLio.Core.Constants.Analytics.Events.DisabledCamera }
            };
        }

        public Task ShowDialogAsync(string title, string message, string proceedButton = "OK", Action proceedAction = null,
                                    string cancelButton = "CANCEL", Action cancelAction = null)
        {
            var promise = new TaskCompletionSource<bool>();

            activity.RunOnUiThread(() =>
            {
                var builder = new AlertDialog.Builder(activity);
                builder.SetTitle(title);
                builder.SetMessage(message);
                // Because the dialog is not cancelable, back or an outside tap cannot close it;
                // only its buttons or the timed dismiss below can.
                builder.SetCancelable(false);

                // Each button is added only when its action is given, so the label arguments are
                // ignored without an action. A null label falls back to the localized text, and
                // labels are upper-cased.
                if (proceedAction != null)
                {
                    builder.SetPositiveButton((proceedButton ?? Localization.Ok).ToUpper(), (sender, e) =>
                    {
                        // The result is set before the action runs, so the later DismissEvent's
                        // TrySetResult(false) has no effect and the result stays true.
                        promise.SetResult(true);
                        proceedAction?.Invoke();
                    });
                }

                if (cancelAction != null)
                {
                    builder.SetNegativeButton((cancelButton ?? Localization.Cancel).ToUpper(), (s, e) => { cancelAction.Invoke(); });
                }

                var dialog = builder.Create();

                // Any other close, such as the negative button, completes the task with false.
                dialog.DismissEvent += (sender, e) =>
                {
                    promise.TrySetResult(false);

                    AlertWasDisappearing?.Invoke();
                };
                
                AlertWillAppearing?.Invoke();
                dialog.Show();

                // With no actions the dialog acts as a timed notice: it plays the default
                // notification sound and dismisses itself after 2000 ms. Whichever TrySetResult
                // runs first decides the result.
                if (proceedAction == null && cancelAction == null)
                {
                    var notification = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
                    var ringtone = RingtoneManager.GetRingtone(activity.ApplicationContext, notification);
                    ringtone.Play();
                    Task.Delay(2000).ContinueWith((t) =>
                    {
                        dialog.Dismiss();
                        promise.TrySetResult(true);
                    });
                }
            });

            return promise.Task;
        }

        public async Task ShowFullScreenDialog(FullScreenDialogData fullScreenDialogData, bool forcePush = false)
        {
            // Only one full-screen popup is shown at a time: a new one is dropped while any is
            // open, unless forcePush clears the stack first.
            if (PopupNavigation.PopupStack.Any())
            {
                if (forcePush)
                {
                    await PopupNavigation.PopAllAsync();
                }
                else
                {
                    return;
                }
            }

            // StyleId holds the image key, so PopFullScreenDialog can find the popup by it; for
            // example "Problem_gps" tracks the DisabledGPS event below.
            var popup = new FullScreenPopup(new FullScreenPopupViewModel()) { StyleId = fullScreenDialogData.Image };

            AlertWillAppearing?.Invoke();
            popup.Disappearing += (s, e) => { AlertWasDisappearing?.Invoke(); };

            if (popupEvents.Any(e => e.Key == popup.StyleId))
            {
                Analytics.TrackEvent(popupEvents[popup.StyleId]);
            }

            await PopupNavigation.PushAsync(popup);

            popup.ViewModel?.SetData(fullScreenDialogData);
        }

        public async Task PopFullScreenDialog(string popupId = null)
        {
            // With an id, only the first matching popup is removed and no match is a no-op; with
            // null, every popup is popped.
            if (popupId != null)
            {
                if (PopupNavigation.PopupStack.Any(p => p.StyleId == popupId))
                {
                    await PopupNavigation.RemovePageAsync(PopupNavigation.PopupStack.First(p => p.StyleId == popupId));
                }
            }
            else
            {
                await PopupNavigation.PopAllAsync();
            }
        }

        public Task ShowActionSheetAsync(string title, string description, List<DialogOption> options, Func<Task> onCancel = null)
        {
            var promise = new TaskCompletionSource<bool>();

            activity.RunOnUiThread(() =>
            {
                var alert = new AlertDialog.Builder(activity)
                    .SetTitle(title)
                    .SetAdapter(
                         new ArrayAdapter(
                             activity,
                             Android.Resource.Layout.SimpleListItem1,
                             options.Select(t => t.Text).ToList()
                         ),
                         async (sender, e) =>
                         {
                             // e.Which follows the order of options, so it picks the matching
                             // DialogOption. The task completes before that option's action is
                             // awaited.
                             promise.SetResult(true);
                             await options.ElementAt(e.Which).Action.Invoke();
                         }
                    )
                   .SetNegativeButton(Localization.Cancel, async (sender, e) =>
                   {
                       // The optional onCancel is awaited before the task completes with false.
                       if (onCancel != null)
                       {
                           await onCancel.Invoke();
                       }

                       promise.TrySetResult(false);
                   })
                   .SetCancelable(false)
                   .Create();
                alert.Show();
            });

            return promise.Task;
        }
    }
}
