namespace PublicUtils
{
    // Web Service Results
    public struct AppItem
    {
        public int Pid;
        public string Name;
        public string Description;
        public string IconUrl;
        public string Url;
    }

    /// <summary>
    /// These are value types: changing a copy taken from a list leaves the stored element
    /// unchanged.
    /// </summary>
    public struct QuestionItem
    {
        public int Value;//rating value
        public string Type;//survey\retention
        public string Title;
        public string BannerUrl;
        public string BannerTitle;
        public string ButtonType;//close\thumb_up_down\yes_no
        public string ButtonName;
        public string TextHint;//additional text in case user choose some value, eg: level 5 good >> Tell us how we can improve
    }

    public enum CheckUpdateMethod
    {
        cumAuto,
        cumManual
    }    
}
