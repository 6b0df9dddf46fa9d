// Stand-in for the CMS host's framework services: argument validation, localization from XML language files,
// logging to standard error, and the service locator that gives the in-memory content services.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using EPiServer.Web;
using EPiServer.Web.Routing;

namespace EPiServer.Framework
{
    public static class Validator
    {
        public static void ThrowIfNullOrEmpty(string name, string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
            if (value.Length == 0)
            {
                throw new ArgumentException("The value cannot be empty.", name);
            }
        }
    }
}

namespace EPiServer.Framework.Localization
{
    /// <summary>
    /// Reads language files of the form &lt;languages&gt;&lt;language id="en"&gt;&lt;a&gt;&lt;b&gt;text&lt;/b&gt;&lt;/a&gt;&lt;/language&gt;&lt;/languages&gt;,
    /// where the key /a/b names the text; the language of the current UI culture is taken, else the first.
    /// </summary>
    public class LocalizationService
    {
        private readonly List<XElement> _languages;

        public LocalizationService(params string[] languageFiles)
        {
            _languages = languageFiles.SelectMany(f => XDocument.Load(f).Root.Elements("language")).ToList();
        }

        public static LocalizationService Current { get; set; }

        public string GetString(string resourceKey)
        {
            var culture = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            foreach (var language in _languages.OrderBy(l => (string)l.Attribute("id") == culture ? 0 : 1))
            {
                var element = resourceKey.Trim('/').Split('/').Aggregate(language, (e, name) => e == null ? null : e.Element(name));
                if (element != null)
                {
                    return element.Value;
                }
            }
            return string.Format("[Missing text '{0}']", resourceKey);
        }
    }
}

namespace EPiServer.Logging
{
    public interface ILogger
    {
        void Error(string message, Exception exception);

        void Information(string format, params object[] args);
    }

    public static class LogManager
    {
        private static readonly ILogger Logger = new ConsoleLogger();

        public static ILogger GetLogger()
        {
            return Logger;
        }

        private class ConsoleLogger : ILogger
        {
            public void Error(string message, Exception exception)
            {
                Console.Error.WriteLine("ERROR {0}: {1}", message, exception);
            }

            public void Information(string format, params object[] args)
            {
                Console.Error.WriteLine("INFO " + format, args);
            }
        }
    }
}

namespace EPiServer.ServiceLocation
{
    /// <summary>Gives the host's services: the in-memory content repository and its URL resolver.</summary>
    public class ServiceLocator
    {
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        private ServiceLocator()
        {
            var urlResolver = new UrlResolver();
            _services[typeof(IContentRepository)] = new ContentRepository();
            _services[typeof(UrlResolver)] = urlResolver;
            _services[typeof(IPermanentLinkMapper)] = urlResolver;
        }

        public static ServiceLocator Current { get; } = new ServiceLocator();

        public T GetInstance<T>()
        {
            return (T)_services[typeof(T)];
        }
    }
}
