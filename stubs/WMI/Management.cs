// Stand-in for WMI, the .NET Framework's System.Management (Mono's throws NotImplementedException): the types and
// members the programs call. A query is WQL (Wql.cs), answered over the instances that Machine.cs (this machine and
// the device stand-in's disks) and BitLocker.cs (BitLocker's volumes and the TPM) build from the current state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace System.Management
{
    public class ManagementException : SystemException
    {
        public ManagementException(string message) : base(message) { }
    }

    public enum ImpersonationLevel
    {
        Default = 0,
        Anonymous = 1,
        Identify = 2,
        Impersonate = 3,
        Delegate = 4
    }

    public class ConnectionOptions
    {
        public ImpersonationLevel Impersonation { get; set; }
        public string Authority { get; set; }
    }

    /// <summary>A WMI namespace, e.g. \\.\root\CIMV2; the server part names this machine.</summary>
    public class ManagementScope
    {
        public ManagementScope(string path, ConnectionOptions options)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public void Connect()
        {
            Machine.Scope(Path);
        }
    }

    public class ObjectQuery
    {
        public ObjectQuery(string query)
        {
            QueryString = query;
        }

        public string QueryString { get; private set; }
    }

    public class SelectQuery : ObjectQuery
    {
        public SelectQuery(string query) : base(query) { }
    }

    public class EventQuery : ObjectQuery
    {
        public EventQuery(string query) : base(query) { }
    }

    public class InvokeMethodOptions
    {
    }

    public class PropertyData
    {
        internal PropertyData(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public object Value { get; set; }
    }

    public class PropertyDataCollection : IEnumerable
    {
        private readonly List<PropertyData> _properties = new List<PropertyData>();

        public int Count
        {
            get { return _properties.Count; }
        }

        public PropertyData this[string name]
        {
            get
            {
                PropertyData property = Find(name);
                if (property == null)
                    throw new ManagementException("Not found");
                return property;
            }
        }

        internal PropertyData Find(string name)
        {
            return _properties.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        internal void Set(string name, object value)
        {
            PropertyData property = Find(name);
            if (property == null)
                _properties.Add(new PropertyData(name, value));
            else
                property.Value = value;
        }

        public IEnumerator GetEnumerator()
        {
            return _properties.GetEnumerator();
        }
    }

    public class ManagementBaseObject : IDisposable
    {
        private readonly PropertyDataCollection _properties = new PropertyDataCollection();

        internal ManagementBaseObject(string className)
        {
            ClassName = className;
        }

        internal string ClassName { get; private set; }

        public PropertyDataCollection Properties
        {
            get { return _properties; }
        }

        public object this[string propertyName]
        {
            get { return _properties[propertyName].Value; }
            set { _properties.Set(propertyName, value); }
        }

        /// <summary>The object's path: its class and key, as WMI writes it.</summary>
        public override string ToString()
        {
            PropertyData key = _properties.Find("DeviceID");
            return key == null ? ClassName : string.Format("{0}.DeviceID=\"{1}\"", ClassName, Convert.ToString(key.Value).Replace("\\", "\\\\"));
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        /// <summary>The objects associated with this one, by class name.</summary>
        internal Func<string, IEnumerable<ManagementObject>> Related;

        /// <summary>Runs a method of the class on this object: in-parameters to out-parameters.</summary>
        internal Func<string, ManagementBaseObject, ManagementBaseObject> Method;

        /// <summary>The in-parameters of each method.</summary>
        internal Dictionary<string, string[]> Parameters = new Dictionary<string, string[]>();

        internal ManagementObject(string className) : base(className) { }

        public ManagementObjectCollection GetRelated(string relatedClass)
        {
            return new ManagementObjectCollection(Related == null ? Enumerable.Empty<ManagementObject>() : Related(relatedClass));
        }

        public ManagementBaseObject GetMethodParameters(string methodName)
        {
            string[] names;
            if (Method == null || !Parameters.TryGetValue(methodName, out names))
                throw new ManagementException("Method not found");
            var parameters = new ManagementBaseObject("__PARAMETERS");
            foreach (string name in names)
                parameters[name] = null;
            return parameters;
        }

        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, InvokeMethodOptions options)
        {
            if (Method == null || !Parameters.ContainsKey(methodName))
                throw new ManagementException("Method not found");
            return Method(methodName, inParameters ?? GetMethodParameters(methodName));
        }
    }

    public class ManagementClass : ManagementObject
    {
        private readonly string _path;

        public ManagementClass(string path) : base(path)
        {
            _path = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            return new ManagementObjectSearcher("SELECT * FROM " + _path).Get();
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementObject> _objects;

        internal ManagementObjectCollection(IEnumerable<ManagementObject> objects)
        {
            _objects = objects.ToList();
        }

        public int Count
        {
            get { return _objects.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return _objects.GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string _scope;
        private readonly string _query;

        public ManagementObjectSearcher(string queryString) : this(Machine.DefaultNamespace, queryString) { }

        public ManagementObjectSearcher(string scope, string queryString)
        {
            _scope = scope;
            _query = queryString;
        }

        public ManagementObjectSearcher(ObjectQuery query) : this(Machine.DefaultNamespace, query.QueryString) { }

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query) : this(scope.Path, query.QueryString) { }

        public ManagementObjectCollection Get()
        {
            return new ManagementObjectCollection(Wql.Parse(_query).Run(Machine.Scope(_scope)));
        }

        public void Dispose()
        {
        }
    }

    public class EventArrivedEventArgs : EventArgs
    {
        public ManagementBaseObject NewEvent { get; internal set; }
    }

    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    /// <summary>
    /// Watches for the events of an event query. No event class of this stand-in ever raises one (a change of the
    /// registry is not watched), so EventArrived is never called.
    /// </summary>
    public class ManagementEventWatcher : IDisposable
    {
        public ManagementEventWatcher(ManagementScope scope, EventQuery query)
        {
            Machine.Scope(scope.Path);
            Wql.Parse(query.QueryString);
        }

        public event EventArrivedEventHandler EventArrived;

        public void Start()
        {
        }

        public void Stop()
        {
        }

        public void Dispose()
        {
        }
    }
}
