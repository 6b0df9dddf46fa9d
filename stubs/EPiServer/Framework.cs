// Stand-in for the CMS host's framework services: argument validation, localization from an XML language file,
// logging to standard error, and the service locator that gives the in-memory content services.
using System;
using System.Collections.Generic;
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
    /// Reads a language file of the form &lt;languages&gt;&lt;language id="en"&gt;&lt;a&gt;&lt;b&gt;text&lt;/b&gt;&lt;/a&gt;&lt;/language&gt;&lt;/languages&gt;,
    /// where the key /a/b names the text in the file's first language.
    /// </summary>
    public class LocalizationService
    {
        private readonly XElement _language;

        public LocalizationService(string languageFile)
        {
            _language = XDocument.Load(languageFile).Root.Element("language");
        }

        public static LocalizationService Current { get; set; }

        public string GetString(string resourceKey)
        {
            var element = resourceKey.Trim('/').Split('/').Aggregate(_language, (e, name) => e == null ? null : e.Element(name));
            return element != null ? element.Value : string.Format("[Missing text '{0}']", resourceKey);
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
