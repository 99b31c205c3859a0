using System;

namespace GalmeLio.Extenssions
{
    public interface IBackNavigationListener
    {
        void BackNavigationHandler(Type fromViewModelType, object data);
    }
}
