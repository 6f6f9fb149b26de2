namespace TradeClient.UserInterface
{
    /// <summary>
    /// Holds three independent strings; each property reads and writes its own backing field with
    /// no checks, so null or empty values are kept as given, and unset fields stay null.
    /// </summary>
    class MyMenuClass
    {
        private string contentName;
        private string imageUri;
        private string tagInfo;

        public string ContentName
        {
            get
            {
                return this.contentName;
            }
            set
            {
                this.contentName = value;
            }
        }

        /// <summary>
        /// The value is kept as a plain string; nothing here parses or checks it as a URI.
        /// </summary>
        public string ImageUri
        {
            get
            {
                return this.imageUri;
            }
            set
            {
                this.imageUri = value;
            }
        }

        public string TagInfo
        {
            get
            {
                return this.tagInfo;
            }
            set
            {
                this.tagInfo = value;
            }
        }
    }
}
