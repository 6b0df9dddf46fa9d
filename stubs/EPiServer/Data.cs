// Stand-in for the CMS host's EPiServer.Data and its Dynamic Data Store: one in-memory store per type that keeps a
// JSON copy of each saved object, so that a change counts only once it is saved, as with a database.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace EPiServer.Data
{
    public class Identity
    {
        public Guid ExternalId { get; set; }

        public static Identity NewIdentity()
        {
            return new Identity { ExternalId = Guid.NewGuid() };
        }

        public static explicit operator Identity(Guid externalId)
        {
            return new Identity { ExternalId = externalId };
        }

        public override bool Equals(object obj)
        {
            return obj is Identity && ((Identity)obj).ExternalId == ExternalId;
        }

        public override int GetHashCode()
        {
            return ExternalId.GetHashCode();
        }

        public override string ToString()
        {
            return ExternalId.ToString();
        }
    }
}

namespace EPiServer.Data.Dynamic
{
    [AttributeUsage(AttributeTargets.Class)]
    public class EPiServerDataStoreAttribute : Attribute
    {
        public bool AutomaticallyCreateStore { get; set; }

        public bool AutomaticallyRemapStore { get; set; }
    }

    /// <summary>
    /// An object is identified by its Id property when it has one (a Guid or an Identity, given one when empty),
    /// else by the identity the store gave it when it was saved or loaded.
    /// </summary>
    public class DynamicDataStore
    {
        private static readonly ConditionalWeakTable<object, Identity> Identities = new ConditionalWeakTable<object, Identity>();

        private readonly Dictionary<Identity, string> _items = new Dictionary<Identity, string>();

        public Identity Save(object value)
        {
            var idProperty = value.GetType().GetProperty("Id");
            var id = idProperty == null ? null : idProperty.GetValue(value);
            Identity identity;
            if (id is Guid)
            {
                identity = (Guid)id == Guid.Empty ? Identity.NewIdentity() : (Identity)(Guid)id;
                idProperty.SetValue(value, identity.ExternalId);
            }
            else if (idProperty != null && idProperty.PropertyType == typeof(Identity))
            {
                identity = (Identity)id ?? Identity.NewIdentity();
                idProperty.SetValue(value, identity);
            }
            else
            {
                identity = Identities.GetValue(value, o => Identity.NewIdentity());
            }
            lock (_items) _items[identity] = JsonConvert.SerializeObject(value);
            return identity;
        }

        public IQueryable<T> Items<T>()
        {
            List<KeyValuePair<Identity, string>> items;
            lock (_items) items = _items.ToList();
            return items.Select(item =>
            {
                var value = JsonConvert.DeserializeObject<T>(item.Value);
                Identities.Add(value, item.Key);
                return value;
            }).ToList().AsQueryable();
        }

        public IEnumerable<T> Find<T>(string propertyName, object value)
        {
            var property = typeof(T).GetProperty(propertyName);
            return Items<T>().ToList().Where(item => Equals(property.GetValue(item), value));
        }

        public void Delete(Identity id)
        {
            lock (_items) _items.Remove(id);
        }

        public void Delete(object value)
        {
            Identity identity;
            if (Identities.TryGetValue(value, out identity))
            {
                Delete(identity);
            }
        }
    }

    public static class TypeExtensions
    {
        private static readonly Dictionary<Type, DynamicDataStore> Stores = new Dictionary<Type, DynamicDataStore>();

        /// <summary>The store of a type, created on first use.</summary>
        public static DynamicDataStore GetStore(this Type type)
        {
            lock (Stores)
            {
                DynamicDataStore store;
                if (!Stores.TryGetValue(type, out store))
                {
                    Stores[type] = store = new DynamicDataStore();
                }
                return store;
            }
        }
    }
}
