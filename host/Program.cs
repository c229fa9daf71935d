/*
 * Runs the app on a headless phone from the console. An optional first argument picks the data
 * file. The screen is printed once before and once after Telefone.Processar, then each input line
 * is echoed, run through Telefone.Executar and followed by the new screen.
 */
using System;
using Xamarin.Forms.Platform.Headless;

namespace Associado.LanteTro.Host
{
    // dotnet run --project host -- <data file>; then one command a line: tap N, type N text, back, quit.
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length > 0)
                S4EMobile.Associado.Apis.ServidorPlano.Arquivo = args[0];
            Telefone.Iniciar();
            new Associado.LanteTro.Forms.App();
            Console.Out.WriteLine(Telefone.Tela());
            Telefone.Processar();
            Console.Out.WriteLine(Telefone.Tela());
            string comando;
            // Stops at the end of input or at quit, with surrounding spaces ignored; blank lines
            // are skipped without an echo.
            while ((comando = Console.In.ReadLine()) != null && comando.Trim() != "quit")
            {
                if (comando.Trim() == "")
                    continue;
                Console.Out.WriteLine($"> {comando}");
                Telefone.Executar(comando);
                Console.Out.WriteLine(Telefone.Tela());
            }
        }
    }
}
