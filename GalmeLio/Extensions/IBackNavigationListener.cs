/*
 * Implemented by a view model that must be told, after PopToRootAsync, which view model type
 * returned to it and with what data.
 */
using System;

namespace GalmeLio.Extensions
{
    public interface IBackNavigationListener
    {
        void BackNavigationHandler(Type fromViewModelType, object data);
    }
}
