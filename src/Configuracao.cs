namespace Mobile
{
    public static class Configuracao
    {
        // App Center's secret; the project has no real one, so it is the all-zero GUID.
        private const string CHAVE_APP_CENTER = "android=00000000-0000-0000-0000-000000000000";

        public static string ChaveAppCenter() => CHAVE_APP_CENTER;
    }
}
