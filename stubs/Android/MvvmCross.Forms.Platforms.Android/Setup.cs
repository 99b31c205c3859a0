// Stand-in for MvvmCross.Forms.Platforms.Android: MvxFormsAndroidSetup (logging, then the Forms setup order
// of MvvmCross.Forms.Core.MvxFormsSetup) and the Forms activity that runs it and starts the app.
using Android.OS;
using Android.StandIn;
using Microsoft.Extensions.Logging;
using MvvmCross.Forms.Core;
using MvvmCross.ViewModels;
using Xamarin.Forms.Platform.Android;

namespace MvvmCross.Forms.Platforms.Android.Core
{
    public abstract class MvxFormsAndroidSetup : MvxFormsSetup
    {
        protected virtual ILoggerFactory CreateLogFactory() => null;
        protected virtual ILoggerProvider CreateLogProvider() => null;

        public override void Initialize()
        {
            var factory = CreateLogFactory();
            var provider = CreateLogProvider();
            if (factory != null) Mvx.IoCProvider.RegisterSingleton(factory);
            if (provider != null) Mvx.IoCProvider.RegisterSingleton(provider);
            base.Initialize();
        }
    }
}

namespace MvvmCross.Forms.Platforms.Android.Views
{
    public class MvxFormsAppCompatActivity<TSetup, TApplication, TFormsApplication> : FormsAppCompatActivity
        where TSetup : Core.MvxFormsAndroidSetup, new()
        where TApplication : class, IMvxApplication
        where TFormsApplication : Xamarin.Forms.Application
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Each OnCreate builds and initializes a new setup here, whereas MvvmCross runs its
            // setup once per process through a setup singleton.
            var setup = new TSetup();
            setup.Initialize();
            LoadApplication(setup.FormsApplication);
            setup.StartAsync().ContinueWith(t => System.Console.Error.WriteLine("[crash] app start: " + t.Exception),
                System.Threading.Tasks.TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
