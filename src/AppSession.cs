namespace SELLEVO.WindowsMarketPlace
{
    //-- Holds what the running program shares between its pages
    public static class AppSession
    {
        #region "Properties"
        public static UserSettings UserSettingsData { get; set; }
        #endregion
    }
}
