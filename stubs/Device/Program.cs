// Stand-in for the device's launcher: loads the app and starts the activity that its launch intent names.
using Android.App;
using System.Reflection;

Assembly.Load("Mobile");
var contexto = Application.Context;
contexto.StartActivity(contexto.PackageManager.GetLaunchIntentForPackage(contexto.PackageName));
