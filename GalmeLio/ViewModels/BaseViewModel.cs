/*
 * Gives the app's view models a shared MvvmCross base. It holds the title and the busy flag, a
 * foreground flag set by the appearing and disappearing hooks, and a connectivity flag refreshed
 * by a handler that the constructor hooks up and ViewDestroy removes. The log-out, issue-report,
 * call and About commands are created on first read. Log-out, issue-report and About run through
 * SingleExecute, so a tap that comes while one of them is still running is dropped.
 * OnPropertyChanged turns PropertyChanged into a filtered observable, and subclasses can collect
 * these subscriptions in DisposableContainer to have them disposed in ViewDestroy.
 */
using GalmeLio.Core.Models.Network;
using GalmeLio.Core.Settings.Application.Platform.Abstraction;
using GalmeLio.Core.Settings.Application.User.Abstraction;
using GalmeLio.ViewModels.App;
using GalmeLio.ViewModels.Login;
using GalmeLio.ViewModels.Trips;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Task = System.Threading.Tasks.Task;
using System.Threading;
using System.Threading.Tasks;
using static GalmeLio.Core.Resources.Localization;
using System;
using Xamarin.Essentials;
using System.ComponentModel;
using System.Reactive.Linq;
using System.Collections.Generic;
using Microsoft.AppCenter.Analytics;
using System.Linq.Expressions;

namespace GalmeLio.ViewModels
{
    /// <summary>
    /// Sets both type parameters to object, for view models that take no typed parameter and return
    /// no typed result.
    /// </summary>
    public class BaseViewModel : BaseViewModel<object, object>
    {
        public BaseViewModel()
        {
        }
    }


    public class BaseViewModel<TP, TR> : MvxViewModel<TP, TR>
    {
        /// <summary>
        /// One flag per instance for every SingleExecute call, so while one guarded command runs,
        /// all the guarded commands are blocked.
        /// </summary>
        bool isExecuting;

        protected readonly IMvxNavigationService Navigation;
        protected readonly IDialogService Dialog;

        private string _title;
        private bool _isBusy;
        private bool _isForeground;
        private IMvxCommand _logOutCommand;
        private IMvxCommand<ParamsSet> _reportIssueCommand;
        private IMvxCommand<string> _callCommand;
        private IMvxCommand _showAboutCommand;

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public virtual bool IsBusy
        {
            get => _isBusy;
            protected set => SetProperty(ref _isBusy, value);
        }

        public bool IsForeground
        {
            get => _isForeground;
            private set => SetProperty(ref _isForeground, value);
        }

        /// <summary>
        /// Worked out again on each read, and true only for full Internet access, so Local or
        /// ConstrainedInternet access reads as false.
        /// </summary>
        public virtual bool IsConnected => Connectivity.NetworkAccess == NetworkAccess.Internet;

        public IMvxCommand LogOutCommand
        {
            // Created on the first read and reused after that, so bindings always get the same
            // command instance.
            get => _logOutCommand ?? (_logOutCommand = new MvxCommand(() => SingleExecute(LogOutAsync)));
        }

        public IMvxCommand<ParamsSet> ReportIssueCommand
        {
            get => _reportIssueCommand ?? (_reportIssueCommand = new MvxCommand<ParamsSet>(@params => SingleExecute(ReportIssueAsync, @params)));
        }

        public IMvxCommand<string> CallCommand
        {
            get => _callCommand ?? (_callCommand = new MvxCommand<string>(phone =>
            {
                // This command does not go through SingleExecute, so each tap logs an event and
                // opens the dialer.
                Analytics.TrackEvent(Core.Constants.Analytics.Events.Call);
                PhoneDialer.Open(phone);
            }));
        }

        public IMvxCommand ShowAboutCommand
        {
            get => _showAboutCommand ?? (_showAboutCommand = new MvxCommand(() => SingleExecute(() => Navigation.Navigate<AboutViewModel>())));
        }

        protected CancellationTokenSource CancellationTokenSource = new CancellationTokenSource();
        protected readonly List<IDisposable> DisposableContainer = new List<IDisposable>();
        private readonly EventHandler<ConnectivityChangedEventArgs> connectivityChanged;

        public BaseViewModel()
        {
            Navigation = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
            Dialog = Mvx.IoCProvider.Resolve<IDialogService>();

            // The delegate is kept in a field so that ViewDestroy can remove this same instance
            // from the static Connectivity event. A new lambda would not match it, and the event
            // would keep this view model alive.
            connectivityChanged = (s, e) =>
            {
                RaisePropertyChanged(() => IsConnected);
            };
            Connectivity.ConnectivityChanged += connectivityChanged;
        }

        public IDisposable OnPropertyChanged<T>(Expression<Func<T>> property, Action<T> handler)
        {
            // The selector must be a plain member access such as () => Title, or this cast throws.
            // Only the member name is used to match the change notifications.
            MemberExpression selectorMemberExpression = (MemberExpression)property.Body;
            string propertyName = selectorMemberExpression.Member.Name;

            return Observable.FromEventPattern<PropertyChangedEventArgs>(this, nameof(PropertyChanged))
                .Where(args => args.EventArgs.PropertyName == propertyName)
                .Subscribe(args =>
                {
                    // The expression is compiled and run again on every matching change to read
                    // the current value passed to handler. Disposing the returned IDisposable ends
                    // the subscription.
                    handler?.Invoke(property.Compile().Invoke());
                }, exc => System.Console.WriteLine("BaseViewModel Observable exception"));
        }

        //---------------------------
        //    IMvxViewModel
        //---------------------------

        public override void Prepare(TP parameter)
        {
        }

        public virtual void BackNavigationHandler(Type fromViewModelType, object data)
        {
        }
        //---------------------------
        //    IMvxViewModel
        //---------------------------

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
            // Disposes the subscriptions collected by subclasses, then removes the connectivity
            // handler that the constructor added.
            DisposableContainer.ForEach(s => s.Dispose());
            Connectivity.ConnectivityChanged -= connectivityChanged;
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            IsForeground = true;
            // Logs one analytics event on each appearance, named after the concrete runtime type
            // of the view model.
            Analytics.TrackEvent(this.GetType().Name);
        }

        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
            IsForeground = false;
        }
        //---------------------------
        //  Implementation
        //---------------------------

        protected async void SingleExecute(Func<Task> func)
        {
            // This method is async void, so callers cannot await it and do not see its errors.
            if (isExecuting)
                return;

            // The flag is set before the first await, so a call that arrives while func is pending
            // sees true and returns.
            isExecuting = true;
            try
            {
                await func();
            }
            catch (Exception exc)
            {
                System.Console.WriteLine("BaseViewModel command exception: " + exc);
            }
            finally
            {
                // Runs on success and on failure, so one exception does not lock out every guarded
                // command.
                isExecuting = false;
            }
        }

        protected void SingleExecute<T>(Func<T, Task> func, T param)
        {
            // Wraps the parameter in a closure so that it shares the same guard flag as the
            // parameterless overload.
            SingleExecute(() => func(param));
        }

        protected virtual async Task LogOutAsync()
        {
            var logOutResult = await Mvx.IoCProvider.Resolve<IAuthService>().LogOutAsync();
            if (logOutResult.IsSuccessful)
            {
                Analytics.TrackEvent(Core.Constants.Analytics.Events.Logout_S);
                await Navigation.Navigate<DriverLoginViewModel>();
            }
            else
            {
                // A NoConnection status picks the offline failure event, and any other failure
                // picks the general one.
                Analytics.TrackEvent(logOutResult.Status == NetworkReponseStatus.NoConnection ? Core.Constants.Analytics.Events.Logout_OF : Core.Constants.Analytics.Events.Logout_F);
                // The retry action calls LogOutAsync again, so a second failure shows this dialog
                // once more.
                await Dialog.ShowDialogAsync(Warning, NoConnection, TryAgain, () => LogOutAsync(), null, () => { });
            }
        }

        private async Task ReportIssueAsync(ParamsSet @params)
        {
            await Navigation.Navigate<ReportIssueViewModel, ParamsSet>(@params);
        }
    }



    public class BaseViewModelResult<T> : MvxViewModelResult<T>
    {
        public BaseViewModelResult()
        {
        }
    }
}
