// Stand-in for MvvmCross's navigation service (not served here), written from GalmeLio's callers:
// Navigate with a parameter and with a result, Close, WillNavigate. The view models are built
// through the IoC (constructor injection); a presenter (the Forms one) shows and closes their views.
using System;
using System.Threading.Tasks;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.ViewModels;

namespace MvvmCross.Navigation.EventArguments
{
    public interface IMvxNavigateEventArgs
    {
        Type ViewModelType { get; }
        IMvxViewModel ViewModel { get; }
        bool Cancel { get; set; }
    }

    public class MvxNavigateEventArgs : EventArgs, IMvxNavigateEventArgs
    {
        public MvxNavigateEventArgs(IMvxViewModel viewModel) => ViewModel = viewModel;

        public Type ViewModelType => ViewModel.GetType();
        public IMvxViewModel ViewModel { get; }
        public bool Cancel { get; set; }
    }
}

namespace MvvmCross.Navigation
{
    public interface IMvxNavigationService
    {
        /// <summary>Raised for each navigation once the new view model is built, before its view shows.</summary>
        event EventHandler<IMvxNavigateEventArgs> WillNavigate;

        Task<bool> Navigate<TViewModel>() where TViewModel : IMvxViewModel;
        Task<bool> Navigate<TViewModel, TParameter>(TParameter param) where TViewModel : IMvxViewModel<TParameter>;
        /// <summary>Completes with the result that the view model closes with (default when its view goes otherwise).</summary>
        Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param) where TViewModel : IMvxViewModel<TParameter, TResult>;
        Task<bool> Navigate(Type viewModelType);
        Task<bool> Navigate<TParameter>(Type viewModelType, TParameter param);
        Task<bool> Close(IMvxViewModel viewModel);
        Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result);
    }

    /// <summary>Shows and closes the view of a view model (MvvmCross.Forms.Presenters.MvxFormsPagePresenter).</summary>
    public interface IMvxViewPresenter
    {
        Task<bool> Show(IMvxViewModel viewModel);
        Task<bool> Close(IMvxViewModel viewModel);
    }

    public class MvxNavigationService : IMvxNavigationService
    {
        readonly IMvxViewPresenter presenter;

        public MvxNavigationService(IMvxViewPresenter presenter) => this.presenter = presenter;

        public event EventHandler<IMvxNavigateEventArgs> WillNavigate;

        public Task<bool> Navigate<TViewModel>() where TViewModel : IMvxViewModel => Navigate(typeof(TViewModel));

        public Task<bool> Navigate<TViewModel, TParameter>(TParameter param) where TViewModel : IMvxViewModel<TParameter> =>
            Navigate(typeof(TViewModel), param);

        public async Task<TResult> Navigate<TViewModel, TParameter, TResult>(TParameter param)
            where TViewModel : IMvxViewModel<TParameter, TResult>
        {
            var closed = new TaskCompletionSource<object>();
            if (!await Show(typeof(TViewModel), vm =>
                {
                    ((TViewModel)vm).CloseCompletionSource = closed;
                    ((TViewModel)vm).Prepare(param);
                }))
                return default;
            return await closed.Task is TResult result ? result : default;
        }

        public Task<bool> Navigate(Type viewModelType) => Show(viewModelType, vm => vm.Prepare());

        public Task<bool> Navigate<TParameter>(Type viewModelType, TParameter param) =>
            Show(viewModelType, vm => ((IMvxViewModel<TParameter>)vm).Prepare(param));

        /// <summary>Builds the view model, prepares it, starts Initialize, shows its view, then awaits Initialize.</summary>
        async Task<bool> Show(Type viewModelType, Action<IMvxViewModel> prepare)
        {
            var viewModel = (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(viewModelType);
            var args = new MvxNavigateEventArgs(viewModel);
            WillNavigate?.Invoke(this, args);
            if (args.Cancel)
                return false;
            prepare(viewModel);
            var initialize = viewModel.Initialize();
            var shown = await presenter.Show(viewModel);
            await initialize;
            return shown;
        }

        public async Task<bool> Close(IMvxViewModel viewModel)
        {
            var closed = await presenter.Close(viewModel);
            viewModel.ViewDestroy();
            return closed;
        }

        public async Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result)
        {
            viewModel.CloseCompletionSource?.TrySetResult(result);
            var closed = await presenter.Close(viewModel);
            viewModel.ViewDestroy();
            return closed;
        }
    }
}
