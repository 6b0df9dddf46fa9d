/*
 * Collects the "type" entries of the social restricted-type list. A config file can add, remove or
 * clear these entries, and Add appends one through the base collection.
 */
using System.Configuration;
using EPiServer.Configuration;

namespace EPiServer.Social.Configuration
{
    [ConfigurationCollection(typeof(TypeElement), AddItemName = "type", ClearItemsName = "clear", CollectionType = ConfigurationElementCollectionType.AddRemoveClearMap)]
    public class RestrictedTypeCollection : GenericConfigurationElementCollection<TypeElement>
    {
        protected override string ElementName
        {
            get { return ("type"); }
        }

        public void Add(TypeElement element)
        {
            this.BaseAdd(element);
        }
    }
}
