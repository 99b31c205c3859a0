// Stand-in for Rg.Plugins.Popup (not served here), written from GalmeLio's callers: PopupPage and
// PopupNavigation, a stack of popups shown over the current page; animations finish at once.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public bool CloseWhenBackgroundIsClicked { get; set; } = true;
        public bool HasSystemPadding { get; set; } = true;
        public bool HasKeyboardOffset { get; set; } = true;
        public bool IsAnimationEnabled { get; set; } = true;
        public bool BackgroundInputTransparent { get; set; }

        public event EventHandler BackgroundClicked;

        protected virtual bool OnBackgroundClicked() => CloseWhenBackgroundIsClicked;

        /// <summary>Called by the host: a tap outside the popup's content.</summary>
        public async Task SendBackgroundClick()
        {
            BackgroundClicked?.Invoke(this, EventArgs.Empty);
            if (OnBackgroundClicked())
                await PopupNavigation.Instance.RemovePageAsync(this);
        }
    }
}

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<Pages.PopupPage> PopupStack { get; }
        Task PushAsync(Pages.PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task PopAllAsync(bool animate = true);
        Task RemovePageAsync(Pages.PopupPage page, bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new Stack();

        public static IReadOnlyList<Pages.PopupPage> PopupStack => Instance.PopupStack;
        public static Task PushAsync(Pages.PopupPage page, bool animate = true) => Instance.PushAsync(page, animate);
        public static Task PopAsync(bool animate = true) => Instance.PopAsync(animate);
        public static Task PopAllAsync(bool animate = true) => Instance.PopAllAsync(animate);
        public static Task RemovePageAsync(Pages.PopupPage page, bool animate = true) => Instance.RemovePageAsync(page, animate);

        sealed class Stack : IPopupNavigation
        {
            readonly List<Pages.PopupPage> pages = new List<Pages.PopupPage>();

            public IReadOnlyList<Pages.PopupPage> PopupStack => pages.ToList();

            public Task PushAsync(Pages.PopupPage page, bool animate = true)
            {
                // A page already in the stack is added again here, where Rg.Plugins.Popup throws
                // InvalidOperationException.
                pages.Add(page);
                page.SendAppearing();
                return Task.CompletedTask;
            }

            /// <summary>
            /// With the stack empty, this and PopAllAsync complete without error, where the plugin
            /// throws for an empty stack.
            /// </summary>
            public Task PopAsync(bool animate = true) =>
                pages.Count == 0 ? Task.CompletedTask : RemovePageAsync(pages[pages.Count - 1], animate);

            public async Task PopAllAsync(bool animate = true)
            {
                while (pages.Count > 0)
                    await PopAsync(animate);
            }

            public Task RemovePageAsync(Pages.PopupPage page, bool animate = true)
            {
                // A page that is not in the stack is ignored here, where the plugin throws
                // InvalidOperationException.
                if (pages.Remove(page))
                    page.SendDisappearing();
                return Task.CompletedTask;
            }
        }
    }
}
