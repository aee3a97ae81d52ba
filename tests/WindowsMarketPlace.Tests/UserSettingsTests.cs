/*
 * Deletes UserSettings.xml beside the test binaries, checks that reading with no file gives empty
 * strings, then saves values and reads them back. The assembly attribute turns off parallel runs,
 * since tests here share the static AppSession and the current culture.
 */
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SELLEVO.WindowsMarketPlace.Tests
{
    public class UserSettingsTests
    {
        [Fact]
        public void SettingsAreSavedAndReadBack()
        {
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UserSettings.xml"));
            UserSettings _empty = UserSettings.DeserializeCredentials();
            Assert.Equal("", _empty.SavePath);
            Assert.Equal("", _empty.ProxyServer);

            UserSettings.SerializeCredentials(new UserSettings { SavePath = "/tmp/apps", ProxyServer = "http://127.0.0.1:8080" });
            UserSettings _read = UserSettings.DeserializeCredentials();
            Assert.Equal("/tmp/apps", _read.SavePath);
            Assert.Equal("http://127.0.0.1:8080", _read.ProxyServer);
        }
    }
}
