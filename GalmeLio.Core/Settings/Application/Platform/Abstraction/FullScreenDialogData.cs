/*
 * Holds the content of a full-screen dialog: an image and info text, plus a main button and an
 * optional secondary button, each given as display text paired with a synchronous Action.
 */
using System;

namespace GalmeLio.Core.Settings.Application.Platform.Abstraction
{
    public class FullScreenDialogData
    {
        public string Image { get; set; }

        public string Info { get; set; }

        public string MainButtonText { get; set; }

        public Action MainButtonAction { get; set; }

        public string SecondaryButtonText { get; set; }

        public Action SecondaryButtonAction { get; set; }

        /// <summary>
        /// When only the main button is given, the secondary text and action default to null.
        /// </summary>
        public FullScreenDialogData(string image, string info, string mainButtonText, Action mainButtonAction, string secondaryButtonText = null, Action secondaryButtonAction = null)
        {
            Image = image;
            Info = info;
            MainButtonText = mainButtonText;
            MainButtonAction = mainButtonAction;
            SecondaryButtonText = secondaryButtonText;
            SecondaryButtonAction = secondaryButtonAction;
        }
    }
}
