// Stand-in for Xamarin.Essentials: each device request is printed by the headless phone; Preferences is the phone's in-memory store.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public static class Browser
    {
        /// <summary>
        /// The launch mode is ignored here, where Xamarin.Essentials uses it to choose between an
        /// in-app and an external browser.
        /// </summary>
        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode) => OpenAsync(new Uri(uri), launchMode);

        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            Console.Out.WriteLine($"[aparelho] abre {uri}");
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri));

        public static Task OpenAsync(Uri uri)
        {
            Console.Out.WriteLine($"[aparelho] abre {uri}");
            return Task.CompletedTask;
        }
    }

    public static class PhoneDialer
    {
        public static void Open(string number) => Console.Out.WriteLine($"[aparelho] liga {number}");
    }

    public class EmailMessage
    {
        public List<string> To { get; set; } = new List<string>();
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            Console.Out.WriteLine($"[aparelho] e-mail para {string.Join(", ", message.To)}");
            return Task.CompletedTask;
        }
    }

    public class MapLaunchOptions
    {
        public string Name { get; set; }
    }

    public static class Map
    {
        public static Task OpenAsync(double latitude, double longitude, MapLaunchOptions options)
        {
            Console.Out.WriteLine(FormattableString.Invariant($"[aparelho] mapa {latitude},{longitude} {options?.Name}"));
            return Task.CompletedTask;
        }
    }

    public class ShareTextRequest
    {
        public string Text { get; set; }
        public string Title { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareTextRequest request)
        {
            Console.Out.WriteLine($"[aparelho] compartilha {request.Text}");
            return Task.CompletedTask;
        }
    }

    public static class Preferences
    {
        static readonly Dictionary<string, string> valores = new Dictionary<string, string>();

        public static string Get(string key, string defaultValue) => valores.TryGetValue(key, out var valor) ? valor : defaultValue;

        /// <summary>
        /// A null value is stored and read back as null, where Xamarin.Essentials removes the key
        /// so that Get returns the default.
        /// </summary>
        public static void Set(string key, string value) => valores[key] = value;
    }
}
