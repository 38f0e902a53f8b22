// Stand-in for a vCenter Server's vSphere Web Services endpoint (SOAP, namespace urn:vim25), which the
// Vim25Api client VimService talks to and which cannot be had here. It listens on http://127.0.0.1:<port>/sdk/
// and answers each operation of that client from the request and a small in-memory inventory: the root folder
// group-d1, the FileManager, ExtensionManager and IpPoolManager, and one host (host-1) with its storage system
// and environment browser. Created folders, datacenters, clusters and storage pods get a new reference of their
// type, every *_Task call a new Task, IP pools are kept per datacenter; an unknown object is a SOAP fault, and
// data it does not hold (tickets, config options, extensions, VMFS volumes, ...) comes back unset.
namespace VimServer {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Security.Cryptography;
    using System.Threading;
    using System.Xml.Linq;

    public sealed class VimServer : IDisposable {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Vim = "urn:vim25";
        private static readonly Dictionary<string, string> Targets = new Dictionary<string, string>();
        private static readonly Dictionary<string, string[]> Creates = new Dictionary<string, string[]> {
            ["CreateFolder"] = new[] { "Folder", "group-v" },
            ["CreateDatacenter"] = new[] { "Datacenter", "datacenter-" },
            ["CreateCluster"] = new[] { "ClusterComputeResource", "domain-c" },
            ["CreateClusterEx"] = new[] { "ClusterComputeResource", "domain-c" },
            ["CreateStoragePod"] = new[] { "StoragePod", "group-p" },
        };

        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, string> _parents = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _names = new Dictionary<string, string>();
        private readonly Dictionary<string, List<XElement>> _ipPools = new Dictionary<string, List<XElement>>();
        private readonly DateTime _started = DateTime.UtcNow;
        private string _publicKey;
        private int _next = 1;

        static VimServer() {
            Add("Folder", "AddStandaloneHost_Task CreateCluster CreateClusterEx CreateDatacenter CreateDVS_Task CreateFolder " +
                "CreateStoragePod CreateVM_Task MoveIntoFolder_Task RegisterVM_Task UnregisterAndDestroy_Task");
            Add("FileManager", "CopyDatastoreFile_Task DeleteDatastoreFile_Task MoveDatastoreFile_Task");
            Add("DistributedVirtualSwitch", "CreateDVPortgroup_Task DVSRollback_Task LookupDvPortGroup UpdateDVSHealthCheckConfig_Task");
            Add("HostSystem", "AcquireCimServicesTicket DisconnectHost_Task EnterMaintenanceMode_Task ExitMaintenanceMode_Task " +
                "PowerDownHostToStandBy_Task PowerUpHostFromStandBy_Task QueryHostConnectionInfo QueryMemoryOverhead " +
                "QueryMemoryOverheadEx QueryTpmAttestationReport RebootHost_Task ReconfigureHostForDAS_Task ReconnectHost_Task " +
                "RetrieveHardwareUptime ShutdownHost_Task");
            Add("ExtensionManager", "FindExtension GetPublicKey QueryExtensionIpAllocationUsage QueryManagedBy");
            Add("IpPoolManager", "AllocateIpv4Address AllocateIpv6Address CreateIpPool QueryIPAllocations QueryIpPools");
            Add("EnvironmentBrowser", "QueryConfigOption QueryConfigOptionDescriptor QueryConfigTarget QueryTargetCapabilities");
            Add("HttpNfcLease", "HttpNfcLeaseGetManifest");
            Add("HostStorageSystem", "AddInternetScsiSendTargets AddInternetScsiStaticTargets AttachVmfsExtent DisableMultipathPath " +
                "EnableMultipathPath ExpandVmfsExtent QueryUnresolvedVmfsVolume RemoveInternetScsiSendTargets " +
                "RemoveInternetScsiStaticTargets RescanAllHba RescanHba ResolveMultipleUnresolvedVmfsVolumes " +
                "ResolveMultipleUnresolvedVmfsVolumesEx_Task UnmountForceMountedVmfsVolume UpdateInternetScsiAdvancedOptions " +
                "UpdateInternetScsiAlias UpdateInternetScsiAuthenticationProperties UpdateInternetScsiDigestProperties " +
                "UpdateInternetScsiDiscoveryProperties UpdateInternetScsiIPProperties UpdateInternetScsiName " +
                "UpdateSoftwareInternetScsiEnabled UpgradeVmfs UpgradeVmLayout");
        }

        public VimServer(int port = 0) {
            if (port == 0) {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            foreach (var seed in new[] { "Folder:group-d1", "FileManager:FileManager", "ExtensionManager:ExtensionManager",
                "IpPoolManager:IpPoolManager", "HostSystem:host-1", "HostStorageSystem:storageSystem-1", "EnvironmentBrowser:envbrowser-1" }) {
                _parents[seed] = null;
            }
            Url = "http://127.0.0.1:" + port + "/sdk/vimService";
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/sdk/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url { get; }

        public static void Main(string[] args) {
            using (var server = new VimServer(args.Length > 0 ? int.Parse(args[0]) : 0)) {
                Console.WriteLine(server.Url);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose() => _listener.Close();

        private static void Add(string type, string operations) {
            foreach (var operation in operations.Split(' ')) {
                Targets[operation] = type;
            }
        }

        /// <summary>
        /// Answers every operation without a session; a real vCenter refuses most operations with
        /// NotAuthenticated until SessionManager.Login succeeds, and serves /sdk over HTTPS, while
        /// this listener speaks plain HTTP.
        /// </summary>
        private void Serve() {
            while (_listener.IsListening) {
                HttpListenerContext context;
                try {
                    context = _listener.GetContext();
                } catch (Exception) {
                    return;
                }
                XElement body;
                try {
                    var request = XElement.Load(context.Request.InputStream).Element(Soap + "Body").Elements().First();
                    body = new XElement(Vim + (request.Name.LocalName + "Response"), Answer(request));
                    context.Response.StatusCode = 200;
                } catch (Exception error) {
                    var name = (error as VimFault)?.Name ?? "InvalidRequest";
                    body = new XElement(Soap + "Fault", new XElement("faultcode", "ServerFaultCode"),
                        new XElement("faultstring", error.Message), new XElement("detail", new XElement(Vim + (name + "Fault"))));
                    context.Response.StatusCode = 500;
                }
                var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soapenv", Soap), new XElement(Soap + "Body", body));
                context.Response.ContentType = "text/xml; charset=utf-8";
                using (var output = context.Response.OutputStream) {
                    envelope.Save(output);
                }
            }
        }

        private IEnumerable<XElement> Answer(XElement request) {
            var operation = request.Name.LocalName;
            var self = request.Element(Vim + "_this");
            var key = (string)self?.Attribute("type") + ":" + (string)self;
            if (!Targets.TryGetValue(operation, out var type)) {
                throw new VimFault("MethodNotFound", operation + " is not an operation of this server.");
            }
            if (self == null || (string)self.Attribute("type") != type || !_parents.ContainsKey(key)) {
                throw new VimFault("ManagedObjectNotFound", "The object '" + key + "' has already been deleted or has not been completely created");
            }
            if (Creates.TryGetValue(operation, out var made)) {
                var name = (string)request.Element(Vim + "name");
                if (_parents.Any(p => p.Value == key && _names[p.Key] == name)) {
                    throw new VimFault("DuplicateName", "The name '" + name + "' already exists.");
                }
                return new[] { Returnval(NewObject(made[0], made[1], key, name)) };
            }
            // A *_Task operation here only returns a new Task reference and, apart from
            // UnregisterAndDestroy_Task, changes nothing; in vCenter the task carries out the
            // operation and reports progress and a result through the Task object.
            if (operation.EndsWith("_Task")) {
                if (operation == "UnregisterAndDestroy_Task") {
                    // The subtree is removed at once, before the Task is returned, whereas vCenter
                    // removes it while the task runs.
                    Remove(key);
                }
                return new[] { Returnval(NewObject("Task", "task-", null, null)) };
            }
            switch (operation) {
                case "CreateIpPool":
                    var pool = request.Element(Vim + "pool");
                    pool.Elements(Vim + "id").Remove();
                    pool.AddFirst(new XElement(Vim + "id", _next++));
                    Pools(request).Add(pool);
                    return new[] { new XElement(Vim + "returnval", pool.Element(Vim + "id").Value) };
                case "QueryIpPools":
                    return Pools(request).Select(p => new XElement(Vim + "returnval", p.Elements())).ToList();
                case "RetrieveHardwareUptime":
                    return new[] { new XElement(Vim + "returnval", (long)(DateTime.UtcNow - _started).TotalSeconds) };
                case "GetPublicKey":
                    if (_publicKey == null) {
                        using (var rsa = new RSACryptoServiceProvider(2048)) {
                            _publicKey = rsa.ToXmlString(false);
                        }
                    }
                    return new[] { new XElement(Vim + "returnval", _publicKey) };
                case "AllocateIpv4Address":
                case "AllocateIpv6Address":
                case "QueryMemoryOverhead":
                case "QueryMemoryOverheadEx":
                    // These always fault here; vCenter computes the memory overhead and allocates
                    // addresses from the pool.
                    throw new VimFault("NotSupported", "The operation is not supported on the object.");
            }
            return Enumerable.Empty<XElement>();
        }

        private List<XElement> Pools(XElement request) {
            var dc = (string)request.Element(Vim + "dc");
            if (!_ipPools.TryGetValue(dc, out var pools)) {
                _ipPools[dc] = pools = new List<XElement>();
            }
            return pools;
        }

        private string NewObject(string type, string prefix, string parent, string name) {
            var key = type + ":" + prefix + _next++;
            _parents[key] = parent;
            _names[key] = name;
            return key;
        }

        private void Remove(string key) {
            foreach (var child in _parents.Where(p => p.Value == key).Select(p => p.Key).ToList()) {
                Remove(child);
            }
            _parents.Remove(key);
        }

        private static XElement Returnval(string key) {
            var parts = key.Split(new[] { ':' }, 2);
            return new XElement(Vim + "returnval", new XAttribute("type", parts[0]), parts[1]);
        }

        private sealed class VimFault : Exception {
            public VimFault(string name, string message) : base(message) => Name = name;

            public string Name { get; }
        }
    }
}
