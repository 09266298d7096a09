namespace RalnoTia.Properties
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Reflection;
    using System.Resources;
    using System.Diagnostics;
    using System.Globalization;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0"), DebuggerNonUserCode]
    internal class Resource
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resource()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager manager = new ResourceManager("RalnoTia.Properties.Resource", typeof(Resource).Assembly);
                    resourceMan = manager;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string RalnoTiaXmlSchema
        {
            get
            {
                return ResourceManager.GetString("RalnoTiaXmlSchema", resourceCulture);
            }
        }

        internal static string RalnoTiaSettingsXmlSchema
        {
            get
            {
                return ResourceManager.GetString("RalnoTiaSettingsXmlSchema", resourceCulture);
            }
        }
    }
}
