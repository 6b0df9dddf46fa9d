// Stand-in for the CMS host's EPiServer.Configuration: the configuration base classes the add-on's settings use.
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace EPiServer.Configuration
{
    public abstract class ConfigurationElementBase : ConfigurationElement
    {
        protected ConfigurationElementBase(string elementName)
        {
        }
    }

    /// <summary>A typed element collection; an element is keyed by its properties marked IsKey.</summary>
    public abstract class GenericConfigurationElementCollection<T> : ConfigurationElementCollection, IEnumerable<T>
        where T : ConfigurationElement, new()
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new T();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return string.Join("\n", element.ElementInformation.Properties.Cast<PropertyInformation>().Where(p => p.IsKey).Select(p => p.Value));
        }

        public new IEnumerator<T> GetEnumerator()
        {
            foreach (T element in (ConfigurationElementCollection)this)
            {
                yield return element;
            }
        }
    }
}
