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
            ElementName = elementName;
        }

        public string ElementName { get; private set; }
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
            var keys = element.ElementInformation.Properties.Cast<PropertyInformation>().Where(p => p.IsKey).Select(p => p.Value).ToList();
            return keys.Count == 0 ? element : (object)string.Join("\n", keys);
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
