/*
 * Talks to the catalog web service in three steps that share one AppEntry. GetApplications
 * searches by name and locale and builds entries from the feed XML. GetApplicationDetails fills
 * the same entry's remaining fields using its AppID. DownloadApplication saves the package from
 * the AppURL that the details step set. Each request goes through the proxy in
 * AppSession.UserSettingsData when one is set, so that object must be loaded first. Responses are
 * parsed with namespaces stripped, so helpers can look up plain local names and use empty strings,
 * zero or empty lists for missing elements.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

#endregion

namespace SELLEVO.WindowsMarketPlace
{
    public class ZuneBrowseHelper
    {
        /// <summary>
        /// Returns only free apps, highest rating first. The search text is escaped into the query
        /// string, so spaces and symbols in a name are safe to pass.
        /// </summary>
        public static List<AppEntry> GetApplications(string _appName, string _appLocale)
        {
            string strResponse = "";
            List<AppEntry> lstApps = new List<AppEntry>();

            StringBuilder sbRequestUri = new StringBuilder();
            sbRequestUri.Append("http://catalog.zune.net/v3.2/");
            sbRequestUri.Append(_appLocale);
            sbRequestUri.Append("/apps?q=");
            sbRequestUri.Append(Uri.EscapeDataString(_appName));
            sbRequestUri.Append("&clientType=WinMobile%207.0&store=zest&orderby=downloadRank");

            WebRequest webRequest = WebRequest.Create(sbRequestUri.ToString());

            // The proxy uses the trimmed address and the current Windows user's credentials. An
            // empty setting leaves the request's default proxy in place.
            if (!string.IsNullOrEmpty(AppSession.UserSettingsData.ProxyServer))
            {
                webRequest.Proxy = new WebProxy(AppSession.UserSettingsData.ProxyServer.Trim())
                    {
                        Credentials =
                            CredentialCache.
                            DefaultCredentials
                    };
            }

            // GetResponse blocks until the server answers and throws on network or HTTP errors,
            // which propagate to the caller.
            using (StreamReader streamReader = new StreamReader(webRequest.GetResponse().GetResponseStream()))
            {
                strResponse = streamReader.ReadToEnd();
            }

            XDocument xDocResponse = RemoveNamespace(XDocument.Parse(strResponse));

            // Each entry element becomes one AppEntry. An averageUserRating of 8 becomes 4, a
            // missing numeric element becomes 0, and the image URL is built from the image
            // element's id with its prefix removed.
            var vApps =
                from xElem in xDocResponse.Descendants("entry")
                select new AppEntry
                {
                    // Removing the urn:uuid: prefix leaves the bare identifier that the details
                    // URL and the download file name use; for example, "urn:uuid:abc" becomes
                    // "abc".
                    AppID = GetElementStringValue(xElem.Element("id")).Replace("urn:uuid:", ""),
                    AppName = GetElementStringValue(xElem.Element("title")),
                    SortName = GetElementStringValue(xElem.Element("sortTitle")),
                    AppVersion = GetElementStringValue(xElem.Element("version")),
                    ShortDescription = GetElementStringValue(xElem.Element("shortDescription")),
                    AppRating = (GetElementFloatValue(xElem.Element("averageUserRating")) / 2),
                    RatingCount = Convert.ToInt32(GetElementFloatValue(xElem.Element("userRatingCount"))),
                    ReleaseDate = Convert.ToDateTime(GetElementStringValue(xElem.Element("releaseDate"))).ToUniversalTime(),
                    AppPrice = GetItemPrice(xElem.Element("offers")),
                    AppImage =
                        "http://image.catalog.zune.net/v3.2/image/" +
                        GetElementStringValue(xElem.Element("image").Element("id")).Replace("urn:uuid:", "") +
                        "?width=160&height=120"
                };

            // The query runs only here, when ToList enumerates it. An app whose highest offer is
            // above zero is dropped: offers of 0 and 0.99 give a price of 0.99, so that app is
            // excluded. The rest sort by rating, descending.
            lstApps = (vApps.Where(_app => _app.AppPrice <= 0).OrderByDescending(_app => _app.AppRating)).ToList();

            return lstApps;
        }


        /// <summary>
        /// Requires _app.AppID from GetApplications and updates the passed entry in place instead
        /// of returning a new one.
        /// </summary>
        public static void GetApplicationDetails(AppEntry _app, string _appLocale)
        {
            string strResponse = "";

            StringBuilder sbRequestUri = new StringBuilder();
            sbRequestUri.Append("http://catalog.zune.net/v3.2/");
            sbRequestUri.Append(_appLocale);
            sbRequestUri.Append("/apps/");
            sbRequestUri.Append(_app.AppID);
            sbRequestUri.Append("?clientType=WinMobile 7.0");

            WebRequest webRequest = WebRequest.Create(sbRequestUri.ToString());

            if (!string.IsNullOrEmpty(AppSession.UserSettingsData.ProxyServer))
            {
                webRequest.Proxy = new WebProxy(AppSession.UserSettingsData.ProxyServer.Trim())
                    {
                        Credentials =
                            CredentialCache.
                            DefaultCredentials
                    };
            }

            using (StreamReader streamReader = new StreamReader(webRequest.GetResponse().GetResponseStream()))
            {
                strResponse = streamReader.ReadToEnd();
            }

            XDocument xDocResponse = RemoveNamespace(XDocument.Parse(strResponse));
            // In the details response, content, publisher, categories and screenshots sit under
            // the feed root, while url and the sizes sit inside its entry element.
            XElement xRootElement = xDocResponse.Element("feed");

            _app.AppContent = GetElementStringValue(xRootElement.Element("content"));
            _app.AppAuthor = GetElementStringValue(xRootElement.Element("publisher"));
            _app.AppURL = GetElementStringValue(xRootElement.Element("entry").Element("url"));
            // A missing size element reads as an empty string, which Convert.ToInt32 rejects with
            // a FormatException.
            _app.PackageSize = Convert.ToInt32(GetElementStringValue(xRootElement.Element("entry").Element("packageSize")));
            _app.InstallSize = Convert.ToInt32(GetElementStringValue(xRootElement.Element("entry").Element("installSize")));
            _app.Categories = GetSubItems(xRootElement.Element("categories"), "category", "title", "");
            // Screenshot ids lose their urn:uuid: prefix, while category titles are kept as read.
            _app.ScreenShots = GetSubItems(xRootElement.Element("screenshots"), "screenshot", "id", "urn:uuid:");
        }


        /// <summary>
        /// Returns true only when the file was written. Any failure, such as a network error or a
        /// bad save path, yields false with no further detail.
        /// </summary>
        public static bool DownloadApplication(AppEntry _app, string _appLocale, string _savePath)
        {
            bool bDownloaded = false;

            try
            {
                string szFileName = _app.AppID + ".xap";
                // AppID becomes the file name, so an id that holds a path separator or another
                // invalid character is refused before any request is made.
                if (szFileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                    return bDownloaded;

                StringBuilder sbDownloadUri = new StringBuilder();
                sbDownloadUri.Append(_app.AppURL);

                WebClient wc = new WebClient();

                if (!string.IsNullOrEmpty(AppSession.UserSettingsData.ProxyServer))
                {
                    wc.Proxy = new WebProxy(AppSession.UserSettingsData.ProxyServer.Trim())
                        {
                            Credentials =
                                CredentialCache.
                                DefaultCredentials
                        };
                }

                // Saves the file as AppID plus .xap inside _savePath, replacing any file of that
                // name.
                wc.DownloadFile(sbDownloadUri.ToString(), _savePath + "\\" + szFileName);
                bDownloaded = true; 
            }
            catch { }

            return bDownloaded;
        }


        #region Helpers
        /// <summary>
        /// Moves every element and attribute into the empty namespace and drops namespace
        /// declarations, changing the document in place and returning it. Without this step,
        /// Descendants and Element calls with plain names would match nothing in a namespaced feed.
        /// </summary>
        private static XDocument RemoveNamespace(XDocument _xDoc)
        {
            foreach (XElement e in _xDoc.Root.DescendantsAndSelf())
            {
                if (e.Name.Namespace != XNamespace.None)
                {
                    e.Name = XNamespace.None.GetName(e.Name.LocalName);
                }

                // Attributes are rebuilt only when some need changing. ReplaceAttributes swaps the
                // whole set and keeps plain attributes as they are.
                if (e.Attributes().Where(a => a.IsNamespaceDeclaration || a.Name.Namespace != XNamespace.None).Any())
                {
                    e.ReplaceAttributes
                    (from a in e.Attributes()
                     where !a.IsNamespaceDeclaration
                     select a.Name.Namespace != XNamespace.None
                                ? new XAttribute(XNamespace.None.GetName(a.Name.LocalName), a.Value)
                                : a);
                }
            }

            return _xDoc;
        }


        /// <summary>
        /// A missing element reads as an empty string, so callers can chain string calls such as
        /// Replace without null checks.
        /// </summary>
        private static string GetElementStringValue(XElement _xElement)
        {
            if (_xElement == null)
                return "";
            else
                return _xElement.Value.Trim();
        }


        /// <summary>
        /// Parses with the invariant culture, so "3.5" reads as 3.5 under any system locale. A
        /// missing element or unparsable text gives 0.
        /// </summary>
        private static double GetElementFloatValue(XElement _xElement)
        {
            double dblValue = 0;

            if (_xElement != null)
            {
                try
                {
                    dblValue = Convert.ToDouble(_xElement.Value.Trim(), CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    dblValue = 0;
                }
            }

            return dblValue;
        }


        /// <summary>
        /// Takes the highest price among all offer descendants. With no offers, or no offers
        /// element, the price is 0, so the app counts as free.
        /// </summary>
        private static double GetItemPrice(XElement _xElement)
        {
            double dblValue = 0;
            double dblPrice;

            if (_xElement != null)
            {
                foreach (XElement e in _xElement.Descendants("offer"))
                {
                    dblPrice = GetElementFloatValue(e.Element("price"));

                    if (dblPrice > dblValue)
                        dblValue = dblPrice;
                }
            }

            return dblValue;
        }


        /// <summary>
        /// Collects the trimmed text of _elementName under each _nodeName descendant, skips empty
        /// values and removes _replaceText from the rest.
        /// </summary>
        private static List<string> GetSubItems(XElement _xElement, string _nodeName, string _elementName,
                                                string _replaceText)
        {
            List<string> szValues = new List<string>();
            string szValue;

            if (_xElement != null)
            {
                // String.Replace throws on an empty search string, so an empty _replaceText is
                // swapped for a placeholder that leaves values unchanged unless they contain it.
                if (string.IsNullOrEmpty(_replaceText))
                    _replaceText = "-------------------N/A-------------------";

                foreach (XElement e in _xElement.Descendants(_nodeName))
                {
                    szValue = GetElementStringValue(e.Element(_elementName));

                    if (!string.IsNullOrEmpty(szValue))
                    {
                        szValues.Add(szValue.Replace(_replaceText, ""));
                    }
                }
            }

            return szValues;
        }
        #endregion
    }
}
