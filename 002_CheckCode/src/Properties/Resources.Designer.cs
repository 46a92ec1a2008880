namespace CheckCode.Properties
{
    /// <summary>
    /// Strongly typed access to Resources.resx (the plug-in's logo, a blank placeholder image).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("CheckCode.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap logo
        {
            get
            {
                object obj = ResourceManager.GetObject("logo", null);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
