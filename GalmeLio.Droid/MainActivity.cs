using System;
using Android.App;
using Android.OS;
using AndroidX.Work;
using GalmeLio.Droid.Services;
using MvvmCross.Forms.Platforms.Android.Views;
using Plugin.CurrentActivity;

namespace GalmeLio.Droid
{
    [Activity(Label = "GalmeLio", MainLauncher = true)]
    public class MainActivity : MvxFormsAppCompatActivity<Setup, CoreApp, App>
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Initialized before base.OnCreate so the current activity is available while setup
            // runs.
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            base.OnCreate(savedInstanceState);

            // Fifteen minutes is the smallest interval WorkManager accepts for periodic work.
            var fetch = PeriodicWorkRequest.Builder.From<BackgroundFetchWorker>(TimeSpan.FromMinutes(15)).Build();
            // Keep leaves an already scheduled job untouched, so each launch does not reset its
            // timer.
            WorkManager.GetInstance(this).EnqueueUniquePeriodicWork(nameof(BackgroundFetchWorker), ExistingPeriodicWorkPolicy.Keep, fetch);
        }
    }
}
