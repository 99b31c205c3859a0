// Stand-in for Xamarin.Forms.Platform.Android's platform and FormsAppCompatActivity: when the UI thread
// is idle, the elements on screen that have none get their renderer (the exported one, else a built-in
// one where they carry effects), whose OnElementChanged runs, and their effects are attached.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.App;
using Android.OS;
using Android.StandIn;
using Rg.Plugins.Popup.Services;
using AView = Android.Views.View;
using Context = Android.Content.Context;
using ViewGroup = Android.Views.ViewGroup;

namespace Xamarin.Forms.Platform.Android;

/// <summary>
/// Renderers are made on each idle frame rather than through layout. An element gets one only when
/// an exported renderer names its type or a base type, or else when it carries effects, whereas
/// Xamarin.Forms gives every element a renderer and falls back to a default one.
/// </summary>
public static class Platform
{
    static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
    static Dictionary<Type, Type> exported;

    public static IVisualElementRenderer GetRenderer(VisualElement element) => renderers.TryGetValue(element, out var r) ? r : null;

    /// <summary>The pages on screen, bottom to top: the main page, the modal pages, the popups.</summary>
    public static IEnumerable<Page> VisiblePages()
    {
        var main = Application.Current?.MainPage;
        if (main == null) return Enumerable.Empty<Page>();
        return new[] { main }.Concat(main.Navigation.ModalStack).Select(Leaf).Concat(PopupNavigation.PopupStack);
    }

    static Page Leaf(Page page) => page is NavigationPage navigation ? Leaf(navigation.CurrentPage) : page;

    public static void Render(Context context)
    {
        foreach (var element in VisiblePages().SelectMany(p => p.Descendants()).OfType<VisualElement>().ToList())
            if (!renderers.TryGetValue(element, out _))
                Render(element, context);
    }

    static void Render(VisualElement element, Context context)
    {
        var type = RendererType(element.GetType()) ?? (element.Effects.Count == 0 ? null : DefaultRendererType(element));
        if (type == null) return;
        var renderer = (IVisualElementRenderer)Activator.CreateInstance(type, context);
        renderers.Add(element, renderer);
        renderer.SetElement(element);
        foreach (var effect in element.Effects)
        {
            if ((effect as RoutingEffect)?.Inner is PlatformEffect platformEffect)
            {
                platformEffect.Container = (ViewGroup)renderer;
                platformEffect.Control = renderer.NativeView;
            }
            effect.SendAttached();
        }
    }

    static Type RendererType(Type elementType)
    {
        exported ??= AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetCustomAttributes(typeof(ExportRendererAttribute), false))
            .Cast<ExportRendererAttribute>().GroupBy(a => a.Handler).ToDictionary(g => g.Key, g => g.Last().Target);
        for (var t = elementType; t != null; t = t.BaseType)
            if (exported.TryGetValue(t, out var renderer)) return renderer;
        return null;
    }

    static Type DefaultRendererType(VisualElement element) =>
        element is Label ? typeof(LabelRenderer) : element is Button ? typeof(ButtonRenderer) : element is Entry ? typeof(EntryRenderer)
        : element is Image ? typeof(ImageRenderer) : element is View ? typeof(ViewRenderer) : null;
}

/// <summary>The Forms activity: loads the application, tells it its life (start, sleep, resume) and the back key.</summary>
public class FormsAppCompatActivity : Activity
{
    Application application;
    bool started;

    protected void LoadApplication(Application application)
    {
        this.application = Application.Current = application;
        AndroidDevice.Frame += () => Platform.Render(this);
    }

    protected override void OnStart()
    {
        base.OnStart();
        if (started) application?.SendResume();
        else application?.SendStart();
        started = true;
    }

    protected override void OnStop()
    {
        base.OnStop();
        application?.SendSleep();
    }

    public override void OnBackPressed()
    {
        var main = application?.MainPage;
        if (PopupNavigation.PopupStack.Any()) PopupNavigation.PopAsync();
        else if ((main?.Navigation.ModalStack.LastOrDefault() ?? main)?.SendBackButtonPressed() != true) base.OnBackPressed();
    }
}
