// Stand-in for Xamarin.Forms.Platform.Android's renderers: the renderer bases that
// GalmeLio.Droid derives from (ViewRenderer, EntryRenderer, ButtonRenderer, ImageRenderer), PlatformEffect,
// ToAndroid() and GetFragmentManager().
using System;
using System.ComponentModel;
using AButton = Android.Widget.Button;
using AColor = Android.Graphics.Color;
using AView = Android.Views.View;
using Context = Android.Content.Context;
using EditText = Android.Widget.EditText;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;
using ImageView = Android.Widget.ImageView;
using TextView = Android.Widget.TextView;
using ViewGroup = Android.Views.ViewGroup;

namespace Xamarin.Forms.Platform.Android;

/// <summary>
/// These renderer bases keep the element, follow its property changes and hold a native control,
/// but unlike Xamarin.Forms they measure, lay out and draw nothing.
/// </summary>
public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
{
    public ElementChangedEventArgs(TElement oldElement, TElement newElement)
    {
        OldElement = oldElement;
        NewElement = newElement;
    }

    public TElement OldElement { get; }
    public TElement NewElement { get; }
}

public interface IVisualElementRenderer
{
    VisualElement Element { get; }
    /// <summary>The native view that shows the element (the effects' Control).</summary>
    AView NativeView { get; }
    void SetElement(VisualElement element);
}

public abstract class VisualElementRenderer<TElement> : ViewGroup, IVisualElementRenderer where TElement : VisualElement
{
    protected VisualElementRenderer(Context context) : base(context) { }

    public TElement Element { get; private set; }
    VisualElement IVisualElementRenderer.Element => Element;
    public virtual AView NativeView => this;

    public void SetElement(VisualElement element)
    {
        var old = Element;
        if (old != null) old.PropertyChanged -= OnElementPropertyChanged;
        Element = (TElement)element;
        if (Element != null) Element.PropertyChanged += OnElementPropertyChanged;
        OnElementChanged(new ElementChangedEventArgs<TElement>(old, Element));
    }

    protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
    protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }
}

public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
{
    protected ViewRenderer(Context context) : base(context) { }

    public TNativeView Control { get; private set; }
    public override AView NativeView => (AView)Control ?? this;

    protected virtual TNativeView CreateNativeControl() => null;

    protected void SetNativeControl(TNativeView control)
    {
        Control = control;
        AddView(control);
    }
}

/// <summary>The built-in renderers: they make their native control when they get an element.</summary>
public abstract class NativeControlRenderer<TView, TNativeView> : ViewRenderer<TView, TNativeView> where TView : View where TNativeView : AView
{
    protected NativeControlRenderer(Context context) : base(context) { }

    protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
    {
        if (e.NewElement != null && Control == null)
            SetNativeControl(CreateNativeControl());
        base.OnElementChanged(e);
    }
}

public class ViewRenderer : NativeControlRenderer<View, AView>
{
    public ViewRenderer(Context context) : base(context) { }
    protected override AView CreateNativeControl() => new AView(Context);
}

public class LabelRenderer : NativeControlRenderer<Label, TextView>
{
    public LabelRenderer(Context context) : base(context) { }
    protected override TextView CreateNativeControl() => new TextView(Context);
}

public class EntryRenderer : NativeControlRenderer<Entry, EditText>
{
    public EntryRenderer(Context context) : base(context) { }
    protected override EditText CreateNativeControl() => new EditText(Context);
}

public class ButtonRenderer : NativeControlRenderer<Button, AButton>
{
    public ButtonRenderer(Context context) : base(context) { }
    protected override AButton CreateNativeControl() => new AButton(Context);
}

public class ImageRenderer : NativeControlRenderer<Image, ImageView>
{
    public ImageRenderer(Context context) : base(context) { }
    protected override ImageView CreateNativeControl() => new ImageView(Context);
}

public abstract class PlatformEffect : PlatformEffect<ViewGroup, AView> { }

public static class ColorExtensions
{
    public static AColor ToAndroid(this Color self) =>
        new AColor((int)(self.R * 255), (int)(self.G * 255), (int)(self.B * 255), (int)(self.A * 255));
}

public static class ContextExtensions
{
    /// <summary>
    /// This gives a new, empty FragmentManager on each call, unlike Xamarin.Forms, which returns
    /// the support fragment manager of the activity behind the context.
    /// </summary>
    public static FragmentManager GetFragmentManager(this Context context) => new FragmentManager();
}
