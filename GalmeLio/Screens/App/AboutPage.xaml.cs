/*
 * Code-behind that only loads the XAML layout for this page.
 */
using Xamarin.Forms;
using GalmeLio.ViewModels.App;

namespace GalmeLio.Screens.App
{
    public partial class AboutPage : BaseContentPage<AboutViewModel>
    {
        public AboutPage()
        {
            InitializeComponent();
        }
    }
}
