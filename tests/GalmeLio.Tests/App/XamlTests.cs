/*
 * Builds every XAML-backed page and view through the app's IoC container, checks that an outline
 * activity button gets its white background back when it is re-enabled, and checks through the
 * host that bindings carry values from the view to the view model and back. TestApp resets the
 * device, and in most tests starts the app in-process first, so that Application.Current and the
 * container exist.
 */
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xunit;

namespace GalmeLio.Tests.App
{
    public class XamlTests
    {
        [Fact]
        public void Every_page_and_view_of_the_app_builds_from_its_xaml()
        {
            TestApp.FreshDevice();
            TestApp.RunHere();
            // Only concrete, non-generic Element types that carry the private static __Xaml field
            // are counted, and the App class is left out.
            var withXaml = typeof(GalmeLio.App).Assembly.GetTypes()
                .Where(t => !t.IsAbstract && !t.ContainsGenericParameters && t.IsSubclassOf(typeof(Element))
                    && t.GetField("__Xaml", BindingFlags.NonPublic | BindingFlags.Static) != null && t != typeof(GalmeLio.App))
                .ToList();

            // The count is pinned at 25, so adding or removing a XAML type fails here until the
            // number is changed.
            Assert.Equal(25, withXaml.Count);
            foreach (var type in withXaml)
            {
                // IoCConstruct resolves constructor dependencies; a type whose XAML did not load
                // would have no child elements.
                var element = (Element)MvvmCross.Mvx.IoCProvider.IoCConstruct(type);
                // A ViewCell holds its content in View rather than as child elements, so a
                // non-null View also passes.
                Assert.True(element.ChildElements().Any() || element is ViewCell { View: not null }, type.Name + " is empty");
            }
        }

        [Fact]
        public void An_outline_activity_button_enabled_again_keeps_its_white_background()
        {
            TestApp.FreshDevice();
            TestApp.RunHere();
            var view = new GalmeLio.Views.ActivityButtonView { IsFilled = false, IsEnabled = false };

            view.IsEnabled = true;

            Assert.Equal(Color.White, view.FindByName<Button>("button").BackgroundColor);
        }

        [Fact]
        public void Bindings_carry_values_both_ways()
        {
            TestApp.FreshDevice();

            // Typing all three fields must reach the view model for the login button to lose its
            // "(disabled)" suffix, and the version label shows a value flowing back to the view;
            // carriage returns are stripped so the line-ending style does not matter.
            var screen = TestApp.LastScreen(TestApp.Run("type LoginEntry jdupont", "type PasswordEntry galme2024", "type PlateEntry AB-123-CD"));

            Assert.Contains("button LoginButton: Login\n", screen.Replace("\r", ""));
            Assert.Contains("label: v 1.0.0", screen);
        }
    }
}
