// Stand-in for MvvmCross's view models, application and app start (not served here), written from
// GalmeLio's callers: property change notification, the view model lifecycle, MvxViewModel with a
// parameter and a result, MvxObservableCollection, MvxApplication and MvxAppStart.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Navigation;

namespace MvvmCross.Base
{
    /// <summary>The stand-in's UI has one thread: work for the main thread runs at once.</summary>
    public abstract class MvxMainThreadDispatchingObject
    {
        protected void InvokeOnMainThread(Action action) => action();
        protected Task InvokeOnMainThreadAsync(Func<Task> action) => action();
    }
}

namespace MvvmCross.ViewModels
{
    public abstract class MvxNotifyPropertyChanged : MvxMainThreadDispatchingObject, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        public Task RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            return RaisePropertyChanged(((MemberExpression)body).Member.Name);
        }

        public Task RaisePropertyChanged([CallerMemberName] string whichProperty = "")
        {
            // Handlers run at once on the calling thread. MvvmCross by default marshals property
            // change notifications to the UI thread.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(whichProperty));
            return Task.CompletedTask;
        }

        public Task RaiseAllPropertiesChanged() => RaisePropertyChanged(string.Empty);
    }

    public interface IMvxViewModel : INotifyPropertyChanged
    {
        void ViewCreated();
        void ViewAppearing();
        void ViewAppeared();
        void ViewDisappearing();
        void ViewDisappeared();
        void ViewDestroy(bool viewFinishing = true);
        void Prepare();
        Task Initialize();
    }

    public interface IMvxViewModel<in TParameter> : IMvxViewModel
    {
        void Prepare(TParameter parameter);
    }

    /// <summary>A view model that its navigator awaits: the source completes when it closes.</summary>
    public interface IMvxViewModelResult<TResult> : IMvxViewModel
    {
        TaskCompletionSource<object> CloseCompletionSource { get; set; }
    }

    public interface IMvxViewModel<in TParameter, TResult> : IMvxViewModel<TParameter>, IMvxViewModelResult<TResult>
    {
    }

    public abstract class MvxViewModel : MvxNotifyPropertyChanged, IMvxViewModel
    {
        public virtual void ViewCreated() { }
        public virtual void ViewAppearing() { }
        public virtual void ViewAppeared() { }
        public virtual void ViewDisappearing() { }
        public virtual void ViewDisappeared() { }
        public virtual void ViewDestroy(bool viewFinishing = true) { }
        public virtual void Prepare() { }
        public virtual Task Initialize() => Task.CompletedTask;
    }

    public abstract class MvxViewModel<TParameter> : MvxViewModel, IMvxViewModel<TParameter>
    {
        public abstract void Prepare(TParameter parameter);
    }

    public abstract class MvxViewModelResult<TResult> : MvxViewModel, IMvxViewModelResult<TResult>
    {
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        /// <summary>A view gone without Close(this, result) (e.g. back) gives its navigator the default result.</summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            if (viewFinishing)
                CloseCompletionSource?.TrySetResult(default(TResult));
            base.ViewDestroy(viewFinishing);
        }
    }

    public abstract class MvxViewModel<TParameter, TResult> : MvxViewModelResult<TResult>, IMvxViewModel<TParameter, TResult>
    {
        public abstract void Prepare(TParameter parameter);
    }

    public class MvxObservableCollection<T> : ObservableCollection<T>
    {
        public MvxObservableCollection() { }
        public MvxObservableCollection(IEnumerable<T> items) : base(items) { }

        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items.ToList())
                Items.Add(item);
            RaiseReset();
        }

        public void ReplaceWith(IEnumerable<T> items)
        {
            var list = items.ToList();
            Items.Clear();
            foreach (var item in list)
                Items.Add(item);
            RaiseReset();
        }

        void RaiseReset()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }

    public interface IMvxApplication
    {
        void Initialize();
    }

    public class MvxApplication : IMvxApplication
    {
        public virtual void Initialize() { }

        protected void RegisterAppStart<TViewModel>() where TViewModel : IMvxViewModel =>
            Mvx.IoCProvider.RegisterSingleton<IMvxAppStart>(() =>
                new MvxAppStart<TViewModel>(this, Mvx.IoCProvider.Resolve<IMvxNavigationService>()));

        protected void RegisterCustomAppStart<TMvxAppStart>() where TMvxAppStart : class, IMvxAppStart =>
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxAppStart, TMvxAppStart>();
    }

    public interface IMvxAppStart
    {
        bool IsStarted { get; }
        void Start(object hint = null);
        Task StartAsync(object hint = null);
    }

    public abstract class MvxAppStart : IMvxAppStart
    {
        protected readonly IMvxApplication Application;
        protected readonly IMvxNavigationService NavigationService;

        protected MvxAppStart(IMvxApplication application, IMvxNavigationService navigationService)
        {
            Application = application;
            NavigationService = navigationService;
        }

        public bool IsStarted { get; private set; }

        /// <summary>Shows the first page; returns once it is shown and its view model initialized.</summary>
        public void Start(object hint = null) => StartAsync(hint).GetAwaiter().GetResult();

        public async Task StartAsync(object hint = null)
        {
            if (IsStarted)
                return;
            IsStarted = true;
            await NavigateToFirstViewModel(hint);
        }

        protected abstract Task NavigateToFirstViewModel(object hint = null);
    }

    public class MvxAppStart<TViewModel> : MvxAppStart where TViewModel : IMvxViewModel
    {
        public MvxAppStart(IMvxApplication application, IMvxNavigationService navigationService)
            : base(application, navigationService) { }

        protected override Task NavigateToFirstViewModel(object hint = null) => NavigationService.Navigate<TViewModel>();
    }
}
