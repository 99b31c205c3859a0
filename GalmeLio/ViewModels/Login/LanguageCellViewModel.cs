/*
 * Represents one supported language as a selectable list cell. Names and icon are copied once from
 * a Language model, and only IsSelected raises change notifications, so later edits to the other
 * properties do not refresh bound views.
 */
using GalmeLio.Core.Models.Localization;
using MvvmCross.Commands;

namespace GalmeLio.ViewModels.Login
{
    public class LanguageCellViewModel : BaseViewModel
    {
        #region FIELDS

        private bool _isSelected = false;
        #endregion

        #region PROPERTIES

        public string FullName { get; set; }

        public string ShortName { get; set; }

        public string Icon { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }

        #endregion

        #region CONSTRUCTOR

        public LanguageCellViewModel() { }

        public LanguageCellViewModel(Language language)
        {
            FullName = language.FullName;
            ShortName = language.ShortName;
            Icon = language.Icon;
        }

        #endregion
    }
}
