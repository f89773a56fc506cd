/*
 * Reports a handled exception to App Center Crashes and attaches the given message as its one
 * property, under the key mensagem.
 */
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;

namespace Mobile.Helpers
{
    public static class Monitoramento
    {
        public static void CrashLog(Exception exception, string mensagem)
        {
            Crashes.TrackError(exception, new Dictionary<string, string> { { "mensagem", mensagem } });
        }
    }
}
