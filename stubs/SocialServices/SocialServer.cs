// Stand-in for the servers the add-on calls: Twitter (status update, media upload, show, retweet), Facebook's
// Graph API (wall or page post), the token proxy (a Facebook token per login cookie), LinkedIn (share, profile,
// network update with its likes and comments) and bit.ly (shorten). An HTTP server on 127.0.0.1 that keeps what is
// posted in memory. OAuth signatures are not checked, but a request without OAuth credentials is refused.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Xml.Linq;
using Newtonsoft.Json;

namespace SocialServices
{
    public class SocialServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, Post> _tweets = new Dictionary<string, Post>();
        private readonly HashSet<string> _media = new HashSet<string>();
        private readonly Dictionary<string, Post> _wallPosts = new Dictionary<string, Post>();
        private readonly Dictionary<string, string> _cookieTokens = new Dictionary<string, string>();
        private readonly Dictionary<string, Post> _shares = new Dictionary<string, Post>();
        private readonly Dictionary<string, int> _members = new Dictionary<string, int>();
        private readonly Dictionary<string, string> _shortLinks = new Dictionary<string, string>();
        private long _lastId = 1000;

        public class Post
        {
            public string Text { get; set; }
            public NameValueCollection Fields { get; set; }
            public int Shares { get; set; }
            public int Likes { get; set; }
            public int Comments { get; set; }
        }

        public SocialServer(int port)
        {
            Address = "http://127.0.0.1:" + port;
            _listener.Prefixes.Add(Address + "/");
            _listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public string Address { get; private set; }

        /// <summary>What each network holds: tweets, wall posts and shares by id, short links by long URL.</summary>
        public IDictionary<string, Post> Tweets { get { return _tweets; } }
        public IDictionary<string, Post> WallPosts { get { return _wallPosts; } }
        public IDictionary<string, Post> Shares { get { return _shares; } }
        public IDictionary<string, string> ShortLinks { get { return _shortLinks; } }

        public static void Main(string[] args)
        {
            using (var server = new SocialServer(int.Parse(args[0])))
            {
                Console.WriteLine("Social services stand-in at " + server.Address);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                try
                {
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        body = reader.ReadToEnd();
                    }
                    lock (this)
                    {
                        Handle(context.Request, body, context.Response);
                    }
                }
                catch (Exception e)
                {
                    try
                    {
                        Reply(context.Response, 500, "text/plain", e.Message);
                    }
                    catch (Exception)
                    {
                        // The response was already closed, as HttpListener does when it answers a request itself.
                    }
                }
            }
        }

        private string NewId()
        {
            return (++_lastId).ToString();
        }

        private static string OAuthToken(HttpListenerRequest request)
        {
            var match = Regex.Match(request.Headers["Authorization"] ?? string.Empty, "^OAuth .*oauth_token=\"([^\"]+)\"");
            return match.Success && request.Headers["Authorization"].Contains("oauth_consumer_key=") ? Uri.UnescapeDataString(match.Groups[1].Value) : null;
        }

        private void Handle(HttpListenerRequest request, string body, HttpListenerResponse response)
        {
            var path = request.Url.AbsolutePath;
            var query = request.QueryString;
            var form = HttpUtility.ParseQueryString(request.ContentType != null && request.ContentType.StartsWith("application/x-www-form-urlencoded") ? body : string.Empty);

            if (path.StartsWith("/1.1/"))
            {
                if (OAuthToken(request) == null)
                {
                    TwitterError(response, 401, 89, "Invalid or expired token.");
                }
                else if (path == "/1.1/statuses/update.json" && request.HttpMethod == "POST")
                {
                    var mediaIds = form["media_ids"];
                    // media_ids is matched as a single id, so a comma-separated list of several
                    // ids, which Twitter accepts, is refused here.
                    if (string.IsNullOrEmpty(form["status"]) || (mediaIds != null && !_media.Contains(mediaIds)))
                    {
                        TwitterError(response, 400, 44, "A status and known media ids are needed.");
                        return;
                    }
                    var id = NewId();
                    // A repeated status is stored again under a new id, while Twitter refuses a
                    // duplicate of a recent status.
                    _tweets[id] = new Post { Text = form["status"], Fields = form };
                    Json(response, 200, new { id = long.Parse(id) });
                }
                else if (path == "/1.1/media/upload.json" && request.HttpMethod == "POST")
                {
                    if (!body.Contains("name=\"media\""))
                    {
                        TwitterError(response, 400, 38, "media parameter is missing.");
                        return;
                    }
                    var id = NewId();
                    _media.Add(id);
                    Json(response, 200, new { media_id = long.Parse(id) });
                }
                else if (path == "/1.1/statuses/show.json" || path.StartsWith("/1.1/statuses/retweet/"))
                {
                    // The HTTP method is not checked here, so a GET also counts a retweet, where
                    // Twitter's retweet endpoint takes only POST; the reply holds only id and
                    // retweet_count.
                    var id = query["id"] ?? Regex.Match(path, "(\\d+)\\.json$").Groups[1].Value;
                    Post tweet;
                    if (!_tweets.TryGetValue(id, out tweet))
                    {
                        TwitterError(response, 404, 144, "No status found with that ID.");
                        return;
                    }
                    if (path.Contains("/retweet/"))
                    {
                        tweet.Shares++;
                    }
                    Json(response, 200, new { id = long.Parse(id), retweet_count = tweet.Shares });
                }
                else
                {
                    TwitterError(response, 404, 34, "Sorry, that page does not exist.");
                }
            }
            else if (Regex.IsMatch(path, "^/[^/]+/feed$") && request.HttpMethod == "POST")
            {
                var token = query["access_token"];
                // Any non-empty access token is accepted here, while the Graph API refuses an
                // invalid or expired one.
                if (string.IsNullOrEmpty(token))
                {
                    Json(response, 400, new { error = new { message = "An active access token must be used to query information about the current user.", type = "OAuthException", code = 2500 } });
                    return;
                }
                var profile = path.Split('/')[1];
                var id = (profile == "me" ? token.GetHashCode().ToString("x") : profile) + "_" + NewId();
                _wallPosts[id] = new Post { Text = form["message"], Fields = form };
                Json(response, 200, new { id });
            }
            else if (path == "/FacebookGetToken.aspx")
            {
                var cookie = HttpUtility.UrlDecode(request.Url.Query.TrimStart('?'));
                if (cookie.Length == 0)
                {
                    Reply(response, 400, "text/plain", "error");
                    return;
                }
                if (!_cookieTokens.ContainsKey(cookie))
                {
                    _cookieTokens[cookie] = "EAA" + Guid.NewGuid().ToString("N");
                }
                Reply(response, 200, "text/plain", "access_token=" + _cookieTokens[cookie]);
            }
            else if (path.StartsWith("/v1/people/~"))
            {
                var token = OAuthToken(request);
                if (token == null)
                {
                    LinkedInError(response, 401, "Unknown authentication scheme");
                    return;
                }
                if (!_members.ContainsKey(token))
                {
                    _members[token] = _members.Count + 1;
                }
                Post share = null;
                var match = Regex.Match(path, "/network/updates/key=([^/]+)(/is-liked|/update-comments)?$");
                if (match.Success && !_shares.TryGetValue(match.Groups[1].Value, out share))
                {
                    LinkedInError(response, 404, "Could not find update for key " + match.Groups[1].Value);
                }
                else if (path == "/v1/people/~/shares" && request.HttpMethod == "POST")
                {
                    var xml = XElement.Parse(body);
                    var comment = (string)xml.Element("comment");
                    if (string.IsNullOrEmpty(comment) && xml.Element("content") == null)
                    {
                        LinkedInError(response, 400, "Share must have a comment or content.");
                        return;
                    }
                    var key = "UPDATE-" + _members[token] + "-" + NewId();
                    _shares[key] = new Post { Text = comment, Fields = new NameValueCollection { { "content", (string)xml.Element("content") } } };
                    response.Headers["Location"] = "https://api.linkedin.com/v1/people/~/current/updates/key=" + key;
                    Reply(response, 201, "text/xml", string.Empty);
                }
                else if (path == "/v1/people/~")
                {
                    Xml(response, 200, new XElement("person", new XElement("first-name", "Member"), new XElement("last-name", _members[token])));
                }
                else if (share != null)
                {
                    // The PUT's body is not read, so a PUT that sets is-liked to false still adds
                    // a like, while LinkedIn sets the like state from that body.
                    if (match.Groups[2].Value == "/is-liked" && request.HttpMethod == "PUT")
                    {
                        share.Likes++;
                    }
                    else if (match.Groups[2].Value == "/update-comments" && request.HttpMethod == "POST")
                    {
                        share.Comments++;
                    }
                    Xml(response, 200, new XElement("update", new XElement("update-key", match.Groups[1].Value), new XElement("num-likes", share.Likes),
                        new XElement("update-comments", new XAttribute("total", share.Comments))));
                }
                else
                {
                    LinkedInError(response, 404, "No resource " + path);
                }
            }
            else if (path == "/v3/shorten")
            {
                Uri longUrl;
                // Only the presence of login and apiKey is checked here, not their values, and the
                // format argument is ignored: the reply is always plain text, while bit.ly's v3
                // shorten answers in JSON unless format=txt is asked.
                if (string.IsNullOrEmpty(query["login"]) || string.IsNullOrEmpty(query["apiKey"]))
                {
                    Reply(response, 500, "text/plain", "MISSING_ARG_LOGIN");
                }
                else if (!Uri.TryCreate(query["longUrl"], UriKind.Absolute, out longUrl) || !longUrl.Scheme.StartsWith("http"))
                {
                    Reply(response, 500, "text/plain", "INVALID_URI");
                }
                else
                {
                    if (!_shortLinks.ContainsKey(longUrl.AbsoluteUri))
                    {
                        _shortLinks[longUrl.AbsoluteUri] = "http://bit.ly/" + Convert.ToString(long.Parse(NewId()), 16);
                    }
                    Reply(response, 200, "text/plain", _shortLinks[longUrl.AbsoluteUri] + "\n");
                }
            }
            else
            {
                Reply(response, 404, "text/plain", "Not found");
            }
        }

        private static void TwitterError(HttpListenerResponse response, int status, int code, string message)
        {
            Json(response, status, new { errors = new[] { new { code, message } } });
        }

        private static void LinkedInError(HttpListenerResponse response, int status, string message)
        {
            Xml(response, status, new XElement("error", new XElement("status", status), new XElement("message", message)));
        }

        private static void Json(HttpListenerResponse response, int status, object value)
        {
            Reply(response, status, "application/json", JsonConvert.SerializeObject(value));
        }

        private static void Xml(HttpListenerResponse response, int status, XElement value)
        {
            Reply(response, status, "text/xml", value.ToString());
        }

        private static void Reply(HttpListenerResponse response, int status, string contentType, string body)
        {
            var bytes = Encoding.UTF8.GetBytes(body);
            response.StatusCode = status;
            response.ContentType = contentType + "; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }

    /// <summary>
    /// Sends the requests for the networks' fixed https hosts to the stand-in server: the host calls Register
    /// with the server's address (WebRequest.RegisterPrefix, as Mono ignores webRequestModules in config files).
    /// </summary>
    public class StandInWebRequestCreate : IWebRequestCreate
    {
        private static readonly string[] Hosts = { "api.twitter.com", "upload.twitter.com", "graph.facebook.com", "api.episerver.com", "api.linkedin.com", "api-ssl.bitly.com" };

        private readonly string _address;

        private StandInWebRequestCreate(string address)
        {
            _address = address.TrimEnd('/');
        }

        public static void Register(string address)
        {
            foreach (var host in Hosts)
            {
                WebRequest.RegisterPrefix("https://" + host + "/", new StandInWebRequestCreate(address));
            }
        }

        public WebRequest Create(Uri uri)
        {
            return WebRequest.CreateHttp(_address + uri.PathAndQuery);
        }
    }
}
