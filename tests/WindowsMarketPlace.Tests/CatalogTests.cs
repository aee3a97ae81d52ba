/*
 * Tests ZuneBrowseHelper against a local CatalogServer. CatalogFixture starts one server for the
 * test class on a free loopback port. The test constructor points AppSession's proxy setting at
 * that server, so requests for catalog URLs arrive there and are answered from the shipped
 * catalog.xml. The tests check search, details and download results against that file's data, and
 * check that a search fails when no proxy answers.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;
using ZuneCatalog;

namespace SELLEVO.WindowsMarketPlace.Tests
{
    //-- Starts the stand-in catalog on a free loopback port with its shipped catalog.xml
    public sealed class CatalogFixture : IDisposable
    {
        public CatalogFixture()
        {
            Port = FreePort();
            _server = new CatalogServer(Port, Path.Combine(AppContext.BaseDirectory, "catalog.xml"));
            _server.Start();
        }

        public int Port { get; }
        private readonly CatalogServer _server;

        /// <summary>
        /// Binding port 0 lets the system pick a free loopback port, which is read back and then
        /// released, so the caller gets a port nothing listens on at that moment; the proxy-failure
        /// test relies on this.
        /// </summary>
        public static int FreePort()
        {
            TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
            _listener.Start();
            int _port = ((IPEndPoint) _listener.LocalEndpoint).Port;
            _listener.Stop();
            return _port;
        }

        public void Dispose()
        {
            _server.Dispose();
        }
    }


    public class CatalogTests : IClassFixture<CatalogFixture>
    {
        private const string ChessId = "77b21b01-7b92-43ea-bd66-b7573dba4aef";

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with fresh settings
        /// aimed at the fixture's port, even after another test has replaced the proxy.
        /// </summary>
        public CatalogTests(CatalogFixture _fixture)
        {
            AppSession.UserSettingsData = new UserSettings { ProxyServer = "http://127.0.0.1:" + _fixture.Port };
        }

        [Fact]
        public void SearchReturnsOnlyFreeAppsHighestRatedFirst()
        {
            // The uppercase query checks that the server's title match ignores case.
            var _apps = ZuneBrowseHelper.GetApplications("WEATHER", "en-US");

            Assert.Equal(new[] { "Weather Radar", "Weather Live" }, _apps.Select(_app => _app.AppName));
            Assert.Equal("89cf0a17-c327-472c-9843-5cff44b22e4c", _apps[0].AppID);
            Assert.Equal(4.5, _apps[0].AppRating);
            Assert.Equal(310, _apps[0].RatingCount);
            // The expected URL carries the entry's image id and a 160 by 120 size query.
            Assert.Equal("http://image.catalog.zune.net/v3.2/image/9f5c7a7e-25ed-43f7-bbd8-dba1afdbae19?width=160&height=120",
                         _apps[0].AppImage);

            Assert.Empty(ZuneBrowseHelper.GetApplications("spreadsheet", "en-US"));

            //-- The catalog's decimals keep their dot where the culture's separator is a comma
            CultureInfo _culture = CultureInfo.CurrentCulture;
            // de-DE reads and writes decimals with a comma. The finally block restores the earlier
            // culture so later tests on this thread run as before.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                _apps = ZuneBrowseHelper.GetApplications("weather", "en-US");
                Assert.Equal(new[] { 4.5, 4.3 }, _apps.Select(_app => _app.AppRating));
            }
            finally
            {
                CultureInfo.CurrentCulture = _culture;
            }
        }

        [Fact]
        public void DetailsFillTheEntry()
        {
            // Only the id is set. The details request ends in that id, which the server matches
            // against catalog.xml without regard to case.
            AppEntry _app = new AppEntry { AppID = ChessId };
            ZuneBrowseHelper.GetApplicationDetails(_app, "en-US");

            Assert.Equal("Chess Master plays at ten levels and keeps your games.", _app.AppContent);
            Assert.Equal("Board Games Ltd", _app.AppAuthor);
            Assert.Equal("http://catalog.zune.net/v3.2/packages/" + ChessId, _app.AppURL);
            Assert.Equal(3100000, _app.PackageSize);
            Assert.Equal(4200000, _app.InstallSize);
            Assert.Equal(new[] { "Games", "Board" }, _app.Categories);
            Assert.Equal(new[] { "c45e35a4-33f8-4969-b5cf-89fcdb21c36f" }, _app.ScreenShots);
        }

        [Fact]
        public void DownloadSavesThePackageOrReportsFailure()
        {
            string _savePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            AppEntry _app = new AppEntry { AppID = ChessId };
            ZuneBrowseHelper.GetApplicationDetails(_app, "en-US");

            // The package is expected at the save path, a backslash, and the id plus .xap. Its
            // manifest holds the title and version that the server writes from catalog.xml.
            Assert.True(ZuneBrowseHelper.DownloadApplication(_app, "en-US", _savePath));
            using (ZipArchive _zip = ZipFile.OpenRead(_savePath + "\\" + ChessId + ".xap"))
            using (StreamReader _reader = new StreamReader(_zip.GetEntry("WMAppManifest.xml").Open()))
            {
                string _manifest = _reader.ReadToEnd();
                Assert.Contains("Chess Master", _manifest);
                Assert.Contains("1.2.0.0", _manifest);
            }

            // A random id in the URL matches no app, so the server answers 404 and the download
            // must return false.
            _app.AppURL = "http://catalog.zune.net/v3.2/packages/" + Guid.NewGuid();
            Assert.False(ZuneBrowseHelper.DownloadApplication(_app, "en-US", _savePath));
        }

        [Fact]
        public void SearchThrowsWhenTheProxyDoesNotAnswer()
        {
            // No server listens on a freshly freed port, so the connection through it fails; any
            // exception type passes.
            AppSession.UserSettingsData.ProxyServer = "http://127.0.0.1:" + CatalogFixture.FreePort();
            Assert.ThrowsAny<Exception>(() => ZuneBrowseHelper.GetApplications("weather", "en-US"));
        }
    }
}
