/*
 * Contract for keyed storage of int, long and string values, with reads, writes and deletes. It
 * also gives the app version, an Android compatibility check and a way to close the app.
 */
namespace Mobile.Interfaces
{
    public interface IParametroProvider
    {
        int NaoEncontradoInt { get; }
        long NaoEncontradoLong { get; }
        string NaoEncontradoStr { get; }
        string AppVersion { get; }
        bool AndroidIncompativel { get; }
        void AndroidFecharApp();
        void Armazenar(string chave, int valor);
        void Armazenar(string chave, long valor);
        void Armazenar(string chave, string valor);
        void Deletar(string chave);
        int ObterInt(string chave);
        long ObterLong(string chave);
        string ObterString(string chave);
    }
}
