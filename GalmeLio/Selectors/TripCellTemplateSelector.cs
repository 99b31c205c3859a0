/*
 * Chooses the list cell template for each trip: trips whose status includes the Past flag get the
 * past-trip template, and all others get the future-trip template.
 */
using GalmeLio.Core.Models.Trips;
using Xamarin.Forms;

namespace GalmeLio.Selectors
{
    public class TripCellTemplateSelector : DataTemplateSelector
    {
        public DataTemplate FutureTripCellTemplate { get; set; }
        public DataTemplate PastTripCellTemplate { get; set; }

        /// <summary>
        /// HasFlag matches when the Past bit is set, even if other bits are set too. The cast
        /// throws if the list holds an item that is not a TripModel.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
            => ((TripModel)item).Status.HasFlag(TripStatus.Past)
                ? PastTripCellTemplate
                : FutureTripCellTemplate;
    }
}
