/*
 * Holds one catalog app. The search step fills the list fields. A later details lookup fills the
 * content, author, download URL, sizes, categories and screenshots of the same instance.
 */
#region Using Directives

using System;
using System.Collections.Generic;

#endregion

namespace SELLEVO.WindowsMarketPlace
{
    public class AppEntry
    {

        #region "Properties"
        public string AppID { get; set; }
        public string AppName { get; set; }
        public string AppVersion { get; set; }
        public string SortName { get; set; }
        public string ShortDescription { get; set; }
        public DateTime ReleaseDate { get; set; }
        /// <summary>
        /// Half the catalog's averageUserRating, so a catalog value of 7 is stored as 3.5.
        /// </summary>
        public double AppRating { get; set; }
        public double AppPrice { get; set; }
        public string AppImage { get; set; }
        public int RatingCount { get; set; }
        public string AppContent { get; set; }
        public string AppAuthor { get; set; }
        public string AppURL { get; set; }
        public int PackageSize { get; set; }
        public int InstallSize { get; set; }
        public List<string> Categories { get; set; }
        public List<string> ScreenShots { get; set; }
        #endregion

        
        #region "Constructor"
        public AppEntry()
        {
            // Both lists start empty, so code that reads them before a details lookup sees no
            // items rather than null.
            Categories = new List<string>();
            ScreenShots = new List<string>();
        }
        #endregion
    }
}
