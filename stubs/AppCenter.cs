// Stand-in for App Center: it sends nothing and writes what it is given to standard output.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public enum LogLevel { Verbose }

    public static class AppCenter
    {
        public static LogLevel LogLevel { get; set; }

        public static void Start(string appSecret, params Type[] services) =>
            Console.WriteLine($"AppCenter.Start {appSecret}: {string.Join(", ", services.Select(s => s.Name))}");
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics { }
}

namespace Microsoft.AppCenter.Crashes
{
    public class Crashes
    {
        /// <summary>
        /// A null properties argument throws here, while App Center accepts it as optional.
        /// </summary>
        public static void TrackError(Exception exception, IDictionary<string, string> properties) =>
            Console.WriteLine($"Crashes.TrackError {exception?.Message} {string.Join(", ", properties.Select(p => p.Key + "=" + p.Value))}");
    }
}
