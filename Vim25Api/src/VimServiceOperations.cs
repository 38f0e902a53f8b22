namespace Vim25Api {
    using System.ComponentModel;
    using System.Threading;
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    using System.Web.Services;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [WebServiceBindingAttribute(Name="VimBinding", Namespace="urn:vim25")]
    public partial class VimService {
        private SendOrPostCallback AcquireCimServicesTicketOperationCompleted;
        private SendOrPostCallback AddStandaloneHost_TaskOperationCompleted;
        private SendOrPostCallback AllocateIpv4AddressOperationCompleted;
        private SendOrPostCallback AllocateIpv6AddressOperationCompleted;
        private SendOrPostCallback CopyDatastoreFile_TaskOperationCompleted;
        private SendOrPostCallback CreateClusterOperationCompleted;
        private SendOrPostCallback CreateClusterExOperationCompleted;
        private SendOrPostCallback CreateDatacenterOperationCompleted;
        private SendOrPostCallback CreateDVPortgroup_TaskOperationCompleted;
        private SendOrPostCallback CreateDVS_TaskOperationCompleted;
        private SendOrPostCallback CreateFolderOperationCompleted;
        private SendOrPostCallback CreateIpPoolOperationCompleted;
        private SendOrPostCallback CreateStoragePodOperationCompleted;
        private SendOrPostCallback CreateVM_TaskOperationCompleted;
        private SendOrPostCallback DeleteDatastoreFile_TaskOperationCompleted;
        private SendOrPostCallback DisconnectHost_TaskOperationCompleted;
        private SendOrPostCallback DVSRollback_TaskOperationCompleted;
        private SendOrPostCallback EnterMaintenanceMode_TaskOperationCompleted;
        private SendOrPostCallback ExitMaintenanceMode_TaskOperationCompleted;
        private SendOrPostCallback FindExtensionOperationCompleted;
        private SendOrPostCallback GetPublicKeyOperationCompleted;
        private SendOrPostCallback HttpNfcLeaseGetManifestOperationCompleted;
        private SendOrPostCallback LookupDvPortGroupOperationCompleted;
        private SendOrPostCallback MoveDatastoreFile_TaskOperationCompleted;
        private SendOrPostCallback MoveIntoFolder_TaskOperationCompleted;
        private SendOrPostCallback PowerDownHostToStandBy_TaskOperationCompleted;
        private SendOrPostCallback PowerUpHostFromStandBy_TaskOperationCompleted;
        private SendOrPostCallback QueryConfigOptionOperationCompleted;
        private SendOrPostCallback QueryConfigOptionDescriptorOperationCompleted;
        private SendOrPostCallback QueryConfigTargetOperationCompleted;
        private SendOrPostCallback QueryExtensionIpAllocationUsageOperationCompleted;
        private SendOrPostCallback QueryHostConnectionInfoOperationCompleted;
        private SendOrPostCallback QueryIPAllocationsOperationCompleted;
        private SendOrPostCallback QueryIpPoolsOperationCompleted;
        private SendOrPostCallback QueryManagedByOperationCompleted;
        private SendOrPostCallback QueryMemoryOverheadOperationCompleted;
        private SendOrPostCallback QueryMemoryOverheadExOperationCompleted;
        private SendOrPostCallback QueryTargetCapabilitiesOperationCompleted;
        private SendOrPostCallback QueryTpmAttestationReportOperationCompleted;
        private SendOrPostCallback RebootHost_TaskOperationCompleted;
        private SendOrPostCallback ReconfigureHostForDAS_TaskOperationCompleted;
        private SendOrPostCallback ReconnectHost_TaskOperationCompleted;
        private SendOrPostCallback RegisterVM_TaskOperationCompleted;
        private SendOrPostCallback RetrieveHardwareUptimeOperationCompleted;
        private SendOrPostCallback ShutdownHost_TaskOperationCompleted;
        private SendOrPostCallback UnregisterAndDestroy_TaskOperationCompleted;
        private SendOrPostCallback UpdateDVSHealthCheckConfig_TaskOperationCompleted;
        private SendOrPostCallback AttachVmfsExtentOperationCompleted;
        private SendOrPostCallback ExpandVmfsExtentOperationCompleted;
        private SendOrPostCallback UpgradeVmfsOperationCompleted;
        private SendOrPostCallback UpgradeVmLayoutOperationCompleted;
        private SendOrPostCallback QueryUnresolvedVmfsVolumeOperationCompleted;
        private SendOrPostCallback ResolveMultipleUnresolvedVmfsVolumesOperationCompleted;
        private SendOrPostCallback ResolveMultipleUnresolvedVmfsVolumesEx_TaskOperationCompleted;
        private SendOrPostCallback UnmountForceMountedVmfsVolumeOperationCompleted;
        private SendOrPostCallback RescanHbaOperationCompleted;
        private SendOrPostCallback RescanAllHbaOperationCompleted;
        private SendOrPostCallback UpdateSoftwareInternetScsiEnabledOperationCompleted;
        private SendOrPostCallback UpdateInternetScsiDiscoveryPropertiesOperationCompleted;
        private SendOrPostCallback UpdateInternetScsiAuthenticationPropertiesOperationCompleted;
        private SendOrPostCallback UpdateInternetScsiDigestPropertiesOperationCompleted;
        private SendOrPostCallback UpdateInternetScsiAdvancedOptionsOperationCompleted;
        private SendOrPostCallback UpdateInternetScsiIPPropertiesOperationCompleted;
        private SendOrPostCallback UpdateInternetScsiNameOperationCompleted;
        private SendOrPostCallback UpdateInternetScsiAliasOperationCompleted;
        private SendOrPostCallback AddInternetScsiSendTargetsOperationCompleted;
        private SendOrPostCallback RemoveInternetScsiSendTargetsOperationCompleted;
        private SendOrPostCallback AddInternetScsiStaticTargetsOperationCompleted;
        private SendOrPostCallback RemoveInternetScsiStaticTargetsOperationCompleted;
        private SendOrPostCallback EnableMultipathPathOperationCompleted;
        private SendOrPostCallback DisableMultipathPathOperationCompleted;

        private AttachVmfsExtentCompletedEventHandler attachVmfsExtentCompleted;
        private ExpandVmfsExtentCompletedEventHandler expandVmfsExtentCompleted;
        private UpgradeVmfsCompletedEventHandler upgradeVmfsCompleted;
        private UpgradeVmLayoutCompletedEventHandler upgradeVmLayoutCompleted;
        private QueryUnresolvedVmfsVolumeCompletedEventHandler queryUnresolvedVmfsVolumeCompleted;
        private ResolveMultipleUnresolvedVmfsVolumesCompletedEventHandler resolveMultipleUnresolvedVmfsVolumesCompleted;
        private ResolveMultipleUnresolvedVmfsVolumesEx_TaskCompletedEventHandler resolveMultipleUnresolvedVmfsVolumesEx_TaskCompleted;
        private UnmountForceMountedVmfsVolumeCompletedEventHandler unmountForceMountedVmfsVolumeCompleted;
        private RescanHbaCompletedEventHandler rescanHbaCompleted;
        private RescanAllHbaCompletedEventHandler rescanAllHbaCompleted;
        private UpdateSoftwareInternetScsiEnabledCompletedEventHandler updateSoftwareInternetScsiEnabledCompleted;
        private UpdateInternetScsiDiscoveryPropertiesCompletedEventHandler updateInternetScsiDiscoveryPropertiesCompleted;
        private UpdateInternetScsiAuthenticationPropertiesCompletedEventHandler updateInternetScsiAuthenticationPropertiesCompleted;
        private UpdateInternetScsiDigestPropertiesCompletedEventHandler updateInternetScsiDigestPropertiesCompleted;
        private UpdateInternetScsiAdvancedOptionsCompletedEventHandler updateInternetScsiAdvancedOptionsCompleted;
        private UpdateInternetScsiIPPropertiesCompletedEventHandler updateInternetScsiIPPropertiesCompleted;
        private UpdateInternetScsiNameCompletedEventHandler updateInternetScsiNameCompleted;
        private UpdateInternetScsiAliasCompletedEventHandler updateInternetScsiAliasCompleted;
        private AddInternetScsiSendTargetsCompletedEventHandler addInternetScsiSendTargetsCompleted;
        private RemoveInternetScsiSendTargetsCompletedEventHandler removeInternetScsiSendTargetsCompleted;
        private AddInternetScsiStaticTargetsCompletedEventHandler addInternetScsiStaticTargetsCompleted;
        private RemoveInternetScsiStaticTargetsCompletedEventHandler removeInternetScsiStaticTargetsCompleted;
        private EnableMultipathPathCompletedEventHandler enableMultipathPathCompleted;
        private DisableMultipathPathCompletedEventHandler disableMultipathPathCompleted;

        public VimService() {
            this.Url = "https://localhost/sdk/vimService";
        }

        public event AcquireCimServicesTicketCompletedEventHandler AcquireCimServicesTicketCompleted;
        public event AddStandaloneHost_TaskCompletedEventHandler AddStandaloneHost_TaskCompleted;
        public event AllocateIpv4AddressCompletedEventHandler AllocateIpv4AddressCompleted;
        public event AllocateIpv6AddressCompletedEventHandler AllocateIpv6AddressCompleted;
        public event CopyDatastoreFile_TaskCompletedEventHandler CopyDatastoreFile_TaskCompleted;
        public event CreateClusterCompletedEventHandler CreateClusterCompleted;
        public event CreateClusterExCompletedEventHandler CreateClusterExCompleted;
        public event CreateDatacenterCompletedEventHandler CreateDatacenterCompleted;
        public event CreateDVPortgroup_TaskCompletedEventHandler CreateDVPortgroup_TaskCompleted;
        public event CreateDVS_TaskCompletedEventHandler CreateDVS_TaskCompleted;
        public event CreateFolderCompletedEventHandler CreateFolderCompleted;
        public event CreateIpPoolCompletedEventHandler CreateIpPoolCompleted;
        public event CreateStoragePodCompletedEventHandler CreateStoragePodCompleted;
        public event CreateVM_TaskCompletedEventHandler CreateVM_TaskCompleted;
        public event DeleteDatastoreFile_TaskCompletedEventHandler DeleteDatastoreFile_TaskCompleted;
        public event DisconnectHost_TaskCompletedEventHandler DisconnectHost_TaskCompleted;
        public event DVSRollback_TaskCompletedEventHandler DVSRollback_TaskCompleted;
        public event EnterMaintenanceMode_TaskCompletedEventHandler EnterMaintenanceMode_TaskCompleted;
        public event ExitMaintenanceMode_TaskCompletedEventHandler ExitMaintenanceMode_TaskCompleted;
        public event FindExtensionCompletedEventHandler FindExtensionCompleted;
        public event GetPublicKeyCompletedEventHandler GetPublicKeyCompleted;
        public event HttpNfcLeaseGetManifestCompletedEventHandler HttpNfcLeaseGetManifestCompleted;
        public event LookupDvPortGroupCompletedEventHandler LookupDvPortGroupCompleted;
        public event MoveDatastoreFile_TaskCompletedEventHandler MoveDatastoreFile_TaskCompleted;
        public event MoveIntoFolder_TaskCompletedEventHandler MoveIntoFolder_TaskCompleted;
        public event PowerDownHostToStandBy_TaskCompletedEventHandler PowerDownHostToStandBy_TaskCompleted;
        public event PowerUpHostFromStandBy_TaskCompletedEventHandler PowerUpHostFromStandBy_TaskCompleted;
        public event QueryConfigOptionCompletedEventHandler QueryConfigOptionCompleted;
        public event QueryConfigOptionDescriptorCompletedEventHandler QueryConfigOptionDescriptorCompleted;
        public event QueryConfigTargetCompletedEventHandler QueryConfigTargetCompleted;
        public event QueryExtensionIpAllocationUsageCompletedEventHandler QueryExtensionIpAllocationUsageCompleted;
        public event QueryHostConnectionInfoCompletedEventHandler QueryHostConnectionInfoCompleted;
        public event QueryIPAllocationsCompletedEventHandler QueryIPAllocationsCompleted;
        public event QueryIpPoolsCompletedEventHandler QueryIpPoolsCompleted;
        public event QueryManagedByCompletedEventHandler QueryManagedByCompleted;
        public event QueryMemoryOverheadCompletedEventHandler QueryMemoryOverheadCompleted;
        public event QueryMemoryOverheadExCompletedEventHandler QueryMemoryOverheadExCompleted;
        public event QueryTargetCapabilitiesCompletedEventHandler QueryTargetCapabilitiesCompleted;
        public event QueryTpmAttestationReportCompletedEventHandler QueryTpmAttestationReportCompleted;
        public event RebootHost_TaskCompletedEventHandler RebootHost_TaskCompleted;
        public event ReconfigureHostForDAS_TaskCompletedEventHandler ReconfigureHostForDAS_TaskCompleted;
        public event ReconnectHost_TaskCompletedEventHandler ReconnectHost_TaskCompleted;
        public event RegisterVM_TaskCompletedEventHandler RegisterVM_TaskCompleted;
        public event RetrieveHardwareUptimeCompletedEventHandler RetrieveHardwareUptimeCompleted;
        public event ShutdownHost_TaskCompletedEventHandler ShutdownHost_TaskCompleted;
        public event UnregisterAndDestroy_TaskCompletedEventHandler UnregisterAndDestroy_TaskCompleted;
        public event UpdateDVSHealthCheckConfig_TaskCompletedEventHandler UpdateDVSHealthCheckConfig_TaskCompleted;
        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public HostServiceTicket AcquireCimServicesTicket(ManagedObjectReference _this) {
            object[] results = this.Invoke("AcquireCimServicesTicket", new object[] { _this });
            return ((HostServiceTicket)(results[0]));
        }

        public void AcquireCimServicesTicketAsync(ManagedObjectReference _this) {
            this.AcquireCimServicesTicketAsync(_this, null);
        }

        public void AcquireCimServicesTicketAsync(ManagedObjectReference _this, object userState) {
            if ((this.AcquireCimServicesTicketOperationCompleted == null)) {
                this.AcquireCimServicesTicketOperationCompleted = new SendOrPostCallback(this.OnAcquireCimServicesTicketOperationCompleted);
            }
            this.InvokeAsync("AcquireCimServicesTicket", new object[] { _this }, this.AcquireCimServicesTicketOperationCompleted, userState);
        }

        private void OnAcquireCimServicesTicketOperationCompleted(object arg) {
            if ((this.AcquireCimServicesTicketCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.AcquireCimServicesTicketCompleted(this, new AcquireCimServicesTicketCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ManagedObjectReference AddStandaloneHost_Task(ManagedObjectReference _this, HostConnectSpec spec, ComputeResourceConfigSpec compResSpec, bool addConnected, string license) {
            object[] results = this.Invoke("AddStandaloneHost_Task", new object[] { _this, spec, compResSpec, addConnected, license });
            return ((ManagedObjectReference)(results[0]));
        }

        public void AddStandaloneHost_TaskAsync(ManagedObjectReference _this, HostConnectSpec spec, ComputeResourceConfigSpec compResSpec, bool addConnected, string license) {
            this.AddStandaloneHost_TaskAsync(_this, spec, compResSpec, addConnected, license, null);
        }

        public void AddStandaloneHost_TaskAsync(ManagedObjectReference _this, HostConnectSpec spec, ComputeResourceConfigSpec compResSpec, bool addConnected, string license, object userState) {
            if ((this.AddStandaloneHost_TaskOperationCompleted == null)) {
                this.AddStandaloneHost_TaskOperationCompleted = new SendOrPostCallback(this.OnAddStandaloneHost_TaskOperationCompleted);
            }
            this.InvokeAsync("AddStandaloneHost_Task", new object[] { _this, spec, compResSpec, addConnected, license }, this.AddStandaloneHost_TaskOperationCompleted, userState);
        }

        private void OnAddStandaloneHost_TaskOperationCompleted(object arg) {
            if ((this.AddStandaloneHost_TaskCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.AddStandaloneHost_TaskCompleted(this, new AddStandaloneHost_TaskCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public string AllocateIpv4Address(ManagedObjectReference _this, ManagedObjectReference dc, int poolId, string allocationId) {
            object[] results = this.Invoke("AllocateIpv4Address", new object[] { _this, dc, poolId, allocationId });
            return ((string)(results[0]));
        }

        public void AllocateIpv4AddressAsync(ManagedObjectReference _this, ManagedObjectReference dc, int poolId, string allocationId) {
            this.AllocateIpv4AddressAsync(_this, dc, poolId, allocationId, null);
        }

        public void AllocateIpv4AddressAsync(ManagedObjectReference _this, ManagedObjectReference dc, int poolId, string allocationId, object userState) {
            if ((this.AllocateIpv4AddressOperationCompleted == null)) {
                this.AllocateIpv4AddressOperationCompleted = new SendOrPostCallback(this.OnAllocateIpv4AddressOperationCompleted);
            }
            this.InvokeAsync("AllocateIpv4Address", new object[] { _this, dc, poolId, allocationId }, this.AllocateIpv4AddressOperationCompleted, userState);
        }

        private void OnAllocateIpv4AddressOperationCompleted(object arg) {
            if ((this.AllocateIpv4AddressCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.AllocateIpv4AddressCompleted(this, new AllocateIpv4AddressCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public string AllocateIpv6Address(ManagedObjectReference _this, ManagedObjectReference dc, int poolId, string allocationId) {
            object[] results = this.Invoke("AllocateIpv6Address", new object[] { _this, dc, poolId, allocationId });
            return ((string)(results[0]));
        }

        public void AllocateIpv6AddressAsync(ManagedObjectReference _this, ManagedObjectReference dc, int poolId, string allocationId) {
            this.AllocateIpv6AddressAsync(_this, dc, poolId, allocationId, null);
        }

        public void AllocateIpv6AddressAsync(ManagedObjectReference _this, ManagedObjectReference dc, int poolId, string allocationId, object userState) {
            if ((this.AllocateIpv6AddressOperationCompleted == null)) {
                this.AllocateIpv6AddressOperationCompleted = new SendOrPostCallback(this.OnAllocateIpv6AddressOperationCompleted);
            }
            this.InvokeAsync("AllocateIpv6Address", new object[] { _this, dc, poolId, allocationId }, this.AllocateIpv6AddressOperationCompleted, userState);
        }

        private void OnAllocateIpv6AddressOperationCompleted(object arg) {
            if ((this.AllocateIpv6AddressCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.AllocateIpv6AddressCompleted(this, new AllocateIpv6AddressCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ManagedObjectReference CopyDatastoreFile_Task(ManagedObjectReference _this, string sourceName, ManagedObjectReference sourceDatacenter, string destinationName, ManagedObjectReference destinationDatacenter, bool force, [XmlIgnore] bool forceSpecified) {
            object[] results = this.Invoke("CopyDatastoreFile_Task", new object[] { _this, sourceName, sourceDatacenter, destinationName, destinationDatacenter, force, forceSpecified });
            return ((ManagedObjectReference)(results[0]));
        }

        public void CopyDatastoreFile_TaskAsync(ManagedObjectReference _this, string sourceName, ManagedObjectReference sourceDatacenter, string destinationName, ManagedObjectReference destinationDatacenter, bool force, bool forceSpecified) {
            this.CopyDatastoreFile_TaskAsync(_this, sourceName, sourceDatacenter, destinationName, destinationDatacenter, force, forceSpecified, null);
        }

        public void CopyDatastoreFile_TaskAsync(ManagedObjectReference _this, string sourceName, ManagedObjectReference sourceDatacenter, string destinationName, ManagedObjectReference destinationDatacenter, bool force, bool forceSpecified, object userState) {
            if ((this.CopyDatastoreFile_TaskOperationCompleted == null)) {
                this.CopyDatastoreFile_TaskOperationCompleted = new SendOrPostCallback(this.OnCopyDatastoreFile_TaskOperationCompleted);
            }
            this.InvokeAsync("CopyDatastoreFile_Task", new object[] { _this, sourceName, sourceDatacenter, destinationName, destinationDatacenter, force, forceSpecified }, this.CopyDatastoreFile_TaskOperationCompleted, userState);
        }

        private void OnCopyDatastoreFile_TaskOperationCompleted(object arg) {
            if ((this.CopyDatastoreFile_TaskCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.CopyDatastoreFile_TaskCompleted(this, new CopyDatastoreFile_TaskCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ManagedObjectReference CreateCluster(ManagedObjectReference _this, string name, ClusterConfigSpec spec) {
            object[] results = this.Invoke("CreateCluster", new object[] { _this, name, spec });
            return ((ManagedObjectReference)(results[0]));
        }

        public void CreateClusterAsync(ManagedObjectReference _this, string name, ClusterConfigSpec spec) {
            this.CreateClusterAsync(_this, name, spec, null);
        }

        public void CreateClusterAsync(ManagedObjectReference _this, string name, ClusterConfigSpec spec, object userState) {
            if ((this.CreateClusterOperationCompleted == null)) {
                this.CreateClusterOperationCompleted = new SendOrPostCallback(this.OnCreateClusterOperationCompleted);
            }
            this.InvokeAsync("CreateCluster", new object[] { _this, name, spec }, this.CreateClusterOperationCompleted, userState);
        }

        private void OnCreateClusterOperationCompleted(object arg) {
            if ((this.CreateClusterCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.CreateClusterCompleted(this, new CreateClusterCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ManagedObjectReference CreateClusterEx(ManagedObjectReference _this, string name, ClusterConfigSpecEx spec) {
            object[] results = this.Invoke("CreateClusterEx", new object[] { _this, name, spec });
            return ((ManagedObjectReference)(results[0]));
        }

        public void CreateClusterExAsync(ManagedObjectReference _this, string name, ClusterConfigSpecEx spec) {
            this.CreateClusterExAsync(_this, name, spec, null);
        }

        public void CreateClusterExAsync(ManagedObjectReference _this, string name, ClusterConfigSpecEx spec, object userState) {
            if ((this.CreateClusterExOperationCompleted == null)) {
                this.CreateClusterExOperationCompleted = new SendOrPostCallback(this.OnCreateClusterExOperationCompleted);
            }
            this.InvokeAsync("CreateClusterEx", new object[] { _this, name, spec }, this.CreateClusterExOperationCompleted, userState);
        }

        private void OnCreateClusterExOperationCompleted(object arg) {
            if ((this.CreateClusterExCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.CreateClusterExCompleted(this, new CreateClusterExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ManagedObjectReference CreateDatacenter(ManagedObjectReference _this, string name) {
            object[] results = this.Invoke("CreateDatacenter", new object[] { _this, name });
            return ((ManagedObjectReference)(results[0]));
        }

        public void CreateDatacenterAsync(ManagedObjectReference _this, string name) {
            this.CreateDatacenterAsync(_this, name, null);
        }

        public void CreateDatacenterAsync(ManagedObjectReference _this, string name, object userState) {
            if ((this.CreateDatacenterOperationCompleted == null)) {
                this.CreateDatacenterOperationCompleted = new SendOrPostCallback(this.OnCreateDatacenterOperationCompleted);
            }
            this.InvokeAsync("CreateDatacenter", new object[] { _this, name }, this.CreateDatacenterOperationCompleted, userState);
        }

        private void OnCreateDatacenterOperationCompleted(object arg) {
            if ((this.CreateDatacenterCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.CreateDatacenterCompleted(this, new CreateDatacenterCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ManagedObjectReference CreateDVPortgroup_Task(ManagedObjectReference _this, DVPortgroupConfigSpec spec) {
            object[] results = this.Invoke("CreateDVPortgroup_Task", new object[] { _this, spec });
            return ((ManagedObjectReference)(results[0]));
        }

        public void CreateDVPortgroup_TaskAsync(ManagedObjectReference _this, DVPortgroupConfigSpec spec) {
            this.CreateDVPortgroup_TaskAsync(_this, spec, null);
        }

        public void CreateDVPortgroup_TaskAsync(ManagedObjectReference _this, DVPortgroupConfigSpec spec, object userState) {
            if ((this.CreateDVPortgroup_TaskOperationCompleted == null)) {
                this.CreateDVPortgroup_TaskOperationCompleted = new SendOrPostCallback(this.OnCreateDVPortgroup_TaskOperationCompleted);
            }
            this.InvokeAsync("CreateDVPortgroup_Task", new object[] { _this, spec }, this.CreateDVPortgroup_TaskOperationCompleted, userState);
        }

        private void OnCreateDVPortgroup_TaskOperationCompleted(object arg) {
            if ((this.CreateDVPortgroup_TaskCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.CreateDVPortgroup_TaskCompleted(this, new CreateDVPortgroup_TaskCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ManagedObjectReference CreateDVS_Task(ManagedObjectReference _this, DVSCreateSpec spec) {
            object[] results = this.Invoke("CreateDVS_Task", new object[] { _this, spec });
            return ((ManagedObjectReference)(results[0]));
        }

        public void CreateDVS_TaskAsync(ManagedObjectReference _this, DVSCreateSpec spec) {
            this.CreateDVS_TaskAsync(_this, spec, null);
        }

        public void CreateDVS_TaskAsync(ManagedObjectReference _this, DVSCreateSpec spec, object userState) {
            if ((this.CreateDVS_TaskOperationCompleted == null)) {
                this.CreateDVS_TaskOperationCompleted = new SendOrPostCallback(this.OnCreateDVS_TaskOperationCompleted);
            }
            this.InvokeAsync("CreateDVS_Task", new object[] { _this, spec }, this.CreateDVS_TaskOperationCompleted, userState);
        }

        private void OnCreateDVS_TaskOperationCompleted(object arg) {
            if ((this.CreateDVS_TaskCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.CreateDVS_TaskCompleted(this, new CreateDVS_TaskCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ManagedObjectReference CreateFolder(ManagedObjectReference _this, string name) {
            object[] results = this.Invoke("CreateFolder", new object[] { _this, name });
            return ((ManagedObjectReference)(results[0]));
        }

        public void CreateFolderAsync(ManagedObjectReference _this, string name) {
            this.CreateFolderAsync(_this, name, null);
        }

        public void CreateFolderAsync(ManagedObjectReference _this, string name, object userState) {
            if ((this.CreateFolderOperationCompleted == null)) {
                this.CreateFolderOperationCompleted = new SendOrPostCallback(this.OnCreateFolderOperationCompleted);
            }
            this.InvokeAsync("CreateFolder", new object[] { _this, name }, this.CreateFolderOperationCompleted, userState);
        }

        private void OnCreateFolderOperationCompleted(object arg) {
            if ((this.CreateFolderCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.CreateFolderCompleted(this, new CreateFolderCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public int CreateIpPool(ManagedObjectReference _this, ManagedObjectReference dc, IpPool pool) {
            object[] results = this.Invoke("CreateIpPool", new object[] { _this, dc, pool });
            return ((int)(results[0]));
        }

        public void CreateIpPoolAsync(ManagedObjectReference _this, ManagedObjectReference dc, IpPool pool) {
            this.CreateIpPoolAsync(_this, dc, pool, null);
        }

        public void CreateIpPoolAsync(ManagedObjectReference _this, ManagedObjectReference dc, IpPool pool, object userState) {
            if ((this.CreateIpPoolOperationCompleted == null)) {
                this.CreateIpPoolOperationCompleted = new SendOrPostCallback(this.OnCreateIpPoolOperationCompleted);
            }
            this.InvokeAsync("CreateIpPool", new object[] { _this, dc, pool }, this.CreateIpPoolOperationCompleted, userState);
        }

        private void OnCreateIpPoolOperationCompleted(object arg) {
            if ((this.CreateIpPoolCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.CreateIpPoolCompleted(this, new CreateIpPoolCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ManagedObjectReference CreateStoragePod(ManagedObjectReference _this, string name) {
            object[] results = this.Invoke("CreateStoragePod", new object[] { _this, name });
            return ((ManagedObjectReference)(results[0]));
        }

        public void CreateStoragePodAsync(ManagedObjectReference _this, string name) {
            this.CreateStoragePodAsync(_this, name, null);
        }

        public void CreateStoragePodAsync(ManagedObjectReference _this, string name, object userState) {
            if ((this.CreateStoragePodOperationCompleted == null)) {
                this.CreateStoragePodOperationCompleted = new SendOrPostCallback(this.OnCreateStoragePodOperationCompleted);
            }
            this.InvokeAsync("CreateStoragePod", new object[] { _this, name }, this.CreateStoragePodOperationCompleted, userState);
        }

        private void OnCreateStoragePodOperationCompleted(object arg) {
            if ((this.CreateStoragePodCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.CreateStoragePodCompleted(this, new CreateStoragePodCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ManagedObjectReference CreateVM_Task(ManagedObjectReference _this, VirtualMachineConfigSpec config, ManagedObjectReference pool, ManagedObjectReference host) {
            object[] results = this.Invoke("CreateVM_Task", new object[] { _this, config, pool, host });
            return ((ManagedObjectReference)(results[0]));
        }

        public void CreateVM_TaskAsync(ManagedObjectReference _this, VirtualMachineConfigSpec config, ManagedObjectReference pool, ManagedObjectReference host) {
            this.CreateVM_TaskAsync(_this, config, pool, host, null);
        }

        public void CreateVM_TaskAsync(ManagedObjectReference _this, VirtualMachineConfigSpec config, ManagedObjectReference pool, ManagedObjectReference host, object userState) {
            if ((this.CreateVM_TaskOperationCompleted == null)) {
                this.CreateVM_TaskOperationCompleted = new SendOrPostCallback(this.OnCreateVM_TaskOperationCompleted);
            }
            this.InvokeAsync("CreateVM_Task", new object[] { _this, config, pool, host }, this.CreateVM_TaskOperationCompleted, userState);
        }

        private void OnCreateVM_TaskOperationCompleted(object arg) {
            if ((this.CreateVM_TaskCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.CreateVM_TaskCompleted(this, new CreateVM_TaskCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ManagedObjectReference DeleteDatastoreFile_Task(ManagedObjectReference _this, string name, ManagedObjectReference datacenter) {
            object[] results = this.Invoke("DeleteDatastoreFile_Task", new object[] { _this, name, datacenter });
            return ((ManagedObjectReference)(results[0]));
        }

        public void DeleteDatastoreFile_TaskAsync(ManagedObjectReference _this, string name, ManagedObjectReference datacenter) {
            this.DeleteDatastoreFile_TaskAsync(_this, name, datacenter, null);
        }

        public void DeleteDatastoreFile_TaskAsync(ManagedObjectReference _this, string name, ManagedObjectReference datacenter, object userState) {
            if ((this.DeleteDatastoreFile_TaskOperationCompleted == null)) {
                this.DeleteDatastoreFile_TaskOperationCompleted = new SendOrPostCallback(this.OnDeleteDatastoreFile_TaskOperationCompleted);
            }
            this.InvokeAsync("DeleteDatastoreFile_Task", new object[] { _this, name, datacenter }, this.DeleteDatastoreFile_TaskOperationCompleted, userState);
        }

        private void OnDeleteDatastoreFile_TaskOperationCompleted(object arg) {
            if ((this.DeleteDatastoreFile_TaskCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.DeleteDatastoreFile_TaskCompleted(this, new DeleteDatastoreFile_TaskCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ManagedObjectReference DisconnectHost_Task(ManagedObjectReference _this) {
            object[] results = this.Invoke("DisconnectHost_Task", new object[] { _this });
            return ((ManagedObjectReference)(results[0]));
        }

        public void DisconnectHost_TaskAsync(ManagedObjectReference _this) {
            this.DisconnectHost_TaskAsync(_this, null);
        }

        public void DisconnectHost_TaskAsync(ManagedObjectReference _this, object userState) {
            if ((this.DisconnectHost_TaskOperationCompleted == null)) {
                this.DisconnectHost_TaskOperationCompleted = new SendOrPostCallback(this.OnDisconnectHost_TaskOperationCompleted);
            }
            this.InvokeAsync("DisconnectHost_Task", new object[] { _this }, this.DisconnectHost_TaskOperationCompleted, userState);
        }

        private void OnDisconnectHost_TaskOperationCompleted(object arg) {
            if ((this.DisconnectHost_TaskCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.DisconnectHost_TaskCompleted(this, new DisconnectHost_TaskCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ManagedObjectReference DVSRollback_Task(ManagedObjectReference _this, EntityBackupConfig entityBackup) {
            object[] results = this.Invoke("DVSRollback_Task", new object[] { _this, entityBackup });
            return ((ManagedObjectReference)(results[0]));
        }

        public void DVSRollback_TaskAsync(ManagedObjectReference _this, EntityBackupConfig entityBackup) {
            this.DVSRollback_TaskAsync(_this, entityBackup, null);
        }

        public void DVSRollback_TaskAsync(ManagedObjectReference _this, EntityBackupConfig entityBackup, object userState) {
            if ((this.DVSRollback_TaskOperationCompleted == null)) {
                this.DVSRollback_TaskOperationCompleted = new SendOrPostCallback(this.OnDVSRollback_TaskOperationCompleted);
            }
            this.InvokeAsync("DVSRollback_Task", new object[] { _this, entityBackup }, this.DVSRollback_TaskOperationCompleted, userState);
        }

        private void OnDVSRollback_TaskOperationCompleted(object arg) {
            if ((this.DVSRollback_TaskCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.DVSRollback_TaskCompleted(this, new DVSRollback_TaskCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ManagedObjectReference EnterMaintenanceMode_Task(ManagedObjectReference _this, int timeout, bool evacuatePoweredOffVms, [XmlIgnore] bool evacuatePoweredOffVmsSpecified, HostMaintenanceSpec maintenanceSpec) {
            object[] results = this.Invoke("EnterMaintenanceMode_Task", new object[] { _this, timeout, evacuatePoweredOffVms, evacuatePoweredOffVmsSpecified, maintenanceSpec });
            return ((ManagedObjectReference)(results[0]));
        }

        public void EnterMaintenanceMode_TaskAsync(ManagedObjectReference _this, int timeout, bool evacuatePoweredOffVms, bool evacuatePoweredOffVmsSpecified, HostMaintenanceSpec maintenanceSpec) {
            this.EnterMaintenanceMode_TaskAsync(_this, timeout, evacuatePoweredOffVms, evacuatePoweredOffVmsSpecified, maintenanceSpec, null);
        }

        public void EnterMaintenanceMode_TaskAsync(ManagedObjectReference _this, int timeout, bool evacuatePoweredOffVms, bool evacuatePoweredOffVmsSpecified, HostMaintenanceSpec maintenanceSpec, object userState) {
            if ((this.EnterMaintenanceMode_TaskOperationCompleted == null)) {
                this.EnterMaintenanceMode_TaskOperationCompleted = new SendOrPostCallback(this.OnEnterMaintenanceMode_TaskOperationCompleted);
            }
            this.InvokeAsync("EnterMaintenanceMode_Task", new object[] { _this, timeout, evacuatePoweredOffVms, evacuatePoweredOffVmsSpecified, maintenanceSpec }, this.EnterMaintenanceMode_TaskOperationCompleted, userState);
        }

        private void OnEnterMaintenanceMode_TaskOperationCompleted(object arg) {
            if ((this.EnterMaintenanceMode_TaskCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.EnterMaintenanceMode_TaskCompleted(this, new EnterMaintenanceMode_TaskCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ManagedObjectReference ExitMaintenanceMode_Task(ManagedObjectReference _this, int timeout) {
            object[] results = this.Invoke("ExitMaintenanceMode_Task", new object[] { _this, timeout });
            return ((ManagedObjectReference)(results[0]));
        }

        public void ExitMaintenanceMode_TaskAsync(ManagedObjectReference _this, int timeout) {
            this.ExitMaintenanceMode_TaskAsync(_this, timeout, null);
        }

        public void ExitMaintenanceMode_TaskAsync(ManagedObjectReference _this, int timeout, object userState) {
            if ((this.ExitMaintenanceMode_TaskOperationCompleted == null)) {
                this.ExitMaintenanceMode_TaskOperationCompleted = new SendOrPostCallback(this.OnExitMaintenanceMode_TaskOperationCompleted);
            }
            this.InvokeAsync("ExitMaintenanceMode_Task", new object[] { _this, timeout }, this.ExitMaintenanceMode_TaskOperationCompleted, userState);
        }

        private void OnExitMaintenanceMode_TaskOperationCompleted(object arg) {
            if ((this.ExitMaintenanceMode_TaskCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.ExitMaintenanceMode_TaskCompleted(this, new ExitMaintenanceMode_TaskCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public Extension FindExtension(ManagedObjectReference _this, string extensionKey) {
            object[] results = this.Invoke("FindExtension", new object[] { _this, extensionKey });
            return ((Extension)(results[0]));
        }

        public void FindExtensionAsync(ManagedObjectReference _this, string extensionKey) {
            this.FindExtensionAsync(_this, extensionKey, null);
        }

        public void FindExtensionAsync(ManagedObjectReference _this, string extensionKey, object userState) {
            if ((this.FindExtensionOperationCompleted == null)) {
                this.FindExtensionOperationCompleted = new SendOrPostCallback(this.OnFindExtensionOperationCompleted);
            }
            this.InvokeAsync("FindExtension", new object[] { _this, extensionKey }, this.FindExtensionOperationCompleted, userState);
        }

        private void OnFindExtensionOperationCompleted(object arg) {
            if ((this.FindExtensionCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.FindExtensionCompleted(this, new FindExtensionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public string GetPublicKey(ManagedObjectReference _this) {
            object[] results = this.Invoke("GetPublicKey", new object[] { _this });
            return ((string)(results[0]));
        }

        public void GetPublicKeyAsync(ManagedObjectReference _this) {
            this.GetPublicKeyAsync(_this, null);
        }

        public void GetPublicKeyAsync(ManagedObjectReference _this, object userState) {
            if ((this.GetPublicKeyOperationCompleted == null)) {
                this.GetPublicKeyOperationCompleted = new SendOrPostCallback(this.OnGetPublicKeyOperationCompleted);
            }
            this.InvokeAsync("GetPublicKey", new object[] { _this }, this.GetPublicKeyOperationCompleted, userState);
        }

        private void OnGetPublicKeyOperationCompleted(object arg) {
            if ((this.GetPublicKeyCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.GetPublicKeyCompleted(this, new GetPublicKeyCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public HttpNfcLeaseManifestEntry[] HttpNfcLeaseGetManifest(ManagedObjectReference _this) {
            object[] results = this.Invoke("HttpNfcLeaseGetManifest", new object[] { _this });
            return ((HttpNfcLeaseManifestEntry[])(results[0]));
        }

        public void HttpNfcLeaseGetManifestAsync(ManagedObjectReference _this) {
            this.HttpNfcLeaseGetManifestAsync(_this, null);
        }

        public void HttpNfcLeaseGetManifestAsync(ManagedObjectReference _this, object userState) {
            if ((this.HttpNfcLeaseGetManifestOperationCompleted == null)) {
                this.HttpNfcLeaseGetManifestOperationCompleted = new SendOrPostCallback(this.OnHttpNfcLeaseGetManifestOperationCompleted);
            }
            this.InvokeAsync("HttpNfcLeaseGetManifest", new object[] { _this }, this.HttpNfcLeaseGetManifestOperationCompleted, userState);
        }

        private void OnHttpNfcLeaseGetManifestOperationCompleted(object arg) {
            if ((this.HttpNfcLeaseGetManifestCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.HttpNfcLeaseGetManifestCompleted(this, new HttpNfcLeaseGetManifestCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ManagedObjectReference LookupDvPortGroup(ManagedObjectReference _this, string portgroupKey) {
            object[] results = this.Invoke("LookupDvPortGroup", new object[] { _this, portgroupKey });
            return ((ManagedObjectReference)(results[0]));
        }

        public void LookupDvPortGroupAsync(ManagedObjectReference _this, string portgroupKey) {
            this.LookupDvPortGroupAsync(_this, portgroupKey, null);
        }

        public void LookupDvPortGroupAsync(ManagedObjectReference _this, string portgroupKey, object userState) {
            if ((this.LookupDvPortGroupOperationCompleted == null)) {
                this.LookupDvPortGroupOperationCompleted = new SendOrPostCallback(this.OnLookupDvPortGroupOperationCompleted);
            }
            this.InvokeAsync("LookupDvPortGroup", new object[] { _this, portgroupKey }, this.LookupDvPortGroupOperationCompleted, userState);
        }

        private void OnLookupDvPortGroupOperationCompleted(object arg) {
            if ((this.LookupDvPortGroupCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.LookupDvPortGroupCompleted(this, new LookupDvPortGroupCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ManagedObjectReference MoveDatastoreFile_Task(ManagedObjectReference _this, string sourceName, ManagedObjectReference sourceDatacenter, string destinationName, ManagedObjectReference destinationDatacenter, bool force, [XmlIgnore] bool forceSpecified) {
            object[] results = this.Invoke("MoveDatastoreFile_Task", new object[] { _this, sourceName, sourceDatacenter, destinationName, destinationDatacenter, force, forceSpecified });
            return ((ManagedObjectReference)(results[0]));
        }

        public void MoveDatastoreFile_TaskAsync(ManagedObjectReference _this, string sourceName, ManagedObjectReference sourceDatacenter, string destinationName, ManagedObjectReference destinationDatacenter, bool force, bool forceSpecified) {
            this.MoveDatastoreFile_TaskAsync(_this, sourceName, sourceDatacenter, destinationName, destinationDatacenter, force, forceSpecified, null);
        }

        public void MoveDatastoreFile_TaskAsync(ManagedObjectReference _this, string sourceName, ManagedObjectReference sourceDatacenter, string destinationName, ManagedObjectReference destinationDatacenter, bool force, bool forceSpecified, object userState) {
            if ((this.MoveDatastoreFile_TaskOperationCompleted == null)) {
                this.MoveDatastoreFile_TaskOperationCompleted = new SendOrPostCallback(this.OnMoveDatastoreFile_TaskOperationCompleted);
            }
            this.InvokeAsync("MoveDatastoreFile_Task", new object[] { _this, sourceName, sourceDatacenter, destinationName, destinationDatacenter, force, forceSpecified }, this.MoveDatastoreFile_TaskOperationCompleted, userState);
        }

        private void OnMoveDatastoreFile_TaskOperationCompleted(object arg) {
            if ((this.MoveDatastoreFile_TaskCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.MoveDatastoreFile_TaskCompleted(this, new MoveDatastoreFile_TaskCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ManagedObjectReference MoveIntoFolder_Task(ManagedObjectReference _this, [XmlElement("list")] ManagedObjectReference[] list) {
            object[] results = this.Invoke("MoveIntoFolder_Task", new object[] { _this, list });
            return ((ManagedObjectReference)(results[0]));
        }

        public void MoveIntoFolder_TaskAsync(ManagedObjectReference _this, ManagedObjectReference[] list) {
            this.MoveIntoFolder_TaskAsync(_this, list, null);
        }

        public void MoveIntoFolder_TaskAsync(ManagedObjectReference _this, ManagedObjectReference[] list, object userState) {
            if ((this.MoveIntoFolder_TaskOperationCompleted == null)) {
                this.MoveIntoFolder_TaskOperationCompleted = new SendOrPostCallback(this.OnMoveIntoFolder_TaskOperationCompleted);
            }
            this.InvokeAsync("MoveIntoFolder_Task", new object[] { _this, list }, this.MoveIntoFolder_TaskOperationCompleted, userState);
        }

        private void OnMoveIntoFolder_TaskOperationCompleted(object arg) {
            if ((this.MoveIntoFolder_TaskCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.MoveIntoFolder_TaskCompleted(this, new MoveIntoFolder_TaskCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ManagedObjectReference PowerDownHostToStandBy_Task(ManagedObjectReference _this, int timeoutSec, bool evacuatePoweredOffVms, [XmlIgnore] bool evacuatePoweredOffVmsSpecified) {
            object[] results = this.Invoke("PowerDownHostToStandBy_Task", new object[] { _this, timeoutSec, evacuatePoweredOffVms, evacuatePoweredOffVmsSpecified });
            return ((ManagedObjectReference)(results[0]));
        }

        public void PowerDownHostToStandBy_TaskAsync(ManagedObjectReference _this, int timeoutSec, bool evacuatePoweredOffVms, bool evacuatePoweredOffVmsSpecified) {
            this.PowerDownHostToStandBy_TaskAsync(_this, timeoutSec, evacuatePoweredOffVms, evacuatePoweredOffVmsSpecified, null);
        }

        public void PowerDownHostToStandBy_TaskAsync(ManagedObjectReference _this, int timeoutSec, bool evacuatePoweredOffVms, bool evacuatePoweredOffVmsSpecified, object userState) {
            if ((this.PowerDownHostToStandBy_TaskOperationCompleted == null)) {
                this.PowerDownHostToStandBy_TaskOperationCompleted = new SendOrPostCallback(this.OnPowerDownHostToStandBy_TaskOperationCompleted);
            }
            this.InvokeAsync("PowerDownHostToStandBy_Task", new object[] { _this, timeoutSec, evacuatePoweredOffVms, evacuatePoweredOffVmsSpecified }, this.PowerDownHostToStandBy_TaskOperationCompleted, userState);
        }

        private void OnPowerDownHostToStandBy_TaskOperationCompleted(object arg) {
            if ((this.PowerDownHostToStandBy_TaskCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.PowerDownHostToStandBy_TaskCompleted(this, new PowerDownHostToStandBy_TaskCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ManagedObjectReference PowerUpHostFromStandBy_Task(ManagedObjectReference _this, int timeoutSec) {
            object[] results = this.Invoke("PowerUpHostFromStandBy_Task", new object[] { _this, timeoutSec });
            return ((ManagedObjectReference)(results[0]));
        }

        public void PowerUpHostFromStandBy_TaskAsync(ManagedObjectReference _this, int timeoutSec) {
            this.PowerUpHostFromStandBy_TaskAsync(_this, timeoutSec, null);
        }

        public void PowerUpHostFromStandBy_TaskAsync(ManagedObjectReference _this, int timeoutSec, object userState) {
            if ((this.PowerUpHostFromStandBy_TaskOperationCompleted == null)) {
                this.PowerUpHostFromStandBy_TaskOperationCompleted = new SendOrPostCallback(this.OnPowerUpHostFromStandBy_TaskOperationCompleted);
            }
            this.InvokeAsync("PowerUpHostFromStandBy_Task", new object[] { _this, timeoutSec }, this.PowerUpHostFromStandBy_TaskOperationCompleted, userState);
        }

        private void OnPowerUpHostFromStandBy_TaskOperationCompleted(object arg) {
            if ((this.PowerUpHostFromStandBy_TaskCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.PowerUpHostFromStandBy_TaskCompleted(this, new PowerUpHostFromStandBy_TaskCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public VirtualMachineConfigOption QueryConfigOption(ManagedObjectReference _this, string key, ManagedObjectReference host) {
            object[] results = this.Invoke("QueryConfigOption", new object[] { _this, key, host });
            return ((VirtualMachineConfigOption)(results[0]));
        }

        public void QueryConfigOptionAsync(ManagedObjectReference _this, string key, ManagedObjectReference host) {
            this.QueryConfigOptionAsync(_this, key, host, null);
        }

        public void QueryConfigOptionAsync(ManagedObjectReference _this, string key, ManagedObjectReference host, object userState) {
            if ((this.QueryConfigOptionOperationCompleted == null)) {
                this.QueryConfigOptionOperationCompleted = new SendOrPostCallback(this.OnQueryConfigOptionOperationCompleted);
            }
            this.InvokeAsync("QueryConfigOption", new object[] { _this, key, host }, this.QueryConfigOptionOperationCompleted, userState);
        }

        private void OnQueryConfigOptionOperationCompleted(object arg) {
            if ((this.QueryConfigOptionCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.QueryConfigOptionCompleted(this, new QueryConfigOptionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public VirtualMachineConfigOptionDescriptor[] QueryConfigOptionDescriptor(ManagedObjectReference _this) {
            object[] results = this.Invoke("QueryConfigOptionDescriptor", new object[] { _this });
            return ((VirtualMachineConfigOptionDescriptor[])(results[0]));
        }

        public void QueryConfigOptionDescriptorAsync(ManagedObjectReference _this) {
            this.QueryConfigOptionDescriptorAsync(_this, null);
        }

        public void QueryConfigOptionDescriptorAsync(ManagedObjectReference _this, object userState) {
            if ((this.QueryConfigOptionDescriptorOperationCompleted == null)) {
                this.QueryConfigOptionDescriptorOperationCompleted = new SendOrPostCallback(this.OnQueryConfigOptionDescriptorOperationCompleted);
            }
            this.InvokeAsync("QueryConfigOptionDescriptor", new object[] { _this }, this.QueryConfigOptionDescriptorOperationCompleted, userState);
        }

        private void OnQueryConfigOptionDescriptorOperationCompleted(object arg) {
            if ((this.QueryConfigOptionDescriptorCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.QueryConfigOptionDescriptorCompleted(this, new QueryConfigOptionDescriptorCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ConfigTarget QueryConfigTarget(ManagedObjectReference _this, ManagedObjectReference host) {
            object[] results = this.Invoke("QueryConfigTarget", new object[] { _this, host });
            return ((ConfigTarget)(results[0]));
        }

        public void QueryConfigTargetAsync(ManagedObjectReference _this, ManagedObjectReference host) {
            this.QueryConfigTargetAsync(_this, host, null);
        }

        public void QueryConfigTargetAsync(ManagedObjectReference _this, ManagedObjectReference host, object userState) {
            if ((this.QueryConfigTargetOperationCompleted == null)) {
                this.QueryConfigTargetOperationCompleted = new SendOrPostCallback(this.OnQueryConfigTargetOperationCompleted);
            }
            this.InvokeAsync("QueryConfigTarget", new object[] { _this, host }, this.QueryConfigTargetOperationCompleted, userState);
        }

        private void OnQueryConfigTargetOperationCompleted(object arg) {
            if ((this.QueryConfigTargetCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.QueryConfigTargetCompleted(this, new QueryConfigTargetCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ExtensionManagerIpAllocationUsage[] QueryExtensionIpAllocationUsage(ManagedObjectReference _this, [XmlElement("extensionKeys")] string[] extensionKeys) {
            object[] results = this.Invoke("QueryExtensionIpAllocationUsage", new object[] { _this, extensionKeys });
            return ((ExtensionManagerIpAllocationUsage[])(results[0]));
        }

        public void QueryExtensionIpAllocationUsageAsync(ManagedObjectReference _this, string[] extensionKeys) {
            this.QueryExtensionIpAllocationUsageAsync(_this, extensionKeys, null);
        }

        public void QueryExtensionIpAllocationUsageAsync(ManagedObjectReference _this, string[] extensionKeys, object userState) {
            if ((this.QueryExtensionIpAllocationUsageOperationCompleted == null)) {
                this.QueryExtensionIpAllocationUsageOperationCompleted = new SendOrPostCallback(this.OnQueryExtensionIpAllocationUsageOperationCompleted);
            }
            this.InvokeAsync("QueryExtensionIpAllocationUsage", new object[] { _this, extensionKeys }, this.QueryExtensionIpAllocationUsageOperationCompleted, userState);
        }

        private void OnQueryExtensionIpAllocationUsageOperationCompleted(object arg) {
            if ((this.QueryExtensionIpAllocationUsageCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.QueryExtensionIpAllocationUsageCompleted(this, new QueryExtensionIpAllocationUsageCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public HostConnectInfo QueryHostConnectionInfo(ManagedObjectReference _this) {
            object[] results = this.Invoke("QueryHostConnectionInfo", new object[] { _this });
            return ((HostConnectInfo)(results[0]));
        }

        public void QueryHostConnectionInfoAsync(ManagedObjectReference _this) {
            this.QueryHostConnectionInfoAsync(_this, null);
        }

        public void QueryHostConnectionInfoAsync(ManagedObjectReference _this, object userState) {
            if ((this.QueryHostConnectionInfoOperationCompleted == null)) {
                this.QueryHostConnectionInfoOperationCompleted = new SendOrPostCallback(this.OnQueryHostConnectionInfoOperationCompleted);
            }
            this.InvokeAsync("QueryHostConnectionInfo", new object[] { _this }, this.QueryHostConnectionInfoOperationCompleted, userState);
        }

        private void OnQueryHostConnectionInfoOperationCompleted(object arg) {
            if ((this.QueryHostConnectionInfoCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.QueryHostConnectionInfoCompleted(this, new QueryHostConnectionInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public IpPoolManagerIpAllocation[] QueryIPAllocations(ManagedObjectReference _this, ManagedObjectReference dc, int poolId, string extensionKey) {
            object[] results = this.Invoke("QueryIPAllocations", new object[] { _this, dc, poolId, extensionKey });
            return ((IpPoolManagerIpAllocation[])(results[0]));
        }

        public void QueryIPAllocationsAsync(ManagedObjectReference _this, ManagedObjectReference dc, int poolId, string extensionKey) {
            this.QueryIPAllocationsAsync(_this, dc, poolId, extensionKey, null);
        }

        public void QueryIPAllocationsAsync(ManagedObjectReference _this, ManagedObjectReference dc, int poolId, string extensionKey, object userState) {
            if ((this.QueryIPAllocationsOperationCompleted == null)) {
                this.QueryIPAllocationsOperationCompleted = new SendOrPostCallback(this.OnQueryIPAllocationsOperationCompleted);
            }
            this.InvokeAsync("QueryIPAllocations", new object[] { _this, dc, poolId, extensionKey }, this.QueryIPAllocationsOperationCompleted, userState);
        }

        private void OnQueryIPAllocationsOperationCompleted(object arg) {
            if ((this.QueryIPAllocationsCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.QueryIPAllocationsCompleted(this, new QueryIPAllocationsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public IpPool[] QueryIpPools(ManagedObjectReference _this, ManagedObjectReference dc) {
            object[] results = this.Invoke("QueryIpPools", new object[] { _this, dc });
            return ((IpPool[])(results[0]));
        }

        public void QueryIpPoolsAsync(ManagedObjectReference _this, ManagedObjectReference dc) {
            this.QueryIpPoolsAsync(_this, dc, null);
        }

        public void QueryIpPoolsAsync(ManagedObjectReference _this, ManagedObjectReference dc, object userState) {
            if ((this.QueryIpPoolsOperationCompleted == null)) {
                this.QueryIpPoolsOperationCompleted = new SendOrPostCallback(this.OnQueryIpPoolsOperationCompleted);
            }
            this.InvokeAsync("QueryIpPools", new object[] { _this, dc }, this.QueryIpPoolsOperationCompleted, userState);
        }

        private void OnQueryIpPoolsOperationCompleted(object arg) {
            if ((this.QueryIpPoolsCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.QueryIpPoolsCompleted(this, new QueryIpPoolsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ManagedObjectReference[] QueryManagedBy(ManagedObjectReference _this, string extensionKey) {
            object[] results = this.Invoke("QueryManagedBy", new object[] { _this, extensionKey });
            return ((ManagedObjectReference[])(results[0]));
        }

        public void QueryManagedByAsync(ManagedObjectReference _this, string extensionKey) {
            this.QueryManagedByAsync(_this, extensionKey, null);
        }

        public void QueryManagedByAsync(ManagedObjectReference _this, string extensionKey, object userState) {
            if ((this.QueryManagedByOperationCompleted == null)) {
                this.QueryManagedByOperationCompleted = new SendOrPostCallback(this.OnQueryManagedByOperationCompleted);
            }
            this.InvokeAsync("QueryManagedBy", new object[] { _this, extensionKey }, this.QueryManagedByOperationCompleted, userState);
        }

        private void OnQueryManagedByOperationCompleted(object arg) {
            if ((this.QueryManagedByCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.QueryManagedByCompleted(this, new QueryManagedByCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public long QueryMemoryOverhead(ManagedObjectReference _this, long memorySize, int videoRamSize, [XmlIgnore] bool videoRamSizeSpecified, int numVcpus) {
            object[] results = this.Invoke("QueryMemoryOverhead", new object[] { _this, memorySize, videoRamSize, videoRamSizeSpecified, numVcpus });
            return ((long)(results[0]));
        }

        public void QueryMemoryOverheadAsync(ManagedObjectReference _this, long memorySize, int videoRamSize, bool videoRamSizeSpecified, int numVcpus) {
            this.QueryMemoryOverheadAsync(_this, memorySize, videoRamSize, videoRamSizeSpecified, numVcpus, null);
        }

        public void QueryMemoryOverheadAsync(ManagedObjectReference _this, long memorySize, int videoRamSize, bool videoRamSizeSpecified, int numVcpus, object userState) {
            if ((this.QueryMemoryOverheadOperationCompleted == null)) {
                this.QueryMemoryOverheadOperationCompleted = new SendOrPostCallback(this.OnQueryMemoryOverheadOperationCompleted);
            }
            this.InvokeAsync("QueryMemoryOverhead", new object[] { _this, memorySize, videoRamSize, videoRamSizeSpecified, numVcpus }, this.QueryMemoryOverheadOperationCompleted, userState);
        }

        private void OnQueryMemoryOverheadOperationCompleted(object arg) {
            if ((this.QueryMemoryOverheadCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.QueryMemoryOverheadCompleted(this, new QueryMemoryOverheadCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public long QueryMemoryOverheadEx(ManagedObjectReference _this, VirtualMachineConfigInfo vmConfigInfo) {
            object[] results = this.Invoke("QueryMemoryOverheadEx", new object[] { _this, vmConfigInfo });
            return ((long)(results[0]));
        }

        public void QueryMemoryOverheadExAsync(ManagedObjectReference _this, VirtualMachineConfigInfo vmConfigInfo) {
            this.QueryMemoryOverheadExAsync(_this, vmConfigInfo, null);
        }

        public void QueryMemoryOverheadExAsync(ManagedObjectReference _this, VirtualMachineConfigInfo vmConfigInfo, object userState) {
            if ((this.QueryMemoryOverheadExOperationCompleted == null)) {
                this.QueryMemoryOverheadExOperationCompleted = new SendOrPostCallback(this.OnQueryMemoryOverheadExOperationCompleted);
            }
            this.InvokeAsync("QueryMemoryOverheadEx", new object[] { _this, vmConfigInfo }, this.QueryMemoryOverheadExOperationCompleted, userState);
        }

        private void OnQueryMemoryOverheadExOperationCompleted(object arg) {
            if ((this.QueryMemoryOverheadExCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.QueryMemoryOverheadExCompleted(this, new QueryMemoryOverheadExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public HostCapability QueryTargetCapabilities(ManagedObjectReference _this, ManagedObjectReference host) {
            object[] results = this.Invoke("QueryTargetCapabilities", new object[] { _this, host });
            return ((HostCapability)(results[0]));
        }

        public void QueryTargetCapabilitiesAsync(ManagedObjectReference _this, ManagedObjectReference host) {
            this.QueryTargetCapabilitiesAsync(_this, host, null);
        }

        public void QueryTargetCapabilitiesAsync(ManagedObjectReference _this, ManagedObjectReference host, object userState) {
            if ((this.QueryTargetCapabilitiesOperationCompleted == null)) {
                this.QueryTargetCapabilitiesOperationCompleted = new SendOrPostCallback(this.OnQueryTargetCapabilitiesOperationCompleted);
            }
            this.InvokeAsync("QueryTargetCapabilities", new object[] { _this, host }, this.QueryTargetCapabilitiesOperationCompleted, userState);
        }

        private void OnQueryTargetCapabilitiesOperationCompleted(object arg) {
            if ((this.QueryTargetCapabilitiesCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.QueryTargetCapabilitiesCompleted(this, new QueryTargetCapabilitiesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public HostTpmAttestationReport QueryTpmAttestationReport(ManagedObjectReference _this) {
            object[] results = this.Invoke("QueryTpmAttestationReport", new object[] { _this });
            return ((HostTpmAttestationReport)(results[0]));
        }

        public void QueryTpmAttestationReportAsync(ManagedObjectReference _this) {
            this.QueryTpmAttestationReportAsync(_this, null);
        }

        public void QueryTpmAttestationReportAsync(ManagedObjectReference _this, object userState) {
            if ((this.QueryTpmAttestationReportOperationCompleted == null)) {
                this.QueryTpmAttestationReportOperationCompleted = new SendOrPostCallback(this.OnQueryTpmAttestationReportOperationCompleted);
            }
            this.InvokeAsync("QueryTpmAttestationReport", new object[] { _this }, this.QueryTpmAttestationReportOperationCompleted, userState);
        }

        private void OnQueryTpmAttestationReportOperationCompleted(object arg) {
            if ((this.QueryTpmAttestationReportCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.QueryTpmAttestationReportCompleted(this, new QueryTpmAttestationReportCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ManagedObjectReference RebootHost_Task(ManagedObjectReference _this, bool force) {
            object[] results = this.Invoke("RebootHost_Task", new object[] { _this, force });
            return ((ManagedObjectReference)(results[0]));
        }

        public void RebootHost_TaskAsync(ManagedObjectReference _this, bool force) {
            this.RebootHost_TaskAsync(_this, force, null);
        }

        public void RebootHost_TaskAsync(ManagedObjectReference _this, bool force, object userState) {
            if ((this.RebootHost_TaskOperationCompleted == null)) {
                this.RebootHost_TaskOperationCompleted = new SendOrPostCallback(this.OnRebootHost_TaskOperationCompleted);
            }
            this.InvokeAsync("RebootHost_Task", new object[] { _this, force }, this.RebootHost_TaskOperationCompleted, userState);
        }

        private void OnRebootHost_TaskOperationCompleted(object arg) {
            if ((this.RebootHost_TaskCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.RebootHost_TaskCompleted(this, new RebootHost_TaskCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ManagedObjectReference ReconfigureHostForDAS_Task(ManagedObjectReference _this) {
            object[] results = this.Invoke("ReconfigureHostForDAS_Task", new object[] { _this });
            return ((ManagedObjectReference)(results[0]));
        }

        public void ReconfigureHostForDAS_TaskAsync(ManagedObjectReference _this) {
            this.ReconfigureHostForDAS_TaskAsync(_this, null);
        }

        public void ReconfigureHostForDAS_TaskAsync(ManagedObjectReference _this, object userState) {
            if ((this.ReconfigureHostForDAS_TaskOperationCompleted == null)) {
                this.ReconfigureHostForDAS_TaskOperationCompleted = new SendOrPostCallback(this.OnReconfigureHostForDAS_TaskOperationCompleted);
            }
            this.InvokeAsync("ReconfigureHostForDAS_Task", new object[] { _this }, this.ReconfigureHostForDAS_TaskOperationCompleted, userState);
        }

        private void OnReconfigureHostForDAS_TaskOperationCompleted(object arg) {
            if ((this.ReconfigureHostForDAS_TaskCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.ReconfigureHostForDAS_TaskCompleted(this, new ReconfigureHostForDAS_TaskCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ManagedObjectReference ReconnectHost_Task(ManagedObjectReference _this, HostConnectSpec cnxSpec, HostSystemReconnectSpec reconnectSpec) {
            object[] results = this.Invoke("ReconnectHost_Task", new object[] { _this, cnxSpec, reconnectSpec });
            return ((ManagedObjectReference)(results[0]));
        }

        public void ReconnectHost_TaskAsync(ManagedObjectReference _this, HostConnectSpec cnxSpec, HostSystemReconnectSpec reconnectSpec) {
            this.ReconnectHost_TaskAsync(_this, cnxSpec, reconnectSpec, null);
        }

        public void ReconnectHost_TaskAsync(ManagedObjectReference _this, HostConnectSpec cnxSpec, HostSystemReconnectSpec reconnectSpec, object userState) {
            if ((this.ReconnectHost_TaskOperationCompleted == null)) {
                this.ReconnectHost_TaskOperationCompleted = new SendOrPostCallback(this.OnReconnectHost_TaskOperationCompleted);
            }
            this.InvokeAsync("ReconnectHost_Task", new object[] { _this, cnxSpec, reconnectSpec }, this.ReconnectHost_TaskOperationCompleted, userState);
        }

        private void OnReconnectHost_TaskOperationCompleted(object arg) {
            if ((this.ReconnectHost_TaskCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.ReconnectHost_TaskCompleted(this, new ReconnectHost_TaskCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ManagedObjectReference RegisterVM_Task(ManagedObjectReference _this, string path, string name, bool asTemplate, ManagedObjectReference pool, ManagedObjectReference host) {
            object[] results = this.Invoke("RegisterVM_Task", new object[] { _this, path, name, asTemplate, pool, host });
            return ((ManagedObjectReference)(results[0]));
        }

        public void RegisterVM_TaskAsync(ManagedObjectReference _this, string path, string name, bool asTemplate, ManagedObjectReference pool, ManagedObjectReference host) {
            this.RegisterVM_TaskAsync(_this, path, name, asTemplate, pool, host, null);
        }

        public void RegisterVM_TaskAsync(ManagedObjectReference _this, string path, string name, bool asTemplate, ManagedObjectReference pool, ManagedObjectReference host, object userState) {
            if ((this.RegisterVM_TaskOperationCompleted == null)) {
                this.RegisterVM_TaskOperationCompleted = new SendOrPostCallback(this.OnRegisterVM_TaskOperationCompleted);
            }
            this.InvokeAsync("RegisterVM_Task", new object[] { _this, path, name, asTemplate, pool, host }, this.RegisterVM_TaskOperationCompleted, userState);
        }

        private void OnRegisterVM_TaskOperationCompleted(object arg) {
            if ((this.RegisterVM_TaskCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.RegisterVM_TaskCompleted(this, new RegisterVM_TaskCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public long RetrieveHardwareUptime(ManagedObjectReference _this) {
            object[] results = this.Invoke("RetrieveHardwareUptime", new object[] { _this });
            return ((long)(results[0]));
        }

        public void RetrieveHardwareUptimeAsync(ManagedObjectReference _this) {
            this.RetrieveHardwareUptimeAsync(_this, null);
        }

        public void RetrieveHardwareUptimeAsync(ManagedObjectReference _this, object userState) {
            if ((this.RetrieveHardwareUptimeOperationCompleted == null)) {
                this.RetrieveHardwareUptimeOperationCompleted = new SendOrPostCallback(this.OnRetrieveHardwareUptimeOperationCompleted);
            }
            this.InvokeAsync("RetrieveHardwareUptime", new object[] { _this }, this.RetrieveHardwareUptimeOperationCompleted, userState);
        }

        private void OnRetrieveHardwareUptimeOperationCompleted(object arg) {
            if ((this.RetrieveHardwareUptimeCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.RetrieveHardwareUptimeCompleted(this, new RetrieveHardwareUptimeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ManagedObjectReference ShutdownHost_Task(ManagedObjectReference _this, bool force) {
            object[] results = this.Invoke("ShutdownHost_Task", new object[] { _this, force });
            return ((ManagedObjectReference)(results[0]));
        }

        public void ShutdownHost_TaskAsync(ManagedObjectReference _this, bool force) {
            this.ShutdownHost_TaskAsync(_this, force, null);
        }

        public void ShutdownHost_TaskAsync(ManagedObjectReference _this, bool force, object userState) {
            if ((this.ShutdownHost_TaskOperationCompleted == null)) {
                this.ShutdownHost_TaskOperationCompleted = new SendOrPostCallback(this.OnShutdownHost_TaskOperationCompleted);
            }
            this.InvokeAsync("ShutdownHost_Task", new object[] { _this, force }, this.ShutdownHost_TaskOperationCompleted, userState);
        }

        private void OnShutdownHost_TaskOperationCompleted(object arg) {
            if ((this.ShutdownHost_TaskCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.ShutdownHost_TaskCompleted(this, new ShutdownHost_TaskCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ManagedObjectReference UnregisterAndDestroy_Task(ManagedObjectReference _this) {
            object[] results = this.Invoke("UnregisterAndDestroy_Task", new object[] { _this });
            return ((ManagedObjectReference)(results[0]));
        }

        public void UnregisterAndDestroy_TaskAsync(ManagedObjectReference _this) {
            this.UnregisterAndDestroy_TaskAsync(_this, null);
        }

        public void UnregisterAndDestroy_TaskAsync(ManagedObjectReference _this, object userState) {
            if ((this.UnregisterAndDestroy_TaskOperationCompleted == null)) {
                this.UnregisterAndDestroy_TaskOperationCompleted = new SendOrPostCallback(this.OnUnregisterAndDestroy_TaskOperationCompleted);
            }
            this.InvokeAsync("UnregisterAndDestroy_Task", new object[] { _this }, this.UnregisterAndDestroy_TaskOperationCompleted, userState);
        }

        private void OnUnregisterAndDestroy_TaskOperationCompleted(object arg) {
            if ((this.UnregisterAndDestroy_TaskCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.UnregisterAndDestroy_TaskCompleted(this, new UnregisterAndDestroy_TaskCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ManagedObjectReference UpdateDVSHealthCheckConfig_Task(ManagedObjectReference _this, [XmlElement("healthCheckConfig")] DVSHealthCheckConfig[] healthCheckConfig) {
            object[] results = this.Invoke("UpdateDVSHealthCheckConfig_Task", new object[] { _this, healthCheckConfig });
            return ((ManagedObjectReference)(results[0]));
        }

        public void UpdateDVSHealthCheckConfig_TaskAsync(ManagedObjectReference _this, DVSHealthCheckConfig[] healthCheckConfig) {
            this.UpdateDVSHealthCheckConfig_TaskAsync(_this, healthCheckConfig, null);
        }

        public void UpdateDVSHealthCheckConfig_TaskAsync(ManagedObjectReference _this, DVSHealthCheckConfig[] healthCheckConfig, object userState) {
            if ((this.UpdateDVSHealthCheckConfig_TaskOperationCompleted == null)) {
                this.UpdateDVSHealthCheckConfig_TaskOperationCompleted = new SendOrPostCallback(this.OnUpdateDVSHealthCheckConfig_TaskOperationCompleted);
            }
            this.InvokeAsync("UpdateDVSHealthCheckConfig_Task", new object[] { _this, healthCheckConfig }, this.UpdateDVSHealthCheckConfig_TaskOperationCompleted, userState);
        }

        private void OnUpdateDVSHealthCheckConfig_TaskOperationCompleted(object arg) {
            if ((this.UpdateDVSHealthCheckConfig_TaskCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.UpdateDVSHealthCheckConfig_TaskCompleted(this, new UpdateDVSHealthCheckConfig_TaskCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        public void AttachVmfsExtent(ManagedObjectReference _this, string vmfsPath, HostScsiDiskPartition extent) {
            this.Invoke("AttachVmfsExtent", new object[] { _this, vmfsPath, extent });
        }

        public void AttachVmfsExtentAsync(ManagedObjectReference _this, string vmfsPath, HostScsiDiskPartition extent) {
            this.AttachVmfsExtentAsync(_this, vmfsPath, extent, null);
        }

        public void AttachVmfsExtentAsync(ManagedObjectReference _this, string vmfsPath, HostScsiDiskPartition extent, object userState) {
            if ((this.AttachVmfsExtentOperationCompleted == null)) {
                this.AttachVmfsExtentOperationCompleted = new SendOrPostCallback(this.OnAttachVmfsExtentOperationCompleted);
            }
            this.InvokeAsync("AttachVmfsExtent", new object[] { _this, vmfsPath, extent }, this.AttachVmfsExtentOperationCompleted, userState);
        }

        private void OnAttachVmfsExtentOperationCompleted(object arg) {
            if ((this.attachVmfsExtentCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.attachVmfsExtentCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        public void ExpandVmfsExtent(ManagedObjectReference _this, string vmfsPath, HostScsiDiskPartition extent) {
            this.Invoke("ExpandVmfsExtent", new object[] { _this, vmfsPath, extent });
        }

        public void ExpandVmfsExtentAsync(ManagedObjectReference _this, string vmfsPath, HostScsiDiskPartition extent) {
            this.ExpandVmfsExtentAsync(_this, vmfsPath, extent, null);
        }

        public void ExpandVmfsExtentAsync(ManagedObjectReference _this, string vmfsPath, HostScsiDiskPartition extent, object userState) {
            if ((this.ExpandVmfsExtentOperationCompleted == null)) {
                this.ExpandVmfsExtentOperationCompleted = new SendOrPostCallback(this.OnExpandVmfsExtentOperationCompleted);
            }
            this.InvokeAsync("ExpandVmfsExtent", new object[] { _this, vmfsPath, extent }, this.ExpandVmfsExtentOperationCompleted, userState);
        }

        private void OnExpandVmfsExtentOperationCompleted(object arg) {
            if ((this.expandVmfsExtentCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.expandVmfsExtentCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        public void UpgradeVmfs(ManagedObjectReference _this, string vmfsPath) {
            this.Invoke("UpgradeVmfs", new object[] { _this, vmfsPath });
        }

        public void UpgradeVmfsAsync(ManagedObjectReference _this, string vmfsPath) {
            this.UpgradeVmfsAsync(_this, vmfsPath, null);
        }

        public void UpgradeVmfsAsync(ManagedObjectReference _this, string vmfsPath, object userState) {
            if ((this.UpgradeVmfsOperationCompleted == null)) {
                this.UpgradeVmfsOperationCompleted = new SendOrPostCallback(this.OnUpgradeVmfsOperationCompleted);
            }
            this.InvokeAsync("UpgradeVmfs", new object[] { _this, vmfsPath }, this.UpgradeVmfsOperationCompleted, userState);
        }

        private void OnUpgradeVmfsOperationCompleted(object arg) {
            if ((this.upgradeVmfsCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.upgradeVmfsCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        public void UpgradeVmLayout(ManagedObjectReference _this) {
            this.Invoke("UpgradeVmLayout", new object[] { _this });
        }

        public void UpgradeVmLayoutAsync(ManagedObjectReference _this) {
            this.UpgradeVmLayoutAsync(_this, null);
        }

        public void UpgradeVmLayoutAsync(ManagedObjectReference _this, object userState) {
            if ((this.UpgradeVmLayoutOperationCompleted == null)) {
                this.UpgradeVmLayoutOperationCompleted = new SendOrPostCallback(this.OnUpgradeVmLayoutOperationCompleted);
            }
            this.InvokeAsync("UpgradeVmLayout", new object[] { _this }, this.UpgradeVmLayoutOperationCompleted, userState);
        }

        private void OnUpgradeVmLayoutOperationCompleted(object arg) {
            if ((this.upgradeVmLayoutCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.upgradeVmLayoutCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public HostUnresolvedVmfsVolume[] QueryUnresolvedVmfsVolume(ManagedObjectReference _this) {
            object[] results = this.Invoke("QueryUnresolvedVmfsVolume", new object[] { _this });
            return ((HostUnresolvedVmfsVolume[])(results[0]));
        }

        public void QueryUnresolvedVmfsVolumeAsync(ManagedObjectReference _this) {
            this.QueryUnresolvedVmfsVolumeAsync(_this, null);
        }

        public void QueryUnresolvedVmfsVolumeAsync(ManagedObjectReference _this, object userState) {
            if ((this.QueryUnresolvedVmfsVolumeOperationCompleted == null)) {
                this.QueryUnresolvedVmfsVolumeOperationCompleted = new SendOrPostCallback(this.OnQueryUnresolvedVmfsVolumeOperationCompleted);
            }
            this.InvokeAsync("QueryUnresolvedVmfsVolume", new object[] { _this }, this.QueryUnresolvedVmfsVolumeOperationCompleted, userState);
        }

        private void OnQueryUnresolvedVmfsVolumeOperationCompleted(object arg) {
            if ((this.queryUnresolvedVmfsVolumeCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.queryUnresolvedVmfsVolumeCompleted(this, new QueryUnresolvedVmfsVolumeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public HostUnresolvedVmfsResolutionResult[] ResolveMultipleUnresolvedVmfsVolumes(ManagedObjectReference _this, [XmlElement("resolutionSpec")] HostUnresolvedVmfsResolutionSpec[] resolutionSpec) {
            object[] results = this.Invoke("ResolveMultipleUnresolvedVmfsVolumes", new object[] { _this, resolutionSpec });
            return ((HostUnresolvedVmfsResolutionResult[])(results[0]));
        }

        public void ResolveMultipleUnresolvedVmfsVolumesAsync(ManagedObjectReference _this, HostUnresolvedVmfsResolutionSpec[] resolutionSpec) {
            this.ResolveMultipleUnresolvedVmfsVolumesAsync(_this, resolutionSpec, null);
        }

        public void ResolveMultipleUnresolvedVmfsVolumesAsync(ManagedObjectReference _this, HostUnresolvedVmfsResolutionSpec[] resolutionSpec, object userState) {
            if ((this.ResolveMultipleUnresolvedVmfsVolumesOperationCompleted == null)) {
                this.ResolveMultipleUnresolvedVmfsVolumesOperationCompleted = new SendOrPostCallback(this.OnResolveMultipleUnresolvedVmfsVolumesOperationCompleted);
            }
            this.InvokeAsync("ResolveMultipleUnresolvedVmfsVolumes", new object[] { _this, resolutionSpec }, this.ResolveMultipleUnresolvedVmfsVolumesOperationCompleted, userState);
        }

        private void OnResolveMultipleUnresolvedVmfsVolumesOperationCompleted(object arg) {
            if ((this.resolveMultipleUnresolvedVmfsVolumesCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.resolveMultipleUnresolvedVmfsVolumesCompleted(this, new ResolveMultipleUnresolvedVmfsVolumesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        [return: XmlElement("returnval")]
        public ManagedObjectReference ResolveMultipleUnresolvedVmfsVolumesEx_Task(ManagedObjectReference _this, [XmlElement("resolutionSpec")] HostUnresolvedVmfsResolutionSpec[] resolutionSpec) {
            object[] results = this.Invoke("ResolveMultipleUnresolvedVmfsVolumesEx_Task", new object[] { _this, resolutionSpec });
            return ((ManagedObjectReference)(results[0]));
        }

        public void ResolveMultipleUnresolvedVmfsVolumesEx_TaskAsync(ManagedObjectReference _this, HostUnresolvedVmfsResolutionSpec[] resolutionSpec) {
            this.ResolveMultipleUnresolvedVmfsVolumesEx_TaskAsync(_this, resolutionSpec, null);
        }

        public void ResolveMultipleUnresolvedVmfsVolumesEx_TaskAsync(ManagedObjectReference _this, HostUnresolvedVmfsResolutionSpec[] resolutionSpec, object userState) {
            if ((this.ResolveMultipleUnresolvedVmfsVolumesEx_TaskOperationCompleted == null)) {
                this.ResolveMultipleUnresolvedVmfsVolumesEx_TaskOperationCompleted = new SendOrPostCallback(this.OnResolveMultipleUnresolvedVmfsVolumesEx_TaskOperationCompleted);
            }
            this.InvokeAsync("ResolveMultipleUnresolvedVmfsVolumesEx_Task", new object[] { _this, resolutionSpec }, this.ResolveMultipleUnresolvedVmfsVolumesEx_TaskOperationCompleted, userState);
        }

        private void OnResolveMultipleUnresolvedVmfsVolumesEx_TaskOperationCompleted(object arg) {
            if ((this.resolveMultipleUnresolvedVmfsVolumesEx_TaskCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.resolveMultipleUnresolvedVmfsVolumesEx_TaskCompleted(this, new ResolveMultipleUnresolvedVmfsVolumesEx_TaskCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        public void UnmountForceMountedVmfsVolume(ManagedObjectReference _this, string vmfsUuid) {
            this.Invoke("UnmountForceMountedVmfsVolume", new object[] { _this, vmfsUuid });
        }

        public void UnmountForceMountedVmfsVolumeAsync(ManagedObjectReference _this, string vmfsUuid) {
            this.UnmountForceMountedVmfsVolumeAsync(_this, vmfsUuid, null);
        }

        public void UnmountForceMountedVmfsVolumeAsync(ManagedObjectReference _this, string vmfsUuid, object userState) {
            if ((this.UnmountForceMountedVmfsVolumeOperationCompleted == null)) {
                this.UnmountForceMountedVmfsVolumeOperationCompleted = new SendOrPostCallback(this.OnUnmountForceMountedVmfsVolumeOperationCompleted);
            }
            this.InvokeAsync("UnmountForceMountedVmfsVolume", new object[] { _this, vmfsUuid }, this.UnmountForceMountedVmfsVolumeOperationCompleted, userState);
        }

        private void OnUnmountForceMountedVmfsVolumeOperationCompleted(object arg) {
            if ((this.unmountForceMountedVmfsVolumeCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.unmountForceMountedVmfsVolumeCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        public void RescanHba(ManagedObjectReference _this, string hbaDevice) {
            this.Invoke("RescanHba", new object[] { _this, hbaDevice });
        }

        public void RescanHbaAsync(ManagedObjectReference _this, string hbaDevice) {
            this.RescanHbaAsync(_this, hbaDevice, null);
        }

        public void RescanHbaAsync(ManagedObjectReference _this, string hbaDevice, object userState) {
            if ((this.RescanHbaOperationCompleted == null)) {
                this.RescanHbaOperationCompleted = new SendOrPostCallback(this.OnRescanHbaOperationCompleted);
            }
            this.InvokeAsync("RescanHba", new object[] { _this, hbaDevice }, this.RescanHbaOperationCompleted, userState);
        }

        private void OnRescanHbaOperationCompleted(object arg) {
            if ((this.rescanHbaCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.rescanHbaCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        public void RescanAllHba(ManagedObjectReference _this) {
            this.Invoke("RescanAllHba", new object[] { _this });
        }

        public void RescanAllHbaAsync(ManagedObjectReference _this) {
            this.RescanAllHbaAsync(_this, null);
        }

        public void RescanAllHbaAsync(ManagedObjectReference _this, object userState) {
            if ((this.RescanAllHbaOperationCompleted == null)) {
                this.RescanAllHbaOperationCompleted = new SendOrPostCallback(this.OnRescanAllHbaOperationCompleted);
            }
            this.InvokeAsync("RescanAllHba", new object[] { _this }, this.RescanAllHbaOperationCompleted, userState);
        }

        private void OnRescanAllHbaOperationCompleted(object arg) {
            if ((this.rescanAllHbaCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.rescanAllHbaCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        public void UpdateSoftwareInternetScsiEnabled(ManagedObjectReference _this, bool enabled) {
            this.Invoke("UpdateSoftwareInternetScsiEnabled", new object[] { _this, enabled });
        }

        public void UpdateSoftwareInternetScsiEnabledAsync(ManagedObjectReference _this, bool enabled) {
            this.UpdateSoftwareInternetScsiEnabledAsync(_this, enabled, null);
        }

        public void UpdateSoftwareInternetScsiEnabledAsync(ManagedObjectReference _this, bool enabled, object userState) {
            if ((this.UpdateSoftwareInternetScsiEnabledOperationCompleted == null)) {
                this.UpdateSoftwareInternetScsiEnabledOperationCompleted = new SendOrPostCallback(this.OnUpdateSoftwareInternetScsiEnabledOperationCompleted);
            }
            this.InvokeAsync("UpdateSoftwareInternetScsiEnabled", new object[] { _this, enabled }, this.UpdateSoftwareInternetScsiEnabledOperationCompleted, userState);
        }

        private void OnUpdateSoftwareInternetScsiEnabledOperationCompleted(object arg) {
            if ((this.updateSoftwareInternetScsiEnabledCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.updateSoftwareInternetScsiEnabledCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        public void UpdateInternetScsiDiscoveryProperties(ManagedObjectReference _this, string iScsiHbaDevice, HostInternetScsiHbaDiscoveryProperties discoveryProperties) {
            this.Invoke("UpdateInternetScsiDiscoveryProperties", new object[] { _this, iScsiHbaDevice, discoveryProperties });
        }

        public void UpdateInternetScsiDiscoveryPropertiesAsync(ManagedObjectReference _this, string iScsiHbaDevice, HostInternetScsiHbaDiscoveryProperties discoveryProperties) {
            this.UpdateInternetScsiDiscoveryPropertiesAsync(_this, iScsiHbaDevice, discoveryProperties, null);
        }

        public void UpdateInternetScsiDiscoveryPropertiesAsync(ManagedObjectReference _this, string iScsiHbaDevice, HostInternetScsiHbaDiscoveryProperties discoveryProperties, object userState) {
            if ((this.UpdateInternetScsiDiscoveryPropertiesOperationCompleted == null)) {
                this.UpdateInternetScsiDiscoveryPropertiesOperationCompleted = new SendOrPostCallback(this.OnUpdateInternetScsiDiscoveryPropertiesOperationCompleted);
            }
            this.InvokeAsync("UpdateInternetScsiDiscoveryProperties", new object[] { _this, iScsiHbaDevice, discoveryProperties }, this.UpdateInternetScsiDiscoveryPropertiesOperationCompleted, userState);
        }

        private void OnUpdateInternetScsiDiscoveryPropertiesOperationCompleted(object arg) {
            if ((this.updateInternetScsiDiscoveryPropertiesCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.updateInternetScsiDiscoveryPropertiesCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        public void UpdateInternetScsiAuthenticationProperties(ManagedObjectReference _this, string iScsiHbaDevice, HostInternetScsiHbaAuthenticationProperties authenticationProperties, HostInternetScsiHbaTargetSet targetSet) {
            this.Invoke("UpdateInternetScsiAuthenticationProperties", new object[] { _this, iScsiHbaDevice, authenticationProperties, targetSet });
        }

        public void UpdateInternetScsiAuthenticationPropertiesAsync(ManagedObjectReference _this, string iScsiHbaDevice, HostInternetScsiHbaAuthenticationProperties authenticationProperties, HostInternetScsiHbaTargetSet targetSet) {
            this.UpdateInternetScsiAuthenticationPropertiesAsync(_this, iScsiHbaDevice, authenticationProperties, targetSet, null);
        }

        public void UpdateInternetScsiAuthenticationPropertiesAsync(ManagedObjectReference _this, string iScsiHbaDevice, HostInternetScsiHbaAuthenticationProperties authenticationProperties, HostInternetScsiHbaTargetSet targetSet, object userState) {
            if ((this.UpdateInternetScsiAuthenticationPropertiesOperationCompleted == null)) {
                this.UpdateInternetScsiAuthenticationPropertiesOperationCompleted = new SendOrPostCallback(this.OnUpdateInternetScsiAuthenticationPropertiesOperationCompleted);
            }
            this.InvokeAsync("UpdateInternetScsiAuthenticationProperties", new object[] { _this, iScsiHbaDevice, authenticationProperties, targetSet }, this.UpdateInternetScsiAuthenticationPropertiesOperationCompleted, userState);
        }

        private void OnUpdateInternetScsiAuthenticationPropertiesOperationCompleted(object arg) {
            if ((this.updateInternetScsiAuthenticationPropertiesCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.updateInternetScsiAuthenticationPropertiesCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        public void UpdateInternetScsiDigestProperties(ManagedObjectReference _this, string iScsiHbaDevice, HostInternetScsiHbaTargetSet targetSet, HostInternetScsiHbaDigestProperties digestProperties) {
            this.Invoke("UpdateInternetScsiDigestProperties", new object[] { _this, iScsiHbaDevice, targetSet, digestProperties });
        }

        public void UpdateInternetScsiDigestPropertiesAsync(ManagedObjectReference _this, string iScsiHbaDevice, HostInternetScsiHbaTargetSet targetSet, HostInternetScsiHbaDigestProperties digestProperties) {
            this.UpdateInternetScsiDigestPropertiesAsync(_this, iScsiHbaDevice, targetSet, digestProperties, null);
        }

        public void UpdateInternetScsiDigestPropertiesAsync(ManagedObjectReference _this, string iScsiHbaDevice, HostInternetScsiHbaTargetSet targetSet, HostInternetScsiHbaDigestProperties digestProperties, object userState) {
            if ((this.UpdateInternetScsiDigestPropertiesOperationCompleted == null)) {
                this.UpdateInternetScsiDigestPropertiesOperationCompleted = new SendOrPostCallback(this.OnUpdateInternetScsiDigestPropertiesOperationCompleted);
            }
            this.InvokeAsync("UpdateInternetScsiDigestProperties", new object[] { _this, iScsiHbaDevice, targetSet, digestProperties }, this.UpdateInternetScsiDigestPropertiesOperationCompleted, userState);
        }

        private void OnUpdateInternetScsiDigestPropertiesOperationCompleted(object arg) {
            if ((this.updateInternetScsiDigestPropertiesCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.updateInternetScsiDigestPropertiesCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        public void UpdateInternetScsiAdvancedOptions(ManagedObjectReference _this, string iScsiHbaDevice, HostInternetScsiHbaTargetSet targetSet, [XmlElement("options")] HostInternetScsiHbaParamValue[] options) {
            this.Invoke("UpdateInternetScsiAdvancedOptions", new object[] { _this, iScsiHbaDevice, targetSet, options });
        }

        public void UpdateInternetScsiAdvancedOptionsAsync(ManagedObjectReference _this, string iScsiHbaDevice, HostInternetScsiHbaTargetSet targetSet, HostInternetScsiHbaParamValue[] options) {
            this.UpdateInternetScsiAdvancedOptionsAsync(_this, iScsiHbaDevice, targetSet, options, null);
        }

        public void UpdateInternetScsiAdvancedOptionsAsync(ManagedObjectReference _this, string iScsiHbaDevice, HostInternetScsiHbaTargetSet targetSet, HostInternetScsiHbaParamValue[] options, object userState) {
            if ((this.UpdateInternetScsiAdvancedOptionsOperationCompleted == null)) {
                this.UpdateInternetScsiAdvancedOptionsOperationCompleted = new SendOrPostCallback(this.OnUpdateInternetScsiAdvancedOptionsOperationCompleted);
            }
            this.InvokeAsync("UpdateInternetScsiAdvancedOptions", new object[] { _this, iScsiHbaDevice, targetSet, options }, this.UpdateInternetScsiAdvancedOptionsOperationCompleted, userState);
        }

        private void OnUpdateInternetScsiAdvancedOptionsOperationCompleted(object arg) {
            if ((this.updateInternetScsiAdvancedOptionsCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.updateInternetScsiAdvancedOptionsCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        public void UpdateInternetScsiIPProperties(ManagedObjectReference _this, string iScsiHbaDevice, HostInternetScsiHbaIPProperties ipProperties) {
            this.Invoke("UpdateInternetScsiIPProperties", new object[] { _this, iScsiHbaDevice, ipProperties });
        }

        public void UpdateInternetScsiIPPropertiesAsync(ManagedObjectReference _this, string iScsiHbaDevice, HostInternetScsiHbaIPProperties ipProperties) {
            this.UpdateInternetScsiIPPropertiesAsync(_this, iScsiHbaDevice, ipProperties, null);
        }

        public void UpdateInternetScsiIPPropertiesAsync(ManagedObjectReference _this, string iScsiHbaDevice, HostInternetScsiHbaIPProperties ipProperties, object userState) {
            if ((this.UpdateInternetScsiIPPropertiesOperationCompleted == null)) {
                this.UpdateInternetScsiIPPropertiesOperationCompleted = new SendOrPostCallback(this.OnUpdateInternetScsiIPPropertiesOperationCompleted);
            }
            this.InvokeAsync("UpdateInternetScsiIPProperties", new object[] { _this, iScsiHbaDevice, ipProperties }, this.UpdateInternetScsiIPPropertiesOperationCompleted, userState);
        }

        private void OnUpdateInternetScsiIPPropertiesOperationCompleted(object arg) {
            if ((this.updateInternetScsiIPPropertiesCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.updateInternetScsiIPPropertiesCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        public void UpdateInternetScsiName(ManagedObjectReference _this, string iScsiHbaDevice, string iScsiName) {
            this.Invoke("UpdateInternetScsiName", new object[] { _this, iScsiHbaDevice, iScsiName });
        }

        public void UpdateInternetScsiNameAsync(ManagedObjectReference _this, string iScsiHbaDevice, string iScsiName) {
            this.UpdateInternetScsiNameAsync(_this, iScsiHbaDevice, iScsiName, null);
        }

        public void UpdateInternetScsiNameAsync(ManagedObjectReference _this, string iScsiHbaDevice, string iScsiName, object userState) {
            if ((this.UpdateInternetScsiNameOperationCompleted == null)) {
                this.UpdateInternetScsiNameOperationCompleted = new SendOrPostCallback(this.OnUpdateInternetScsiNameOperationCompleted);
            }
            this.InvokeAsync("UpdateInternetScsiName", new object[] { _this, iScsiHbaDevice, iScsiName }, this.UpdateInternetScsiNameOperationCompleted, userState);
        }

        private void OnUpdateInternetScsiNameOperationCompleted(object arg) {
            if ((this.updateInternetScsiNameCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.updateInternetScsiNameCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        public void UpdateInternetScsiAlias(ManagedObjectReference _this, string iScsiHbaDevice, string iScsiAlias) {
            this.Invoke("UpdateInternetScsiAlias", new object[] { _this, iScsiHbaDevice, iScsiAlias });
        }

        public void UpdateInternetScsiAliasAsync(ManagedObjectReference _this, string iScsiHbaDevice, string iScsiAlias) {
            this.UpdateInternetScsiAliasAsync(_this, iScsiHbaDevice, iScsiAlias, null);
        }

        public void UpdateInternetScsiAliasAsync(ManagedObjectReference _this, string iScsiHbaDevice, string iScsiAlias, object userState) {
            if ((this.UpdateInternetScsiAliasOperationCompleted == null)) {
                this.UpdateInternetScsiAliasOperationCompleted = new SendOrPostCallback(this.OnUpdateInternetScsiAliasOperationCompleted);
            }
            this.InvokeAsync("UpdateInternetScsiAlias", new object[] { _this, iScsiHbaDevice, iScsiAlias }, this.UpdateInternetScsiAliasOperationCompleted, userState);
        }

        private void OnUpdateInternetScsiAliasOperationCompleted(object arg) {
            if ((this.updateInternetScsiAliasCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.updateInternetScsiAliasCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        public void AddInternetScsiSendTargets(ManagedObjectReference _this, string iScsiHbaDevice, [XmlElement("targets")] HostInternetScsiHbaSendTarget[] targets) {
            this.Invoke("AddInternetScsiSendTargets", new object[] { _this, iScsiHbaDevice, targets });
        }

        public void AddInternetScsiSendTargetsAsync(ManagedObjectReference _this, string iScsiHbaDevice, HostInternetScsiHbaSendTarget[] targets) {
            this.AddInternetScsiSendTargetsAsync(_this, iScsiHbaDevice, targets, null);
        }

        public void AddInternetScsiSendTargetsAsync(ManagedObjectReference _this, string iScsiHbaDevice, HostInternetScsiHbaSendTarget[] targets, object userState) {
            if ((this.AddInternetScsiSendTargetsOperationCompleted == null)) {
                this.AddInternetScsiSendTargetsOperationCompleted = new SendOrPostCallback(this.OnAddInternetScsiSendTargetsOperationCompleted);
            }
            this.InvokeAsync("AddInternetScsiSendTargets", new object[] { _this, iScsiHbaDevice, targets }, this.AddInternetScsiSendTargetsOperationCompleted, userState);
        }

        private void OnAddInternetScsiSendTargetsOperationCompleted(object arg) {
            if ((this.addInternetScsiSendTargetsCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.addInternetScsiSendTargetsCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        public void RemoveInternetScsiSendTargets(ManagedObjectReference _this, string iScsiHbaDevice, [XmlElement("targets")] HostInternetScsiHbaSendTarget[] targets) {
            this.Invoke("RemoveInternetScsiSendTargets", new object[] { _this, iScsiHbaDevice, targets });
        }

        public void RemoveInternetScsiSendTargetsAsync(ManagedObjectReference _this, string iScsiHbaDevice, HostInternetScsiHbaSendTarget[] targets) {
            this.RemoveInternetScsiSendTargetsAsync(_this, iScsiHbaDevice, targets, null);
        }

        public void RemoveInternetScsiSendTargetsAsync(ManagedObjectReference _this, string iScsiHbaDevice, HostInternetScsiHbaSendTarget[] targets, object userState) {
            if ((this.RemoveInternetScsiSendTargetsOperationCompleted == null)) {
                this.RemoveInternetScsiSendTargetsOperationCompleted = new SendOrPostCallback(this.OnRemoveInternetScsiSendTargetsOperationCompleted);
            }
            this.InvokeAsync("RemoveInternetScsiSendTargets", new object[] { _this, iScsiHbaDevice, targets }, this.RemoveInternetScsiSendTargetsOperationCompleted, userState);
        }

        private void OnRemoveInternetScsiSendTargetsOperationCompleted(object arg) {
            if ((this.removeInternetScsiSendTargetsCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.removeInternetScsiSendTargetsCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        public void AddInternetScsiStaticTargets(ManagedObjectReference _this, string iScsiHbaDevice, [XmlElement("targets")] HostInternetScsiHbaStaticTarget[] targets) {
            this.Invoke("AddInternetScsiStaticTargets", new object[] { _this, iScsiHbaDevice, targets });
        }

        public void AddInternetScsiStaticTargetsAsync(ManagedObjectReference _this, string iScsiHbaDevice, HostInternetScsiHbaStaticTarget[] targets) {
            this.AddInternetScsiStaticTargetsAsync(_this, iScsiHbaDevice, targets, null);
        }

        public void AddInternetScsiStaticTargetsAsync(ManagedObjectReference _this, string iScsiHbaDevice, HostInternetScsiHbaStaticTarget[] targets, object userState) {
            if ((this.AddInternetScsiStaticTargetsOperationCompleted == null)) {
                this.AddInternetScsiStaticTargetsOperationCompleted = new SendOrPostCallback(this.OnAddInternetScsiStaticTargetsOperationCompleted);
            }
            this.InvokeAsync("AddInternetScsiStaticTargets", new object[] { _this, iScsiHbaDevice, targets }, this.AddInternetScsiStaticTargetsOperationCompleted, userState);
        }

        private void OnAddInternetScsiStaticTargetsOperationCompleted(object arg) {
            if ((this.addInternetScsiStaticTargetsCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.addInternetScsiStaticTargetsCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        public void RemoveInternetScsiStaticTargets(ManagedObjectReference _this, string iScsiHbaDevice, [XmlElement("targets")] HostInternetScsiHbaStaticTarget[] targets) {
            this.Invoke("RemoveInternetScsiStaticTargets", new object[] { _this, iScsiHbaDevice, targets });
        }

        public void RemoveInternetScsiStaticTargetsAsync(ManagedObjectReference _this, string iScsiHbaDevice, HostInternetScsiHbaStaticTarget[] targets) {
            this.RemoveInternetScsiStaticTargetsAsync(_this, iScsiHbaDevice, targets, null);
        }

        public void RemoveInternetScsiStaticTargetsAsync(ManagedObjectReference _this, string iScsiHbaDevice, HostInternetScsiHbaStaticTarget[] targets, object userState) {
            if ((this.RemoveInternetScsiStaticTargetsOperationCompleted == null)) {
                this.RemoveInternetScsiStaticTargetsOperationCompleted = new SendOrPostCallback(this.OnRemoveInternetScsiStaticTargetsOperationCompleted);
            }
            this.InvokeAsync("RemoveInternetScsiStaticTargets", new object[] { _this, iScsiHbaDevice, targets }, this.RemoveInternetScsiStaticTargetsOperationCompleted, userState);
        }

        private void OnRemoveInternetScsiStaticTargetsOperationCompleted(object arg) {
            if ((this.removeInternetScsiStaticTargetsCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.removeInternetScsiStaticTargetsCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        public void EnableMultipathPath(ManagedObjectReference _this, string pathName) {
            this.Invoke("EnableMultipathPath", new object[] { _this, pathName });
        }

        public void EnableMultipathPathAsync(ManagedObjectReference _this, string pathName) {
            this.EnableMultipathPathAsync(_this, pathName, null);
        }

        public void EnableMultipathPathAsync(ManagedObjectReference _this, string pathName, object userState) {
            if ((this.EnableMultipathPathOperationCompleted == null)) {
                this.EnableMultipathPathOperationCompleted = new SendOrPostCallback(this.OnEnableMultipathPathOperationCompleted);
            }
            this.InvokeAsync("EnableMultipathPath", new object[] { _this, pathName }, this.EnableMultipathPathOperationCompleted, userState);
        }

        private void OnEnableMultipathPathOperationCompleted(object arg) {
            if ((this.enableMultipathPathCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.enableMultipathPathCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25")]
        public void DisableMultipathPath(ManagedObjectReference _this, string pathName) {
            this.Invoke("DisableMultipathPath", new object[] { _this, pathName });
        }

        public void DisableMultipathPathAsync(ManagedObjectReference _this, string pathName) {
            this.DisableMultipathPathAsync(_this, pathName, null);
        }

        public void DisableMultipathPathAsync(ManagedObjectReference _this, string pathName, object userState) {
            if ((this.DisableMultipathPathOperationCompleted == null)) {
                this.DisableMultipathPathOperationCompleted = new SendOrPostCallback(this.OnDisableMultipathPathOperationCompleted);
            }
            this.InvokeAsync("DisableMultipathPath", new object[] { _this, pathName }, this.DisableMultipathPathOperationCompleted, userState);
        }

        private void OnDisableMultipathPathOperationCompleted(object arg) {
            if ((this.disableMultipathPathCompleted != null)) {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                this.disableMultipathPathCompleted(this, new AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }

    public delegate void AcquireCimServicesTicketCompletedEventHandler(object sender, AcquireCimServicesTicketCompletedEventArgs e);
    public delegate void AddStandaloneHost_TaskCompletedEventHandler(object sender, AddStandaloneHost_TaskCompletedEventArgs e);
    public delegate void AllocateIpv4AddressCompletedEventHandler(object sender, AllocateIpv4AddressCompletedEventArgs e);
    public delegate void AllocateIpv6AddressCompletedEventHandler(object sender, AllocateIpv6AddressCompletedEventArgs e);
    public delegate void CopyDatastoreFile_TaskCompletedEventHandler(object sender, CopyDatastoreFile_TaskCompletedEventArgs e);
    public delegate void CreateClusterCompletedEventHandler(object sender, CreateClusterCompletedEventArgs e);
    public delegate void CreateClusterExCompletedEventHandler(object sender, CreateClusterExCompletedEventArgs e);
    public delegate void CreateDatacenterCompletedEventHandler(object sender, CreateDatacenterCompletedEventArgs e);
    public delegate void CreateDVPortgroup_TaskCompletedEventHandler(object sender, CreateDVPortgroup_TaskCompletedEventArgs e);
    public delegate void CreateDVS_TaskCompletedEventHandler(object sender, CreateDVS_TaskCompletedEventArgs e);
    public delegate void CreateFolderCompletedEventHandler(object sender, CreateFolderCompletedEventArgs e);
    public delegate void CreateIpPoolCompletedEventHandler(object sender, CreateIpPoolCompletedEventArgs e);
    public delegate void CreateStoragePodCompletedEventHandler(object sender, CreateStoragePodCompletedEventArgs e);
    public delegate void CreateVM_TaskCompletedEventHandler(object sender, CreateVM_TaskCompletedEventArgs e);
    public delegate void DeleteDatastoreFile_TaskCompletedEventHandler(object sender, DeleteDatastoreFile_TaskCompletedEventArgs e);
    public delegate void DisconnectHost_TaskCompletedEventHandler(object sender, DisconnectHost_TaskCompletedEventArgs e);
    public delegate void DVSRollback_TaskCompletedEventHandler(object sender, DVSRollback_TaskCompletedEventArgs e);
    public delegate void EnterMaintenanceMode_TaskCompletedEventHandler(object sender, EnterMaintenanceMode_TaskCompletedEventArgs e);
    public delegate void ExitMaintenanceMode_TaskCompletedEventHandler(object sender, ExitMaintenanceMode_TaskCompletedEventArgs e);
    public delegate void FindExtensionCompletedEventHandler(object sender, FindExtensionCompletedEventArgs e);
    public delegate void GetPublicKeyCompletedEventHandler(object sender, GetPublicKeyCompletedEventArgs e);
    public delegate void HttpNfcLeaseGetManifestCompletedEventHandler(object sender, HttpNfcLeaseGetManifestCompletedEventArgs e);
    public delegate void LookupDvPortGroupCompletedEventHandler(object sender, LookupDvPortGroupCompletedEventArgs e);
    public delegate void MoveDatastoreFile_TaskCompletedEventHandler(object sender, MoveDatastoreFile_TaskCompletedEventArgs e);
    public delegate void MoveIntoFolder_TaskCompletedEventHandler(object sender, MoveIntoFolder_TaskCompletedEventArgs e);
    public delegate void PowerDownHostToStandBy_TaskCompletedEventHandler(object sender, PowerDownHostToStandBy_TaskCompletedEventArgs e);
    public delegate void PowerUpHostFromStandBy_TaskCompletedEventHandler(object sender, PowerUpHostFromStandBy_TaskCompletedEventArgs e);
    public delegate void QueryConfigOptionCompletedEventHandler(object sender, QueryConfigOptionCompletedEventArgs e);
    public delegate void QueryConfigOptionDescriptorCompletedEventHandler(object sender, QueryConfigOptionDescriptorCompletedEventArgs e);
    public delegate void QueryConfigTargetCompletedEventHandler(object sender, QueryConfigTargetCompletedEventArgs e);
    public delegate void QueryExtensionIpAllocationUsageCompletedEventHandler(object sender, QueryExtensionIpAllocationUsageCompletedEventArgs e);
    public delegate void QueryHostConnectionInfoCompletedEventHandler(object sender, QueryHostConnectionInfoCompletedEventArgs e);
    public delegate void QueryIPAllocationsCompletedEventHandler(object sender, QueryIPAllocationsCompletedEventArgs e);
    public delegate void QueryIpPoolsCompletedEventHandler(object sender, QueryIpPoolsCompletedEventArgs e);
    public delegate void QueryManagedByCompletedEventHandler(object sender, QueryManagedByCompletedEventArgs e);
    public delegate void QueryMemoryOverheadCompletedEventHandler(object sender, QueryMemoryOverheadCompletedEventArgs e);
    public delegate void QueryMemoryOverheadExCompletedEventHandler(object sender, QueryMemoryOverheadExCompletedEventArgs e);
    public delegate void QueryTargetCapabilitiesCompletedEventHandler(object sender, QueryTargetCapabilitiesCompletedEventArgs e);
    public delegate void QueryTpmAttestationReportCompletedEventHandler(object sender, QueryTpmAttestationReportCompletedEventArgs e);
    public delegate void RebootHost_TaskCompletedEventHandler(object sender, RebootHost_TaskCompletedEventArgs e);
    public delegate void ReconfigureHostForDAS_TaskCompletedEventHandler(object sender, ReconfigureHostForDAS_TaskCompletedEventArgs e);
    public delegate void ReconnectHost_TaskCompletedEventHandler(object sender, ReconnectHost_TaskCompletedEventArgs e);
    public delegate void RegisterVM_TaskCompletedEventHandler(object sender, RegisterVM_TaskCompletedEventArgs e);
    public delegate void RetrieveHardwareUptimeCompletedEventHandler(object sender, RetrieveHardwareUptimeCompletedEventArgs e);
    public delegate void ShutdownHost_TaskCompletedEventHandler(object sender, ShutdownHost_TaskCompletedEventArgs e);
    public delegate void UnregisterAndDestroy_TaskCompletedEventHandler(object sender, UnregisterAndDestroy_TaskCompletedEventArgs e);
    public delegate void UpdateDVSHealthCheckConfig_TaskCompletedEventHandler(object sender, UpdateDVSHealthCheckConfig_TaskCompletedEventArgs e);
    public delegate void AttachVmfsExtentCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void ExpandVmfsExtentCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void UpgradeVmfsCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void UpgradeVmLayoutCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void QueryUnresolvedVmfsVolumeCompletedEventHandler(object sender, QueryUnresolvedVmfsVolumeCompletedEventArgs e);
    public delegate void ResolveMultipleUnresolvedVmfsVolumesCompletedEventHandler(object sender, ResolveMultipleUnresolvedVmfsVolumesCompletedEventArgs e);
    public delegate void ResolveMultipleUnresolvedVmfsVolumesEx_TaskCompletedEventHandler(object sender, ResolveMultipleUnresolvedVmfsVolumesEx_TaskCompletedEventArgs e);
    public delegate void UnmountForceMountedVmfsVolumeCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void RescanHbaCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void RescanAllHbaCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void UpdateSoftwareInternetScsiEnabledCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void UpdateInternetScsiDiscoveryPropertiesCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void UpdateInternetScsiAuthenticationPropertiesCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void UpdateInternetScsiDigestPropertiesCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void UpdateInternetScsiAdvancedOptionsCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void UpdateInternetScsiIPPropertiesCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void UpdateInternetScsiNameCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void UpdateInternetScsiAliasCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void AddInternetScsiSendTargetsCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void RemoveInternetScsiSendTargetsCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void AddInternetScsiStaticTargetsCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void RemoveInternetScsiStaticTargetsCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void EnableMultipathPathCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void DisableMultipathPathCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
}
