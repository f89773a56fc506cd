namespace Mobile
{
    public static class Configuracao
    {
        // A placeholder: the project has no real App Center secret.
        public static string ChaveAppCenter() => "android=00000000-0000-0000-0000-000000000000";
    }
}
