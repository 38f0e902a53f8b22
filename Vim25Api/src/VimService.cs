/*
 * Exposes completion events for a set of storage service calls on a SOAP HTTP client: VMFS extents
 * and volumes, HBA rescans, software iSCSI settings and targets, and multipath paths. Each event
 * uses explicit add and remove accessors that only combine a handler into, or remove it from, a
 * private delegate field of the same partial class. Subscribers therefore live in those fields,
 * and any code reading a field sees the handlers attached at that moment. The accessors neither
 * lock nor validate, and the order of the declarations has no effect on behaviour.
 */
namespace Vim25Api {
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    
    
    /// <remarks/>
    public partial class VimService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event AttachVmfsExtentCompletedEventHandler AttachVmfsExtentCompleted {
            // Adding goes through Delegate.Combine. A null handler leaves the field unchanged, and
            // subscribing the same handler twice stores it twice, so it is called once per
            // subscription.
            add { attachVmfsExtentCompleted += value; }
            // Removal takes out only the last matching occurrence, so with handler H added twice,
            // one removal leaves one H. Removing a handler that was never added leaves the list as
            // it was and throws nothing.
            remove { attachVmfsExtentCompleted -= value; }
        }
        
        /// <remarks/>
        public event ExpandVmfsExtentCompletedEventHandler ExpandVmfsExtentCompleted {
            // Delegates are immutable, so each add builds a new invocation list and replaces the
            // field. A copy of the field taken earlier keeps the old list.
            add { expandVmfsExtentCompleted += value; }
            remove { expandVmfsExtentCompleted -= value; }
        }
        
        /// <remarks/>
        public event UpgradeVmfsCompletedEventHandler UpgradeVmfsCompleted {
            add { upgradeVmfsCompleted += value; }
            // Removing the last remaining handler sets the field back to null, so code that reads
            // it must check for null before invoking.
            remove { upgradeVmfsCompleted -= value; }
        }
        
        /// <remarks/>
        public event UpgradeVmLayoutCompletedEventHandler UpgradeVmLayoutCompleted {
            add { upgradeVmLayoutCompleted += value; }
            remove { upgradeVmLayoutCompleted -= value; }
        }
        
        /// <remarks/>
        public event QueryUnresolvedVmfsVolumeCompletedEventHandler QueryUnresolvedVmfsVolumeCompleted {
            add { queryUnresolvedVmfsVolumeCompleted += value; }
            remove { queryUnresolvedVmfsVolumeCompleted -= value; }
        }
        
        /// <remarks/>
        public event ResolveMultipleUnresolvedVmfsVolumesCompletedEventHandler ResolveMultipleUnresolvedVmfsVolumesCompleted {
            add { resolveMultipleUnresolvedVmfsVolumesCompleted += value; }
            remove { resolveMultipleUnresolvedVmfsVolumesCompleted -= value; }
        }
        
        /// <remarks/>
        public event ResolveMultipleUnresolvedVmfsVolumesEx_TaskCompletedEventHandler ResolveMultipleUnresolvedVmfsVolumesEx_TaskCompleted {
            // The backing fields are named after their events and follow each other in
            // declaration order, so when adding an event, pair it with its own field rather than a
            // neighbouring one.
            add { resolveMultipleUnresolvedVmfsVolumesEx_TaskCompleted += value; }
            remove { resolveMultipleUnresolvedVmfsVolumesEx_TaskCompleted -= value; }
        }
        
        /// <remarks/>
        public event UnmountForceMountedVmfsVolumeCompletedEventHandler UnmountForceMountedVmfsVolumeCompleted {
            add { unmountForceMountedVmfsVolumeCompleted += value; }
            remove { unmountForceMountedVmfsVolumeCompleted -= value; }
        }
        
        /// <remarks/>
        public event RescanHbaCompletedEventHandler RescanHbaCompleted {
            // The invocation list keeps subscription order. After adding A and then B, invoking
            // the field calls A before B.
            add { rescanHbaCompleted += value; }
            remove { rescanHbaCompleted -= value; }
        }
        
        /// <remarks/>
        public event RescanAllHbaCompletedEventHandler RescanAllHbaCompleted {
            add { rescanAllHbaCompleted += value; }
            remove { rescanAllHbaCompleted -= value; }
        }
        
        /// <remarks/>
        public event UpdateSoftwareInternetScsiEnabledCompletedEventHandler UpdateSoftwareInternetScsiEnabledCompleted {
            add { updateSoftwareInternetScsiEnabledCompleted += value; }
            remove { updateSoftwareInternetScsiEnabledCompleted -= value; }
        }
        
        /// <remarks/>
        public event UpdateInternetScsiDiscoveryPropertiesCompletedEventHandler UpdateInternetScsiDiscoveryPropertiesCompleted {
            add { updateInternetScsiDiscoveryPropertiesCompleted += value; }
            remove { updateInternetScsiDiscoveryPropertiesCompleted -= value; }
        }
        
        /// <remarks/>
        public event UpdateInternetScsiAuthenticationPropertiesCompletedEventHandler UpdateInternetScsiAuthenticationPropertiesCompleted {
            add { updateInternetScsiAuthenticationPropertiesCompleted += value; }
            remove { updateInternetScsiAuthenticationPropertiesCompleted -= value; }
        }
        
        /// <remarks/>
        public event UpdateInternetScsiDigestPropertiesCompletedEventHandler UpdateInternetScsiDigestPropertiesCompleted {
            add { updateInternetScsiDigestPropertiesCompleted += value; }
            remove { updateInternetScsiDigestPropertiesCompleted -= value; }
        }
        
        /// <remarks/>
        public event UpdateInternetScsiAdvancedOptionsCompletedEventHandler UpdateInternetScsiAdvancedOptionsCompleted {
            add { updateInternetScsiAdvancedOptionsCompleted += value; }
            remove { updateInternetScsiAdvancedOptionsCompleted -= value; }
        }
        
        /// <remarks/>
        public event UpdateInternetScsiIPPropertiesCompletedEventHandler UpdateInternetScsiIPPropertiesCompleted {
            add { updateInternetScsiIPPropertiesCompleted += value; }
            remove { updateInternetScsiIPPropertiesCompleted -= value; }
        }
        
        /// <remarks/>
        public event UpdateInternetScsiNameCompletedEventHandler UpdateInternetScsiNameCompleted {
            add { updateInternetScsiNameCompleted += value; }
            remove { updateInternetScsiNameCompleted -= value; }
        }
        
        /// <remarks/>
        public event UpdateInternetScsiAliasCompletedEventHandler UpdateInternetScsiAliasCompleted {
            add { updateInternetScsiAliasCompleted += value; }
            remove { updateInternetScsiAliasCompleted -= value; }
        }
        
        /// <remarks/>
        public event AddInternetScsiSendTargetsCompletedEventHandler AddInternetScsiSendTargetsCompleted {
            // Each event has its own field, so a handler added here is detached only through this
            // event's remove accessor, never through the matching remove event's accessor below.
            add { addInternetScsiSendTargetsCompleted += value; }
            remove { addInternetScsiSendTargetsCompleted -= value; }
        }
        
        /// <remarks/>
        public event RemoveInternetScsiSendTargetsCompletedEventHandler RemoveInternetScsiSendTargetsCompleted {
            add { removeInternetScsiSendTargetsCompleted += value; }
            remove { removeInternetScsiSendTargetsCompleted -= value; }
        }
        
        /// <remarks/>
        public event AddInternetScsiStaticTargetsCompletedEventHandler AddInternetScsiStaticTargetsCompleted {
            add { addInternetScsiStaticTargetsCompleted += value; }
            remove { addInternetScsiStaticTargetsCompleted -= value; }
        }
        
        /// <remarks/>
        public event RemoveInternetScsiStaticTargetsCompletedEventHandler RemoveInternetScsiStaticTargetsCompleted {
            add { removeInternetScsiStaticTargetsCompleted += value; }
            remove { removeInternetScsiStaticTargetsCompleted -= value; }
        }
        
        /// <remarks/>
        public event EnableMultipathPathCompletedEventHandler EnableMultipathPathCompleted {
            add { enableMultipathPathCompleted += value; }
            remove { enableMultipathPathCompleted -= value; }
        }
        
        /// <remarks/>
        public event DisableMultipathPathCompletedEventHandler DisableMultipathPathCompleted {
            add { disableMultipathPathCompleted += value; }
            // Passing a combined delegate such as A+B to remove takes out that exact contiguous
            // sequence. If A and B are not adjacent in that order in the list, nothing is removed.
            remove { disableMultipathPathCompleted -= value; }
        }
    }
}
