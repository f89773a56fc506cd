/*
 * Android launcher activity that starts App Center analytics and crash reporting and hooks three
 * global exception sources. Any unhandled error relaunches the app and is logged through
 * Monitoramento. It also records the screen size in density-independent units on App, then
 * initializes Xamarin.Forms and loads the shared App with a Prism platform initializer. The Play
 * services check and the notification channel come before the Forms app loads. OnDestroy detaches
 * the handlers that OnCreate attached.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Mobile;
using Mobile.Helpers;
using Mobile.Views;
using Prism;
using Prism.Ioc;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Mobile.Droid
{
    [Activity(Label = "e-Cidadão Saúde", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/MainTheme.Splash", Icon = "@drawable/icon", MainLauncher = true)]
    public class MainActivity : FormsAppCompatActivity
    {
        // campos estáticos
        internal static readonly String NOTIFICATION_CHANNEL_ID = "ecidadao_notification_channel";
        internal static readonly int NOTIFICATION_ID = 1992;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Verbose logging is set before Start so it covers the SDK's own startup output.
            AppCenter.LogLevel = LogLevel.Verbose;
            AppCenter.Start(
                Configuracao.ChaveAppCenter(),
                typeof(Analytics),
                typeof(Crashes)
                );


            // These events are static, so subscribing keeps this activity reachable until
            // OnDestroy removes the handlers; each handler relaunches the app first and then logs.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
            TaskScheduler.UnobservedTaskException += TaskSchedulerOnUnobservedTaskException;
            AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironmentOnUnhandledException;

            ToolbarResource = Resource.Layout.toolbar;
            TabLayoutResource = Resource.Layout.tabs;
            var metrics = Resources.DisplayMetrics;
            // Dividing by density turns raw pixels into dp; the density itself is stored too, so
            // shared code has both units.
            App.DisplayScreenWidth = ConvertPixelsToDp(metrics.WidthPixels);
            App.DisplayScreenHeight = ConvertPixelsToDp(metrics.HeightPixels);
            App.DisplayScaleFactor = Resources.DisplayMetrics.Density;

            // The flag has to be set before Forms.Init to take effect.
            global::Xamarin.Forms.Forms.SetFlags("FastRenderers_Experimental");
            Xamarin.Forms.Forms.Init(this, bundle);
            NotificationIsPlayServicesAvailable();
            NotificationCreateChannel();
            LoadApplication(new App(new AndroidInitializer()));
        }

        /// <summary>
        /// Relaunches the package's own launch intent with ClearTop, which clears any activities
        /// above an existing instance of it in the task, then logs the exception labelled with this
        /// handler's name.
        /// </summary>
        private void AndroidEnvironmentOnUnhandledException(object sender, RaiseThrowableEventArgs args)
        {
            var context = this.ApplicationContext;
            var intent = context.PackageManager.GetLaunchIntentForPackage(context.PackageName);
            intent.AddFlags(ActivityFlags.ClearTop);
            StartActivity(intent);
            Monitoramento.CrashLog(args.Exception, "AndroidEnvironmentOnUnhandledException");
        }

        /// <summary>
        /// Same relaunch-then-log sequence for exceptions of faulted tasks that were never awaited
        /// or observed.
        /// </summary>
        private void TaskSchedulerOnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs args)
        {
            var context = this.ApplicationContext;
            var intent = context.PackageManager.GetLaunchIntentForPackage(context.PackageName);
            intent.AddFlags(ActivityFlags.ClearTop);
            StartActivity(intent);
            Monitoramento.CrashLog(args.Exception, "TaskSchedulerOnUnobservedTaskException");
        }

        /// <summary>
        /// Breaks into an attached debugger when there is an exception object, then relaunches and
        /// logs; the object is cast with as, so a non-Exception payload reaches CrashLog as null,
        /// with its text kept only in the message.
        /// </summary>
        private void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            if (args.ExceptionObject != null)
            {
                System.Diagnostics.Debugger.Break();
            }
            var context = this.ApplicationContext;
            var intent = context.PackageManager.GetLaunchIntentForPackage(context.PackageName);
            intent.AddFlags(ActivityFlags.ClearTop);
            StartActivity(intent);
            var msg = "CurrentDomainOnUnhandledException: sender=" + sender.ToString() + " exArgs.ExceptionObject=" + args.ExceptionObject.ToString();
            Monitoramento.CrashLog(args.ExceptionObject as Exception, msg);
        }

        /// <summary>
        /// Truncates toward zero, e.g. 1080 px at density 2.625 gives 411.43 and returns 411.
        /// </summary>
        private Int32 ConvertPixelsToDp(float pixelValue)
        {
            return (int)(pixelValue / Resources.DisplayMetrics.Density);
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
        }

        public void OnActivityDestroyed(Activity activity)
        {
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        public void OnActivityStarted(Activity activity)
        {
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
        }

        /// <summary>
        /// Removes exactly the three handlers added in OnCreate, so a recreated activity does not
        /// leave the old instance's handlers attached.
        /// </summary>
        protected override void OnDestroy()
        {
            AppDomain.CurrentDomain.UnhandledException -= CurrentDomainOnUnhandledException;
            TaskScheduler.UnobservedTaskException -= TaskSchedulerOnUnobservedTaskException;
            AndroidEnvironment.UnhandledExceptionRaiser -= AndroidEnvironmentOnUnhandledException;
            base.OnDestroy();
        }

        /// <summary>
        /// Returns true only on Success; a user-resolvable problem is logged with its error text
        /// and leaves the activity open, while any other failure is logged as an unsupported device
        /// and finishes the activity.
        /// </summary>
        public bool NotificationIsPlayServicesAvailable()
        {
            int resultCode = Android.Gms.Common.GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (resultCode != Android.Gms.Common.ConnectionResult.Success)
            {
                if (Android.Gms.Common.GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                {
                    var msgerr = Android.Gms.Common.GoogleApiAvailability.Instance.GetErrorString(resultCode);
                    Monitoramento.CrashLog(new System.Exception("IsPlayServicesAvailable IsUserResolvableError: " + msgerr), "");
                }
                else
                {
                    Monitoramento.CrashLog(new System.Exception("IsPlayServicesAvailable: dispositivo não suportado"), "");
                    this.Finish();
                }
                return false;
            }
            return true;
        }

        private void NotificationCreateChannel()
        {
            // Código necessário na versão 8 do Android e depois
            // Cada notificação tem de estar em um canal disponível no aparelho
            if ((int)Build.VERSION.SdkInt < 26) return;
            // Running this on every launch does not duplicate the channel, because creating a
            // channel whose ID already exists keeps the existing one.
            var channel = new NotificationChannel(NOTIFICATION_CHANNEL_ID, "FCM Notifications", NotificationImportance.Default)
            {
                Description = "Firebase Cloud Messages appear in this channel"
            };
            var notificationManager = (NotificationManager)GetSystemService(Android.Content.Context.NotificationService);
            notificationManager.CreateNotificationChannel(channel);
        }
    }


    /// <summary>
    /// Prism platform hook passed to App; it registers no Android-specific types.
    /// </summary>
    public class AndroidInitializer : IPlatformInitializer
    {
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Register any platform specific implementations
        }
    }
}
