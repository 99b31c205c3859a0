/*
 * Code-behind for the ticket-info screen; it only loads its compiled XAML onto the shared base
 * page.
 */
using GalmeLio.ViewModels.Trips;
using Xamarin.Forms.Xaml;

namespace GalmeLio.Screens.Trips
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TicketInfoPage : BaseContentPage<TicketInfoViewModel>
    {
        public TicketInfoPage()
        {
            InitializeComponent();
        }
    }
}
