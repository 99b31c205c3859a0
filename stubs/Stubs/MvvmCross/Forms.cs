// Stand-in for MvvmCross.Forms (not served here), written from GalmeLio's callers: MvxContentPage<T>
// forwarding the page lifecycle to its view model, the presentation attributes, a page presenter
// that finds each view model's page by the page's view model type argument, and the setup order.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using MvvmCross.Forms.Presenters;
using MvvmCross.Forms.Presenters.Attributes;
using MvvmCross.Forms.Views;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace MvvmCross.Forms.Views
{
    public class MvxContentPage : ContentPage
    {
        public object DataContext { get => BindingContext; set => BindingContext = value; }

        public IMvxViewModel ViewModel { get => BindingContext as IMvxViewModel; set => BindingContext = value; }

        protected virtual void OnViewModelSet() { }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            OnViewModelSet();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ViewModel?.ViewAppearing();
            ViewModel?.ViewAppeared();
        }

        /// <summary>A page that disappears off every stack (back, pop, replaced) destroys its view model.</summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ViewModel?.ViewDisappearing();
            ViewModel?.ViewDisappeared();
            Element element = this;
            while (element != null && !(element is Application))
                element = element.Parent;
            if (element == null)
                ViewModel?.ViewDestroy();
        }
    }

    public class MvxContentPage<TViewModel> : MvxContentPage where TViewModel : class, IMvxViewModel
    {
        public new TViewModel ViewModel { get => base.ViewModel as TViewModel; set => base.ViewModel = value; }
    }
}

namespace MvvmCross.Forms.Presenters.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public abstract class MvxPagePresentationAttribute : Attribute
    {
        public bool WrapInNavigationPage { get; set; }
        public bool NoHistory { get; set; }
        public bool Animated { get; set; } = true;
    }

    /// <summary>Pushed on the current navigation page (none: a modal one of its own); NoHistory makes it the only
    /// page of the stack (none: the application's main page).</summary>
    public class MvxContentPagePresentationAttribute : MvxPagePresentationAttribute { }

    public class MvxModalPresentationAttribute : MvxPagePresentationAttribute
    {
        public MvxModalPresentationAttribute() => WrapInNavigationPage = true;
    }
}

namespace MvvmCross.Forms.Presenters
{
    public class MvxFormsPagePresenter : IMvxViewPresenter
    {
        readonly ConcurrentDictionary<Type, Type> pageTypes = new ConcurrentDictionary<Type, Type>();

        static Application App => Application.Current;

        /// <summary>The page of a view model: an MvxContentPage&lt;TViewModel&gt; subclass, or a page (e.g. a popup)
        /// whose constructor takes the view model.</summary>
        public virtual Type FindPageType(Type viewModelType) => pageTypes.GetOrAdd(viewModelType, vmType =>
            AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(LoadableTypes)
                .FirstOrDefault(t => typeof(Page).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters &&
                    (ViewModelTypeOf(t) == vmType || PageConstructor(t, vmType) != null))
            ?? throw new InvalidOperationException($"No page found for {vmType.FullName}"));

        static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        static Type ViewModelTypeOf(Type pageType)
        {
            for (var t = pageType; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(MvxContentPage<>))
                    return t.GetGenericArguments()[0];
            return null;
        }

        static ConstructorInfo PageConstructor(Type pageType, Type viewModelType) =>
            pageType.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == 1 && c.GetParameters()[0].ParameterType == viewModelType);

        public virtual async Task<bool> Show(IMvxViewModel viewModel)
        {
            var pageType = FindPageType(viewModel.GetType());
            var constructor = PageConstructor(pageType, viewModel.GetType());
            var page = (Page)(constructor != null ? constructor.Invoke(new object[] { viewModel }) : Activator.CreateInstance(pageType));
            page.BindingContext = viewModel;
            viewModel.ViewCreated();

            if (page is PopupPage popup)
            {
                await PopupNavigation.Instance.PushAsync(popup);
                return true;
            }

            var attribute = pageType.GetCustomAttribute<MvxPagePresentationAttribute>(true) ?? new MvxContentPagePresentationAttribute();
            Page Shown() => attribute.WrapInNavigationPage ? new NavigationPage(page) : page;
            if (App.MainPage == null)
                App.MainPage = Shown();
            else if (attribute is MvxModalPresentationAttribute)
                await App.MainPage.Navigation.PushModalAsync(Shown(), attribute.Animated);
            else if (attribute.NoHistory)
            {
                while (App.MainPage.Navigation.ModalStack.Count > 0)
                    await App.MainPage.Navigation.PopModalAsync(false);
                if (App.MainPage is NavigationPage navigation)
                {
                    await navigation.PushAsync(page, attribute.Animated);
                    foreach (var old in navigation.Navigation.NavigationStack.Where(p => p != page).ToList())
                    {
                        navigation.Navigation.RemovePage(old);
                        Destroy(old);
                    }
                }
                else
                    Replace(Shown());
            }
            else
            {
                var top = App.MainPage.Navigation.ModalStack.LastOrDefault() as NavigationPage ?? App.MainPage as NavigationPage;
                if (top != null)
                    await top.PushAsync(page, attribute.Animated);
                else // no stack to push on: a stack of its own, over the page shown
                    await App.MainPage.Navigation.PushModalAsync(new NavigationPage(page), attribute.Animated);
            }
            return true;
        }

        public virtual async Task<bool> Close(IMvxViewModel viewModel)
        {
            var popup = PopupNavigation.Instance.PopupStack.FirstOrDefault(p => p.BindingContext == viewModel);
            if (popup != null)
            {
                await PopupNavigation.Instance.RemovePageAsync(popup);
                return true;
            }

            var navigation = App.MainPage.Navigation;
            var modal = navigation.ModalStack.LastOrDefault(m => PagesOf(m).Any(p => p.BindingContext == viewModel));
            if (modal != null && modal == navigation.ModalStack.Last() && PagesOf(modal).First().BindingContext == viewModel)
            {
                await navigation.PopModalAsync();
                return true;
            }

            if ((modal ?? App.MainPage) is NavigationPage stack)
            {
                var page = stack.Navigation.NavigationStack.FirstOrDefault(p => p.BindingContext == viewModel);
                if (page == null || stack.Navigation.NavigationStack.Count < 2)
                    return false;
                if (page == stack.CurrentPage)
                    await stack.PopAsync();
                else
                    stack.Navigation.RemovePage(page);
                return true;
            }
            return false;
        }

        static IEnumerable<Page> PagesOf(Page page) =>
            page is NavigationPage navigation ? navigation.Navigation.NavigationStack : new[] { page };

        /// <summary>Pages removed unseen (NoHistory) destroy their view models here; MvxContentPage does it for the one seen.</summary>
        static void Destroy(Page page)
        {
            foreach (var p in PagesOf(page))
                (p.BindingContext as IMvxViewModel)?.ViewDestroy();
        }

        static void Replace(Page page)
        {
            var old = App.MainPage;
            var modals = old.Navigation.ModalStack.ToList();
            App.MainPage = page;
            Destroy(old);
            modals.ForEach(Destroy);
        }
    }
}

namespace MvvmCross.Forms.Core
{
    /// <summary>The startup order of the app, without the platform: the Android head's setup runs the same.</summary>
    public abstract class MvxFormsSetup
    {
        public IMvxApplication MvxApplication { get; private set; }
        public Application FormsApplication { get; private set; }

        protected abstract IMvxApplication CreateApp(IMvxIoCProvider iocProvider);
        protected abstract Application CreateFormsApplication();

        /// <summary>1. the MvvmCross app and the navigation (presenter) in the IoC, 2. the Forms application
        /// (its resources, and the platform services that Setup registers there), 3. the app's Initialize
        /// (services, language, app start).</summary>
        public virtual void Initialize()
        {
            var ioc = Mvx.IoCProvider;
            MvxApplication = CreateApp(ioc);
            ioc.RegisterSingleton(MvxApplication);
            var presenter = new MvxFormsPagePresenter();
            ioc.RegisterSingleton<IMvxViewPresenter>(presenter);
            ioc.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService(presenter));
            FormsApplication = CreateFormsApplication();
            MvxApplication.Initialize();
        }

        /// <summary>4. the app start: the first page becomes Application.Current.MainPage.</summary>
        public virtual Task StartAsync() => Mvx.IoCProvider.Resolve<IMvxAppStart>().StartAsync();
    }
}
