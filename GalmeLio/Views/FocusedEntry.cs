/*
 * Entry that can remember its cursor position and put it back later, and carries a KeepOpen flag
 * that nothing in this class reads.
 */
using Xamarin.Forms;

namespace GalmeLio.Views
{
    public class FocusedEntry : Entry
    {
        /// <summary>
        /// A value of -1 means no position has been saved.
        /// </summary>
        int savedCursorPosition = -1;
        public static readonly BindableProperty KeepOpenProperty =
            BindableProperty.Create("KeepOpen", typeof(bool), typeof(FocusedEntry), null, BindingMode.TwoWay, null,
                                        null, null, null);

        public bool KeepOpen
        {
            get { return (bool)GetValue(KeepOpenProperty); }
            set
            {
                SetValue(KeepOpenProperty, value);
            }
        }

        public void SaveCursorPosition()
        {
            savedCursorPosition = CursorPosition;
        }

        public void RestoreCursorPosition()
        {
            // With nothing saved, the cursor goes to the end of the text: "abc" gives 3, while
            // null or empty text gives 0.
            CursorPosition = savedCursorPosition != -1 ? savedCursorPosition : string.IsNullOrEmpty(Text) ? 0 : Text.Length; 
        }
    }
}
