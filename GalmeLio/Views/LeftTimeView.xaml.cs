/*
 * Shows a remaining TimeSpan in a XAML label as the localized LeftTime prefix followed by a bold
 * hours-and-minutes text, rebuilt each time LeftTime changes.
 */
using GalmeLio.Core.Constants;
using GalmeLio.Core.Resources;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GalmeLio.Views
{
    public partial class LeftTimeView : ContentView
    {
        public static readonly BindableProperty LeftTimeProperty =
                BindableProperty.Create("LeftTime", typeof(TimeSpan), typeof(LeftTimeView), null, BindingMode.TwoWay, null, LeftTimeChanged, null, null);

        public TimeSpan LeftTime
        {
            get { return (TimeSpan)GetValue(LeftTimeProperty); }
            set
            {
                SetValue(LeftTimeProperty, value);
            }
        }

        public LeftTimeView()
        {
            InitializeComponent();
        }

        private static void LeftTimeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            TimeSpan time = (TimeSpan)newValue;

            var hoursStr = string.Empty;
            // Minutes are rounded up, so 1h 20m 30s shows "1h 21min". At 59 minutes the hour is
            // bumped and minutes show as 0, so 0h 59m 10s shows "1h 0min". One second or less
            // shows "0min".
            if (time.Minutes == 59)
                hoursStr += $"{time.Hours + 1}h ";
            else if (time.Hours > 0)
                hoursStr += $"{time.Hours}h ";
            
            // The prefix and the value go in separate spans so that only the value is bold.
            var formattedString = new FormattedString();
            formattedString.Spans.Add(new Span { Text = Localization.LeftTime + " " });
            formattedString.Spans.Add(new Span { Text = $"{hoursStr}{((time.TotalSeconds > 1 && time.Minutes != 59) ? time.Minutes + 1 : 0)}min" , FontAttributes = FontAttributes.Bold});
            ((bindable as LeftTimeView).LeftTimeLabel).FormattedText = formattedString;
        }
    }
}
