/*
 * Paging and filter request parsed from JSON by the stats Query action, with a zero-based
 * PageIndex.
 */
using System;
using System.Collections.Generic;

namespace EPiServer.Social.ViewModels
{
    [Serializable]
    public class StatQuery
    {
        public int PageIndex { get; set; }
        public int PageSize { get; set; }

        public Dictionary<string, string> Filters { get; set; }
        public Dictionary<string, string> Orders { get; set; }
    }
}
