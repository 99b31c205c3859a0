/*
 * Code-behind that loads its XAML and forwards item taps to the view model's selection command.
 */
using GalmeLio.ViewModels.Login;
using MvvmCross.Forms.Presenters.Attributes;
using System;
using Xamarin.Forms;

namespace GalmeLio.Screens.Login
{
    [MvxContentPagePresentation(WrapInNavigationPage = true, NoHistory = true)]
    public partial class SelectPeriodPage : BaseContentPage<SelectPeriodViewModel>
    {
        public SelectPeriodPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The tapped element's BindingContext, the item it was rendered for, becomes the command
        /// parameter.
        /// </summary>
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            ViewModel.PeriodSelectedCommand.Execute((sender as BindableObject).BindingContext);
        }
    }
}
