/*
 * Tests that launch the app on the in-memory Android device and judge it by standard output and by
 * shared static state. Dispositivo captures Console output afresh for each test and starts the
 * launch activity at a chosen API level.
 */
using Android.App;
using Android.Content;
using Android.Gms.Common;
using Android.OS;
using Android.Runtime;
using Mobile.Droid;
using Mobile.Interfaces;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xunit;
using XApplication = Xamarin.Forms.Application;

// The tests share the device's state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mobile.Tests
{
    // Each test reads what was written to standard output.
    public abstract class Dispositivo
    {
        private readonly StringWriter saida = new StringWriter();

        /// <summary>
        /// xUnit builds a new instance for each test, so Saida holds only that test's output;
        /// because Console is static, the tests must not run in parallel.
        /// </summary>
        protected Dispositivo() => Console.SetOut(saida);

        protected string Saida => saida.ToString();

        // Starts the launch intent's activity, as the launcher does.
        protected static void Lancar(int nivel = 28)
        {
            // The level is set before the start so that OnCreate sees it. It stays set afterwards,
            // so each launch passes its own level.
            Build.VERSION.SdkInt = nivel;
            var contexto = Application.Context;
            contexto.StartActivity(contexto.PackageManager.GetLaunchIntentForPackage(contexto.PackageName));
        }
    }

    public class MainActivityTests : Dispositivo
    {
        [Fact]
        public void LancamentoCarregaAppComTelaEmDpEVersaoDoManifesto()
        {
            Lancar();
            Assert.IsType<App>(XApplication.Current);
            // The device metrics' 1080 by 1920 pixels at density 3 give 1080/3 = 360 and 1920/3 =
            // 640.
            Assert.Equal((360, 640, 3f), (App.DisplayScreenWidth, App.DisplayScreenHeight, App.DisplayScaleFactor));
            Assert.Contains("Versão 1.0", Saida);
        }

        [Fact]
        public void PlayServicesRegistraErroResolvivelEFechaDispositivoNaoSuportado()
        {
            // The activity is created with new, so OnCreate never runs and it is not in Running;
            // only the check is exercised.
            var atividade = new MainActivity();
            // Code 2 is in GoogleApiAvailability's resolvable table, so the check fails and logs
            // the code's name, but the activity stays open.
            GoogleApiAvailability.Instance.Status = 2;
            Assert.False(atividade.NotificationIsPlayServicesAvailable());
            Assert.Contains("IsUserResolvableError: SERVICE_VERSION_UPDATE_REQUIRED", Saida);
            Assert.False(atividade.IsFinishing);

            // Code 18 is not resolvable, so the activity must finish. Status goes back to Success
            // right after, because Instance is shared with later tests.
            GoogleApiAvailability.Instance.Status = 18;
            Assert.False(atividade.NotificationIsPlayServicesAvailable());
            GoogleApiAvailability.Instance.Status = ConnectionResult.Success;
            Assert.Contains("dispositivo não suportado", Saida);
            Assert.True(atividade.IsFinishing);
        }

        [Fact]
        public void CanalDeNotificacaoSoECriadoAPartirDoNivel26()
        {
            const string canal = "ecidadao_notification_channel";
            var notificacoes = (NotificationManager)Application.Context.GetSystemService(Context.NotificationService);
            // The NotificationManager is static, so a channel left by an earlier launch is removed
            // first.
            notificacoes.DeleteNotificationChannel(canal);
            Lancar(25);
            Assert.Null(notificacoes.GetNotificationChannel(canal));
            Lancar(26);
            Assert.Equal("FCM Notifications", notificacoes.GetNotificationChannel(canal).Name);
        }

        [Fact]
        public void FalhaDoAndroidReiniciaAppERegistra()
        {
            Lancar();
            var atividade = Activity.Running.Last();
            var app = XApplication.Current;
            AndroidEnvironment.RaiseThrowable(new Exception("falha no java"));
            Assert.True(atividade.IsFinishing);
            Assert.NotSame(app, Assert.IsType<App>(XApplication.Current));
            Assert.Contains("falha no java mensagem=AndroidEnvironmentOnUnhandledException", Saida);

            // Finished activities have let go of the events.
            AndroidEnvironment.RaiseThrowable(new Exception("outra falha"));
            // Two parts mean the text was logged once, so only the restarted activity's handler
            // ran.
            Assert.Equal(2, Saida.Split("outra falha").Length);
        }

        [Fact]
        public void TarefaNaoObservadaEExcecaoDoDominioReiniciamERegistram()
        {
            Lancar();
            var atividade = Activity.Running.Last();
            Abandonar();
            // Collecting and running finalizers is when the runtime raises UnobservedTaskException
            // for the faulted task that Abandonar dropped.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Assert.True(atividade.IsFinishing);
            Assert.Contains("(tarefa abandonada) mensagem=TaskSchedulerOnUnobservedTaskException", Saida);

            // The runtime ends the process after this handler, so the test calls it itself.
            atividade = Activity.Running.Last();
            // The handler is private, so reflection calls it on the restarted activity with the
            // arguments the runtime would pass.
            var tratador = typeof(MainActivity).GetMethod("CurrentDomainOnUnhandledException", BindingFlags.NonPublic | BindingFlags.Instance);
            // A thrown value that is not an Exception is tried too; its ExceptionObject is
            // expected in the log as text.
            foreach (var lancado in new object[] { new Exception("no dominio"), "valor lançado" })
                tratador.Invoke(atividade, new object[] { AppDomain.CurrentDomain, new UnhandledExceptionEventArgs(lancado, false) });
            Assert.True(atividade.IsFinishing);
            Assert.Contains("no dominio mensagem=CurrentDomainOnUnhandledException: sender=", Saida);
            Assert.Contains("exArgs.ExceptionObject=valor lançado", Saida);

            // A faulted task that nothing holds or reads.
            static void Abandonar() => Task.FromException(new Exception("tarefa abandonada"));
        }
    }

    public class ParametroProviderTests : Dispositivo
    {
        private readonly IParametroProvider parametros;

        public ParametroProviderTests()
        {
            Lancar();
            // Each test resolves the provider from a freshly launched App; since it is registered
            // as a singleton, this is the instance App's pages get.
            parametros = ((App)XApplication.Current).Container.Resolve<IParametroProvider>();
        }

        [Fact]
        public void ArmazenaLeEDeletaPorChave()
        {
            parametros.Armazenar("int", 42);
            // 9_000_000_000 is above int's maximum of 2147483647, so only a true long round trip
            // keeps it.
            parametros.Armazenar("long", 9_000_000_000L);
            parametros.Armazenar("str", "valor");
            Assert.Equal((42, 9_000_000_000L, "valor"), (parametros.ObterInt("int"), parametros.ObterLong("long"), parametros.ObterString("str")));
            Assert.Equal((parametros.NaoEncontradoInt, parametros.NaoEncontradoLong, parametros.NaoEncontradoStr),
                (parametros.ObterInt("ausente"), parametros.ObterLong("ausente"), parametros.ObterString("ausente")));

            parametros.Deletar("int");
            Assert.Equal((parametros.NaoEncontradoInt, 9_000_000_000L, "valor"), (parametros.ObterInt("int"), parametros.ObterLong("long"), parametros.ObterString("str")));
        }

        [Fact]
        public void AndroidIncompativelAbaixoDoNivel19()
        {
            // AndroidIncompativel is expected to read the current level on each access: 18 gives
            // true and 19 false. Later launches set their own level.
            Build.VERSION.SdkInt = 18;
            Assert.True(parametros.AndroidIncompativel);
            Build.VERSION.SdkInt = 19;
            Assert.False(parametros.AndroidIncompativel);
        }
    }
}
