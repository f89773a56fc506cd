/*
 * Android implementation of IParametroProvider that keeps int, long and string values under string
 * keys in the app's default SharedPreferences. It also exposes the app version name, an
 * old-Android check and a process exit. Each write opens an editor, makes one change and calls
 * Apply, which updates memory at once and writes to disk in the background. Reads of a missing key
 * return the matching NaoEncontrado value.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Mobile.Helpers;
using System;
using System.Collections.Generic;
using System.Text;

namespace Mobile.Interfaces
{
    public class ParametroProvider : IParametroProvider
    {
        /// <summary>
        /// Defaults returned by the Obter methods for absent keys, so a stored value equal to one
        /// of them looks the same as a missing key.
        /// </summary>
        public int NaoEncontradoInt => -1999777999;
        public long NaoEncontradoLong => -999999777999;
        public string NaoEncontradoStr => "_nao_cadastrado_";

        // referências:
        // https://developer.android.com/training/data-storage/shared-preferences
        // https://stackoverflow.com/questions/44197337/amarin-forms-how-do-i-persist-key-value-pairs-locally

        public string AppVersion
        {
            get
            {
                Context context = Application.Context;
                // A null VersionName becomes an empty string.
                return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName ?? "";
            }
        }

        public bool AndroidIncompativel => ((int)Build.VERSION.SdkInt < 19);

        /// <summary>
        /// Ends the whole process at once with exit code 0.
        /// </summary>
        public void AndroidFecharApp() => System.Environment.Exit(0);

        public void Armazenar(string chave, int valor)
        {
            var config = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            ISharedPreferencesEditor editor = config.Edit();
            editor.PutInt(chave, valor);
            editor.Apply();
        }

        public void Armazenar(string chave, long valor)
        {
            var config = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            ISharedPreferencesEditor editor = config.Edit();
            editor.PutLong(chave, valor);
            editor.Apply();
        }

        public void Armazenar(string chave, string valor)
        {
            var config = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            ISharedPreferencesEditor editor = config.Edit();
            editor.PutString(chave, valor);
            editor.Apply();
        }

        public void Deletar(string chave)
        {
            var config = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            ISharedPreferencesEditor editor = config.Edit();
            editor.Remove(chave);
            editor.Apply();
        }

        /// <summary>
        /// Read a key with the type it was stored with; SharedPreferences throws if, say, a string
        /// entry is read with GetInt.
        /// </summary>
        public int ObterInt(string chave)
        {
            var config = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            return config.GetInt(chave, NaoEncontradoInt);
        }

        public long ObterLong(string chave)
        {
            var config = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            return config.GetLong(chave, NaoEncontradoLong);
        }

        public string ObterString(string chave)
        {
            var config = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
            return config.GetString(chave, NaoEncontradoStr);
        }
    }
}
