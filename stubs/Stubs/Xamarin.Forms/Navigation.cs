// Stands in for Xamarin.Forms (not served here), written from GalmeLio's callers:
// Application, pages, the navigation and modal stacks, page appearing/disappearing, iOS platform calls (no-ops).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms;

public class Application : Element
{
    Page mainPage;
    internal ResourceDictionary resources;
    internal readonly List<Page> ModalPages = new List<Page>();

    public Application() => Current = this;

    public static Application Current { get; set; }

    public Page MainPage
    {
        get => mainPage;
        // A null page is accepted here and clears the main page; Xamarin.Forms throws
        // ArgumentNullException.
        set => NavigationImpl.Change(() =>
        {
            if (mainPage != null)
                mainPage.Parent = null;
            mainPage = value;
            if (value != null)
                value.Parent = this;
            OnPropertyChanged(nameof(MainPage));
            return value;
        });
    }

    public ResourceDictionary Resources { get => resources ??= new ResourceDictionary(); set => resources = value; }

    internal override IEnumerable<Element> LogicalChildren => new Element[] { mainPage };

    protected virtual void OnStart() { }
    protected virtual void OnSleep() { }
    protected virtual void OnResume() { }

    // The platform (the Android stand-in) tells the application about its life.
    public void SendStart() => OnStart();
    public void SendSleep() => OnSleep();
    public void SendResume() => OnResume();
}

public class Page : VisualElement, IElementConfiguration<Page>
{
    public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page));
    public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Page), default(Thickness));
    public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(Page));
    public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(Page), false);
    INavigation navigation;
    bool appeared;

    public Page() => ToolbarItems = new ElementCollection<ToolbarItem>(this);

    public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
    public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
    public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
    public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
    public IList<ToolbarItem> ToolbarItems { get; }
    internal INavigation PageNavigation => navigation ??= new NavigationImpl(this);
    internal override IEnumerable<Element> LogicalChildren => ToolbarItems;

    public event EventHandler Appearing;
    public event EventHandler Disappearing;

    protected virtual void OnAppearing() { }
    protected virtual void OnDisappearing() { }

    /// <summary>Back: a modal page on top closes; otherwise not handled (the platform leaves the app).</summary>
    protected virtual bool OnBackButtonPressed()
    {
        var app = Application.Current;
        if (app == null || app.ModalPages.Count == 0 || app.ModalPages[app.ModalPages.Count - 1] != this)
            return false;
        PageNavigation.PopModalAsync();
        return true;
    }

    public bool SendBackButtonPressed() => OnBackButtonPressed();

    public void SendAppearing()
    {
        if (appeared)
            return;
        appeared = true;
        OnAppearing();
        Appearing?.Invoke(this, EventArgs.Empty);
        (this as NavigationPage)?.CurrentPage?.SendAppearing();
    }

    public void SendDisappearing()
    {
        if (!appeared)
            return;
        appeared = false;
        (this as NavigationPage)?.CurrentPage?.SendDisappearing();
        OnDisappearing();
        Disappearing?.Invoke(this, EventArgs.Empty);
    }

    public IPlatformElementConfiguration<T, Page> On<T>() where T : IConfigPlatform => new PlatformElementConfiguration<T, Page>(this);
}

[ContentProperty(nameof(Content))]
public class ContentPage : Page
{
    public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage),
        propertyChanged: (b, o, n) => Layout.Reparent(b, o, n));

    public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Append(Content);
}

public class NavigationPage : Page
{
    public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);
    public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(NavigationPage), true);
    public static readonly BindableProperty BackButtonTitleProperty = BindableProperty.CreateAttached("BackButtonTitle", typeof(string), typeof(NavigationPage));
    public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(NavigationPage), Color.Default);
    public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(NavigationPage), Color.Default);
    internal readonly List<Page> Pages = new List<Page>();

    public NavigationPage() { }
    public NavigationPage(Page root) => Insert(Pages.Count, root);

    public static bool GetHasNavigationBar(BindableObject page) => (bool)page.GetValue(HasNavigationBarProperty);
    public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);
    public static bool GetHasBackButton(Page page) => (bool)page.GetValue(HasBackButtonProperty);
    public static void SetHasBackButton(Page page, bool value) => page.SetValue(HasBackButtonProperty, value);
    public static string GetBackButtonTitle(BindableObject page) => (string)page.GetValue(BackButtonTitleProperty);
    public static void SetBackButtonTitle(BindableObject page, string value) => page.SetValue(BackButtonTitleProperty, value);

    public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
    public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }
    public Page RootPage => Pages.FirstOrDefault();
    public Page CurrentPage => Pages.LastOrDefault();
    internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(Pages);

    public Task PushAsync(Page page) => Navigation.PushAsync(page);
    public Task PushAsync(Page page, bool animated) => Navigation.PushAsync(page);
    public Task<Page> PopAsync() => Navigation.PopAsync();
    public Task<Page> PopAsync(bool animated) => Navigation.PopAsync();
    public Task PopToRootAsync() => Navigation.PopToRootAsync();
    public Task PopToRootAsync(bool animated) => Navigation.PopToRootAsync();

    internal void Insert(int index, Page page)
    {
        Pages.Insert(index, page);
        page.Parent = this;
        OnPropertyChanged(nameof(CurrentPage));
    }

    internal void Remove(Page page)
    {
        Pages.Remove(page);
        page.Parent = null;
        OnPropertyChanged(nameof(CurrentPage));
    }

    protected override bool OnBackButtonPressed()
    {
        if (CurrentPage?.SendBackButtonPressed() == true)
            return true;
        if (Pages.Count > 1)
        {
            PopAsync();
            return true;
        }
        return base.OnBackButtonPressed();
    }
}

public interface INavigation
{
    IReadOnlyList<Page> NavigationStack { get; }
    IReadOnlyList<Page> ModalStack { get; }
    Task PushAsync(Page page);
    Task PushAsync(Page page, bool animated);
    Task<Page> PopAsync();
    Task<Page> PopAsync(bool animated);
    Task PopToRootAsync();
    Task PopToRootAsync(bool animated);
    Task PushModalAsync(Page page);
    Task PushModalAsync(Page page, bool animated);
    Task<Page> PopModalAsync();
    Task<Page> PopModalAsync(bool animated);
    void RemovePage(Page page);
    void InsertPageBefore(Page page, Page before);
}

/// <summary>A page's navigation: the stack of its NavigationPage and the application's modal stack.</summary>
sealed class NavigationImpl : INavigation
{
    readonly Page owner;
    internal NavigationImpl(Page owner) => this.owner = owner;

    NavigationPage Nav => owner as NavigationPage ?? owner.Parent as NavigationPage;
    static List<Page> Modals => Application.Current?.ModalPages ?? new List<Page>();

    NavigationPage RequireNav() => Nav ?? throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");

    public IReadOnlyList<Page> NavigationStack => Nav?.Pages.ToList() ?? new List<Page> { owner };
    public IReadOnlyList<Page> ModalStack => Modals.ToList();

    /// <summary>
    /// A page already on the stack is added again here; Xamarin.Forms returns without pushing it.
    /// </summary>
    public Task PushAsync(Page page) => Done(Change(() => { var n = RequireNav(); n.Insert(n.Pages.Count, page); return page; }));
    public Task PushAsync(Page page, bool animated) => PushAsync(page);

    public Task<Page> PopAsync() => Done(Change(() =>
    {
        var n = RequireNav();
        if (n.Pages.Count < 2)
            return null;
        var top = n.CurrentPage;
        n.Remove(top);
        return top;
    }));

    public Task<Page> PopAsync(bool animated) => PopAsync();

    public Task PopToRootAsync() => Done(Change(() =>
    {
        var n = RequireNav();
        while (n.Pages.Count > 1)
            n.Remove(n.CurrentPage);
        return n.RootPage;
    }));

    public Task PopToRootAsync(bool animated) => PopToRootAsync();

    public Task PushModalAsync(Page page) => Done(Change(() =>
    {
        Modals.Add(page);
        page.Parent = Application.Current;
        return page;
    }));

    public Task PushModalAsync(Page page, bool animated) => PushModalAsync(page);

    public Task<Page> PopModalAsync() => Done(Change(() =>
    {
        var modals = Modals;
        // An empty modal stack gives a null page here; Xamarin.Forms throws
        // InvalidOperationException.
        if (modals.Count == 0)
            return null;
        var top = modals[modals.Count - 1];
        modals.RemoveAt(modals.Count - 1);
        top.Parent = null;
        return top;
    }));

    public Task<Page> PopModalAsync(bool animated) => PopModalAsync();

    /// <summary>
    /// A page that is not on the stack raises no error here and still has its Parent cleared;
    /// Xamarin.Forms throws ArgumentException for it.
    /// </summary>
    public void RemovePage(Page page) => Change(() => { RequireNav().Remove(page); return page; });

    public void InsertPageBefore(Page page, Page before)
    {
        var n = RequireNav();
        // Here a before page that is not on the stack puts the page first, and a page already on
        // the stack is added again; Xamarin.Forms throws ArgumentException in both cases.
        n.Insert(Math.Max(0, n.Pages.IndexOf(before)), page);
    }

    /// <summary>
    /// Every navigation task is already complete when it is returned here; in Xamarin.Forms it
    /// completes once the platform has carried out the change.
    /// </summary>
    static Task<T> Done<T>(T value) => Task.FromResult(value);

    static Page Top()
    {
        var app = Application.Current;
        return app == null ? null : app.ModalPages.Count > 0 ? app.ModalPages[app.ModalPages.Count - 1] : app.MainPage;
    }

    static Page Leaf(Page page) => page is NavigationPage n ? Leaf(n.CurrentPage) : page;

    /// <summary>Runs a change of the stacks; the page no longer on screen disappears and the one now on screen appears.</summary>
    internal static T Change<T>(Func<T> change)
    {
        var top = Top();
        var leaf = Leaf(top);
        var result = change();
        var newTop = Top();
        var newLeaf = Leaf(newTop);
        if (newTop != top)
        {
            top?.SendDisappearing();
            newTop?.SendAppearing();
        }
        else if (newLeaf != leaf)
        {
            leaf?.SendDisappearing();
            newLeaf?.SendAppearing();
        }
        return result;
    }
}

public interface IConfigPlatform { }

public interface IPlatformElementConfiguration<out TPlatform, out TElement> where TPlatform : IConfigPlatform where TElement : Element
{
    TElement Element { get; }
}

public interface IElementConfiguration<out TElement> where TElement : Element
{
    IPlatformElementConfiguration<T, TElement> On<T>() where T : IConfigPlatform;
}

sealed class PlatformElementConfiguration<TPlatform, TElement> : IPlatformElementConfiguration<TPlatform, TElement>
    where TPlatform : IConfigPlatform where TElement : Element
{
    internal PlatformElementConfiguration(TElement element) => Element = element;
    public TElement Element { get; }
}
