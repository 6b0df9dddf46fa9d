<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage`1[[EPiServer.Social.ViewModels.StatModel, EPiServer.Social.UI]]" %>
<!DOCTYPE html>
<html>
<head><title>Social reach</title></head>
<body>
    <h1>Social reach</h1>
    <h2>Sent messages</h2>
    <table id="sent" border="1"><tr><th>Name</th><th>Message</th><th>Started</th><th>Author</th><th>Channels</th></tr></table>
    <h2>Scheduled messages</h2>
    <table id="scheduled" border="1"><tr><th>Name</th><th>Message</th><th>Schedule</th><th>Author</th><th>Channels</th></tr></table>
    <% if (Model.OutreachAccess) { %>
    <div id="outreach"><h2>Outreach</h2><p>You may write and send messages to your channels.</p></div>
    <% } %>
    <% if (Model.SettingsAccess) { %>
    <div id="settings">
        <h2>Settings</h2>
        <p><a href="../Settings/LoadProviderAuthentication?providerName=Twitter">Twitter account</a> |
           <a href="../Settings/LoadProviderAuthentication?providerName=Facebook">Facebook account</a> |
           <a href="../Settings/LoadProviderAuthentication?providerName=LinkedIn">LinkedIn account</a></p>
    </div>
    <% } %>
    <script>
        function list(table, filters, time) {
            var query = { PageIndex: 0, PageSize: 50, Filters: filters };
            fetch("Query?json=" + encodeURIComponent(JSON.stringify(query))).then(function (r) { return r.json(); }).then(function (result) {
                result.Messages.forEach(function (m) {
                    var row = document.getElementById(table).insertRow();
                    var channels = (m.ChannelMessages || []).map(function (c) { return c.Channel.ProviderName + ": " + c.Status + " " + (c.ShortUrl || ""); });
                    [m.Name, m.Message, new Date(parseInt(m[time].substr(6))).toISOString(), m.Author, channels.join(", ")].forEach(function (text) { row.insertCell().textContent = text; });
                });
            });
        }
        list("sent", null, "Started");
        list("scheduled", { isSchedule: "true" }, "Schedule");
    </script>
</body>
</html>
