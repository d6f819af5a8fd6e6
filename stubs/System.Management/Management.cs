// A stand-in for WMI, which is a Windows service that this machine lacks. It has only the members
// that ObreLia.OS calls, and its one class, Win32_OperatingSystem, reports this machine.
using System.Collections.Generic;
using System.Globalization;

namespace System.Management
{
    public class ManagementClass : IDisposable
    {
        public ManagementClass(string path)
        {
            if (path != "Win32_OperatingSystem")
            {
                // This stub throws for any class but Win32_OperatingSystem, whereas the
                // System.Management constructor only stores the path and fails when the class is
                // used.
                throw new NotSupportedException(path);
            }
        }

        /// <summary>
        /// One instance: this machine's OS. WIN32_OPERATINGSYSTEM_VERSION, when set, gives the
        /// Windows version reported in place of this machine's own.
        /// </summary>
        public ManagementObjectCollection GetInstances()
        {
            var properties = new Dictionary<string, object>();
            properties["Caption"] = Environment.OSVersion.VersionString;
            properties["Version"] = Environment.GetEnvironmentVariable("WIN32_OPERATINGSYSTEM_VERSION") ?? Environment.OSVersion.Version.ToString();
            properties["OSLanguage"] = (uint)CultureInfo.CurrentCulture.LCID;
            return new ManagementObjectCollection(new ManagementBaseObject[] { new ManagementObject(properties) });
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectCollection : IDisposable
    {
        private ManagementBaseObject[] instances;

        internal ManagementObjectCollection(ManagementBaseObject[] instances)
        {
            this.instances = instances;
        }

        public ManagementObjectEnumerator GetEnumerator()
        {
            return new ManagementObjectEnumerator(instances);
        }

        public void Dispose()
        {
        }

        public class ManagementObjectEnumerator
        {
            private ManagementBaseObject[] instances;
            private int index = -1;

            internal ManagementObjectEnumerator(ManagementBaseObject[] instances)
            {
                this.instances = instances;
            }

            public ManagementBaseObject Current
            {
                get { return instances[index]; }
            }

            public bool MoveNext()
            {
                return ++index < instances.Length;
            }
        }
    }

    public class ManagementBaseObject
    {
        private Dictionary<string, object> properties;

        internal ManagementBaseObject(Dictionary<string, object> properties)
        {
            this.properties = properties;
        }

        public object this[string propertyName]
        {
            // An unknown property name throws KeyNotFoundException in this stub, where
            // System.Management throws ManagementException.
            get { return properties[propertyName]; }
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(Dictionary<string, object> properties) : base(properties)
        {
        }
    }
}
