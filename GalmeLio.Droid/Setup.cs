/*
 * MvvmCross setup for the Android app: it creates the shared CoreApp and the Forms App, registers
 * the Android implementations of the platform services, and routes logging through Serilog to the
 * Android log.
 */
using GalmeLio.Core.Services.Beacon;
using GalmeLio.Core.Services.Platform.Abstraction;
using GalmeLio.Core.Services.Trips.Abstraction;
using GalmeLio.Core.Settings.Application.Platform.Abstraction;
using GalmeLio.Droid.Services;
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Forms.Platforms.Android.Core;
using MvvmCross.IoC;
using MvvmCross.ViewModels;
using Serilog;
using Serilog.Extensions.Logging;

namespace GalmeLio.Droid
{
    public class Setup : MvxFormsAndroidSetup
    {
        protected override IMvxApplication CreateApp(IMvxIoCProvider iocProvider)
        {
            return new CoreApp();
        }

        protected override Xamarin.Forms.Application CreateFormsApplication()
        {
            var app = new App();

            // Lazy singletons are built on first resolve and then shared, so the native location
            // service and shared code reach the same LocationService instance.
            Mvx.LazyConstructAndRegisterSingleton<IDialogService, DialogService>();
            Mvx.LazyConstructAndRegisterSingleton<ILocationService, LocationService>();
            Mvx.LazyConstructAndRegisterSingleton<INavigatorService, NavigatorService>();
            Mvx.LazyConstructAndRegisterSingleton<IMarketService, MarketService>();
            Mvx.LazyConstructAndRegisterSingleton<IAppCenterService, AppCenterService>();
            Mvx.LazyConstructAndRegisterSingleton<IDeviceService, DeviceService>();

            return app;
        }

        protected override ILoggerProvider CreateLogProvider()
        {
            return new SerilogLoggerProvider();
        }

        protected override ILoggerFactory CreateLogFactory()
        {
            // Log.Logger is set first because the SerilogLoggerFactory created without a logger
            // writes through this static logger; Debug and above go to logcat.
            Log.Logger = new LoggerConfiguration()
                .MinimumLevel.Debug()
                .WriteTo.AndroidLog()
                .CreateLogger();

            return new SerilogLoggerFactory();
        }
    }
}
