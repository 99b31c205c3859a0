using System;
using GalmeLio.Core.Services.Localization.Abstractions;
using MvvmCross;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalmeLio.Core.Extensions
{
    /// <summary>XAML's {loc:Resource Text=Key}: the localized string of the key.</summary>
    [ContentProperty(nameof(Text))]
    public class ResourceExtension : IMarkupExtension<string>
    {
        /// <summary>
        /// The key. Because it is the content property, XAML can give it without writing "Text=".
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// A null key returns null without touching the container. The service is resolved on every
        /// call, so it must be registered before any XAML using this extension loads.
        /// </summary>
        public string ProvideValue(IServiceProvider serviceProvider) =>
            Text == null ? null : Mvx.IoCProvider.Resolve<ILocalizationService>().GetString(Text);

        /// <summary>
        /// The non-generic interface that the XAML loader calls.
        /// </summary>
        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }
}
