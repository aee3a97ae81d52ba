//-- Stand-in for the app catalog service (catalog.zune.net and image.catalog.zune.net), which is gone.
//-- It answers proxy requests: set the program's Proxy Server setting to this server and the
//-- catalog URLs in src/ reach it unchanged. Its apps come from catalog.xml.
//-- Usage: dotnet run --project stubs/ZuneCatalog -- [PORT] [CATALOG_FILE]

#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

#endregion

namespace ZuneCatalog
{
    public class CatalogServer : IDisposable
    {
        #region "Constructor"
        public CatalogServer(int _port, string _catalogFile)
        {
            _apps = XDocument.Load(_catalogFile).Root.Elements("app").ToList();
            _listener.Prefixes.Add("http://*:" + _port + "/");
        }
        #endregion


        private static readonly XNamespace Atom = "http://www.w3.org/2005/Atom";
        private static readonly XNamespace Catalog = "urn:catalog:apps";

        //-- A blank 1x1 PNG: the placeholder for every image the catalog names
        private static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

        private readonly List<XElement> _apps;
        private readonly HttpListener _listener = new HttpListener();


        public static void Main(string[] args)
        {
            int _port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            string _catalogFile = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "catalog.xml");

            using (CatalogServer _server = new CatalogServer(_port, _catalogFile))
            {
                _server.Start();
                Console.WriteLine("Catalog stand-in listening as a proxy on port " + _port);
                Thread.Sleep(Timeout.Infinite);
            }
        }


        public void Start()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }


        public void Dispose()
        {
            _listener.Close();
        }


        #region "Requests"
        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext _context;
                try
                {
                    _context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                using (HttpListenerResponse _response = _context.Response)
                {
                    byte[] _body = Answer(_context.Request.Url, _context.Request.QueryString["q"], out string _contentType);
                    if (_body == null)
                    {
                        _response.StatusCode = 404;
                        continue;
                    }
                    _response.ContentType = _contentType;
                    _response.OutputStream.Write(_body, 0, _body.Length);
                }
            }
        }


        //-- Routes one request by host and path; null when nothing is there
        private byte[] Answer(Uri _url, string _query, out string _contentType)
        {
            string[] _segments = _url.AbsolutePath.Trim('/').Split('/');
            _contentType = "application/atom+xml";

            if (_url.Host == "image.catalog.zune.net" && _segments.Length == 3 && _segments[1] == "image")
            {
                _contentType = "image/png";
                // Every image request gets this same blank PNG, whatever its id or size query,
                // where the real catalog image service sent the app's own picture.
                return BlankPng;
            }
            if (_url.Host != "catalog.zune.net" || _segments.Length < 3)
                return null;

            //-- /v3.2/{locale}/apps?q=TEXT
            if (_segments.Length == 3 && _segments[2] == "apps")
                return Feed(_apps.Where(_app => ((string) _app.Attribute("title"))
                                                .IndexOf(_query ?? "", StringComparison.OrdinalIgnoreCase) >= 0)
                                 .Select(SearchEntry));

            XElement _found = _apps.FirstOrDefault(_app => string.Equals((string) _app.Attribute("id"),
                                                                          _segments.Last(), StringComparison.OrdinalIgnoreCase));
            if (_found == null)
                return null;

            //-- /v3.2/{locale}/apps/{id}
            if (_segments.Length == 4 && _segments[2] == "apps")
                return Feed(Details(_found));

            //-- /v3.2/packages/{id}: the entry url of each app
            if (_segments.Length == 3 && _segments[1] == "packages")
            {
                _contentType = "application/x-silverlight-app";
                return Package(_found);
            }
            return null;
        }
        #endregion


        #region "Documents"
        private static byte[] Feed(object _content)
        {
            XDocument _feed = new XDocument(new XElement(Atom + "feed",
                                                         new XAttribute(XNamespace.Xmlns + "a", Atom),
                                                         new XAttribute("xmlns", Catalog),
                                                         _content));
            return Encoding.UTF8.GetBytes(_feed.ToString());
        }


        private static XElement SearchEntry(XElement _app)
        {
            return new XElement(Atom + "entry",
                                new XElement(Atom + "id", "urn:uuid:" + _app.Attribute("id").Value),
                                new XElement(Atom + "title", _app.Attribute("title").Value),
                                new XElement(Catalog + "sortTitle", _app.Attribute("sortTitle").Value),
                                new XElement(Catalog + "version", _app.Attribute("version").Value),
                                new XElement(Catalog + "shortDescription", _app.Element("shortDescription").Value),
                                new XElement(Catalog + "averageUserRating", _app.Attribute("averageUserRating").Value),
                                new XElement(Catalog + "userRatingCount", _app.Attribute("userRatingCount").Value),
                                new XElement(Catalog + "releaseDate", _app.Attribute("releaseDate").Value),
                                new XElement(Catalog + "offers",
                                             new XElement(Catalog + "offer",
                                                          new XElement(Catalog + "price", _app.Attribute("price").Value))),
                                new XElement(Catalog + "image",
                                             new XElement(Catalog + "id", "urn:uuid:" + _app.Attribute("image").Value)));
        }


        private static object[] Details(XElement _app)
        {
            return new object[]
                {
                    new XElement(Atom + "content", _app.Element("content").Value),
                    new XElement(Catalog + "publisher", _app.Attribute("publisher").Value),
                    new XElement(Atom + "entry",
                                 new XElement(Catalog + "url", "http://catalog.zune.net/v3.2/packages/" + _app.Attribute("id").Value),
                                 new XElement(Catalog + "packageSize", _app.Attribute("packageSize").Value),
                                 new XElement(Catalog + "installSize", _app.Attribute("installSize").Value)),
                    new XElement(Catalog + "categories",
                                 _app.Elements("category").Select(_category =>
                                     new XElement(Catalog + "category", new XElement(Catalog + "title", _category.Value)))),
                    new XElement(Catalog + "screenshots",
                                 _app.Elements("screenshot").Select(_screenshot =>
                                     new XElement(Catalog + "screenshot", new XElement(Catalog + "id", "urn:uuid:" + _screenshot.Value))))
                };
        }


        //-- The app's package: a zip holding its manifest with the app's title and version
        private static byte[] Package(XElement _app)
        {
            MemoryStream _stream = new MemoryStream();
            using (ZipArchive _zip = new ZipArchive(_stream, ZipArchiveMode.Create, true))
            using (StreamWriter _writer = new StreamWriter(_zip.CreateEntry("WMAppManifest.xml").Open()))
            {
                // The package holds only this manifest with the title and version, while a real
                // app package also carries the app's compiled code and resources.
                new XElement("Deployment",
                             new XElement("App",
                                          new XAttribute("Title", _app.Attribute("title").Value),
                                          new XAttribute("Version", _app.Attribute("version").Value))).Save(_writer);
            }
            return _stream.ToArray();
        }
        #endregion
    }
}
