/*
 * One page of messages for Query, whose TotalCount counts every filtered message before paging and
 * which echoes the requested paging.
 */
using System;
using System.Collections.Generic;
using EPiServer.Social.Models;

namespace EPiServer.Social.ViewModels
{
    [Serializable]
    public class StatQueryResult
    {
        public int TotalCount { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }

        public List<SocialMessage> Messages { get; set; }
    }
}
