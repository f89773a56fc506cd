// Stand-in for the Android device and its APIs, kept in memory: only what the app, launcher and tests use.
using Android.Content;
using Android.Content.PM;
using Android.OS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.App
{
    public class ActivityAttribute : Attribute
    {
        public string Label, Theme, Icon;
        public ScreenOrientation ScreenOrientation;
        public bool MainLauncher;
    }

    public class Activity : Context
    {
        // The running activities, oldest first.
        public static List<Activity> Running { get; } = new List<Activity>();

        public bool IsFinishing { get; private set; }
        public static Resources Resources { get; } = new Resources(new DisplayMetrics());

        protected internal virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnNewIntent(Intent intent) { }

        protected virtual void OnDestroy() { }

        /// <summary>
        /// Here Finish runs OnDestroy at once, inside the call, while Android calls OnDestroy
        /// later, after the activity has stopped.
        /// </summary>
        public void Finish()
        {
            IsFinishing = true;
            Running.Remove(this);
            OnDestroy();
        }
    }

    public static class Application
    {
        public static Context Context { get; } = new Context();
    }

    public record Resources(DisplayMetrics DisplayMetrics);

    public class DisplayMetrics
    {
        /// <summary>
        /// These metrics are fixed here, while a real device reports its own screen; 1080/3 and
        /// 1920/3 give the 360 by 640 dp the tests expect.
        /// </summary>
        public int WidthPixels = 1080, HeightPixels = 1920;
        public float Density = 3f;
    }

    public enum NotificationImportance { Default = 3 }

    public record NotificationChannel(string Id, string Name, NotificationImportance Importance)
    {
        public string Description { get; set; }
    }

    public class NotificationManager
    {
        private readonly Dictionary<string, NotificationChannel> canais = new Dictionary<string, NotificationChannel>();

        public void CreateNotificationChannel(NotificationChannel channel) => canais[channel.Id] = channel;
        public NotificationChannel GetNotificationChannel(string id) => canais.GetValueOrDefault(id);
        public void DeleteNotificationChannel(string id) => canais.Remove(id);
    }
}

namespace Android.Content
{
    using Android.App;

    public class Context
    {
        public const string NotificationService = "notification";
        private static readonly NotificationManager notificacoes = new NotificationManager();

        public Context ApplicationContext => Application.Context;
        public PackageManager PackageManager { get; } = new PackageManager();
        public string PackageName => (string)PackageManager.Manifesto.Attribute("package");

        /// <summary>
        /// Any other name throws here, while Android returns the named service, or null for a name
        /// it does not know.
        /// </summary>
        public object GetSystemService(string name) => name == NotificationService ? notificacoes : throw new NotSupportedException(name);

        // Creates the intent's activity and runs OnCreate; ClearTop first finishes the running ones.
        public void StartActivity(Intent intent)
        {
            if (intent.Flags.HasFlag(ActivityFlags.ClearTop))
                Activity.Running.Where(a => a.GetType() == intent.Component).ToList().ForEach(a => a.Finish());
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            Activity.Running.Add(activity);
            activity.OnCreate(null);
        }
    }

    [Flags]
    public enum ActivityFlags { ClearTop = 0x4000000 }

    public record Intent(Type Component)
    {
        public ActivityFlags Flags { get; private set; }

        public void AddFlags(ActivityFlags flags) => Flags |= flags;
    }

    public interface ISharedPreferences
    {
        ISharedPreferencesEditor Edit();
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        string GetString(string key, string defValue);
    }

    public interface ISharedPreferencesEditor
    {
        void PutInt(string key, int value);
        void PutLong(string key, long value);
        void PutString(string key, string value);
        void Remove(string key);
        void Apply();
    }
}

namespace Android.Content.PM
{
    using Android.App;

    public enum ScreenOrientation { Portrait = 1 }

    public record PackageInfo(string VersionName);

    public class PackageManager
    {
        internal static readonly XElement Manifesto = XElement.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"));

        // The intent for the loaded activity marked MainLauncher.
        public Intent GetLaunchIntentForPackage(string packageName) => new Intent(AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(a => a.GetTypes()).Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));

        /// <summary>
        /// Both arguments are ignored here; the version name is always read from
        /// AndroidManifest.xml next to the running binaries.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, int flags) =>
            new PackageInfo((string)Manifesto.Attribute(XName.Get("versionName", "http://schemas.android.com/apk/res/android")));
    }
}

namespace Android.OS
{
    public class Bundle { }

    public static class Build
    {
        public static class VERSION
        {
            public static int SdkInt { get; set; } = 28;
        }
    }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        private static readonly Dictionary<string, object> valores = new Dictionary<string, object>();

        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => new Preferencias();

        private class Preferencias : ISharedPreferences
        {
            public ISharedPreferencesEditor Edit() => new Editor();
            public int GetInt(string key, int defValue) => Obter(key, defValue);
            public long GetLong(string key, long defValue) => Obter(key, defValue);
            public string GetString(string key, string defValue) => Obter(key, defValue);
            private T Obter<T>(string key, T defValue) => valores.TryGetValue(key, out var valor) ? (T)valor : defValue;
        }

        // Keeps its changes until Apply.
        private class Editor : ISharedPreferencesEditor
        {
            private readonly List<Action> mudancas = new List<Action>();

            public void PutInt(string key, int value) => mudancas.Add(() => valores[key] = value);
            public void PutLong(string key, long value) => mudancas.Add(() => valores[key] = value);
            public void PutString(string key, string value) => mudancas.Add(() => valores[key] = value);
            public void Remove(string key) => mudancas.Add(() => valores.Remove(key));
            /// <summary>
            /// Changes run in call order here, while Android applies an editor's Remove calls
            /// before its Put calls.
            /// </summary>
            public void Apply() => mudancas.ForEach(mudanca => mudanca());
        }
    }
}

namespace Android.Runtime
{
    public record RaiseThrowableEventArgs(Exception Exception);

    public static class AndroidEnvironment
    {
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        // As the runtime does for an exception that reaches Java.
        public static void RaiseThrowable(Exception exception) => UnhandledExceptionRaiser?.Invoke(null, new RaiseThrowableEventArgs(exception));
    }
}
