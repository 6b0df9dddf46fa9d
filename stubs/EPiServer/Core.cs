// Stand-in for the CMS host's content API (EPiServer.Core, EPiServer.IContentRepository): the site's pages,
// held in memory; the host adds them to the repository that ServiceLocator gives.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EPiServer.Core;

namespace EPiServer
{
    public interface IContentRepository
    {
        T Get<T>(ContentReference contentLink) where T : IContentData;
    }

    public class ContentRepository : IContentRepository
    {
        private readonly List<PageData> _pages = new List<PageData>();

        public IEnumerable<PageData> All
        {
            get { lock (_pages) return _pages.ToList(); }
        }

        /// <summary>Adds a page, giving it the next content id.</summary>
        public ContentReference Add(PageData page)
        {
            lock (_pages)
            {
                page.ContentLink = new PageReference { ID = _pages.Count + 1 };
                _pages.Add(page);
            }
            return page.ContentLink;
        }

        public T Get<T>(ContentReference contentLink) where T : IContentData
        {
            var page = All.FirstOrDefault(p => p.ContentLink.Equals(contentLink));
            if (page == null)
            {
                // An id that no page has throws ArgumentException here, where the CMS's repository
                // throws ContentNotFoundException.
                throw new ArgumentException("Content not found: " + contentLink);
            }
            return (T)(object)page;
        }
    }
}

namespace EPiServer.Core
{
    public class ContentReference
    {
        public int ID { get; set; }

        public static bool IsNullOrEmpty(ContentReference contentLink)
        {
            return contentLink == null || contentLink.ID == 0;
        }

        /// <summary>
        /// Equality here compares ID alone, while the CMS's ContentReference also compares WorkID
        /// and ProviderName.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is ContentReference && ((ContentReference)obj).ID == ID;
        }

        public override int GetHashCode()
        {
            return ID;
        }

        public override string ToString()
        {
            return ID.ToString(CultureInfo.InvariantCulture);
        }
    }

    public class PageReference : ContentReference
    {
        public static readonly PageReference EmptyReference = new PageReference();
    }

    public class PropertyData
    {
        public object Value { get; set; }

        public override string ToString()
        {
            return Value == null ? string.Empty : Value.ToString();
        }
    }

    /// <summary>The properties of a content item by name; an absent one reads as null.</summary>
    public class PropertyDataCollection
    {
        private readonly Dictionary<string, PropertyData> _properties = new Dictionary<string, PropertyData>();

        public PropertyData this[string name]
        {
            get
            {
                PropertyData property;
                return _properties.TryGetValue(name, out property) ? property : null;
            }
            set { _properties[name] = value; }
        }
    }

    public interface IContentData
    {
        PropertyDataCollection Property { get; }
    }

    public interface IContent : IContentData
    {
        string Name { get; }

        ContentReference ContentLink { get; }
    }

    public interface ILocalizable
    {
        CultureInfo Language { get; }
    }

    public enum VersionStatus
    {
        Published,
        DelayedPublish
    }

    public interface IVersionable
    {
        VersionStatus Status { get; }

        DateTime? StartPublish { get; }
    }

    public abstract class ContentData : IContentData
    {
        public PropertyDataCollection Property { get; } = new PropertyDataCollection();
    }

    public class PageData : ContentData, IContent, ILocalizable, IVersionable
    {
        public string Name { get; set; }

        public ContentReference ContentLink { get; set; }

        public Guid ContentGuid { get; set; } = Guid.NewGuid();

        public string URLSegment { get; set; }

        public CultureInfo Language { get; set; }

        public VersionStatus Status { get; set; }

        public DateTime? StartPublish { get; set; }
    }
}
