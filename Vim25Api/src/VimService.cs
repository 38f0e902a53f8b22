namespace Vim25Api {
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    
    
    /// <remarks/>
    public partial class VimService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event AttachVmfsExtentCompletedEventHandler AttachVmfsExtentCompleted {
            // Each event is backed by a private delegate field declared in another part of this
            // partial class; the add and remove accessors only combine or detach handlers on that
            // field and do no locking.
            add { se += value; }
            remove { se -= value; }
        }
        
        /// <remarks/>
        public event ExpandVmfsExtentCompletedEventHandler ExpandVmfsExtentCompleted {
            // As with the other events here, removing a handler that was never added leaves the
            // field unchanged, and removing the last handler sets the field back to null.
            add { sf += value; }
            remove { sf -= value; }
        }
        
        /// <remarks/>
        public event UpgradeVmfsCompletedEventHandler UpgradeVmfsCompleted {
            // Because the backing field can be null when no handler is attached, code that raises
            // this event has to check for null or the completion would throw.
            add { sg += value; }
            remove { sg -= value; }
        }
        
        /// <remarks/>
        public event UpgradeVmLayoutCompletedEventHandler UpgradeVmLayoutCompleted {
            add { sh += value; }
            remove { sh -= value; }
        }
        
        /// <remarks/>
        public event QueryUnresolvedVmfsVolumeCompletedEventHandler QueryUnresolvedVmfsVolumeCompleted {
            // Subscribing the same handler twice adds it twice, so it runs twice per completion
            // until it has been removed twice.
            add { si += value; }
            remove { si -= value; }
        }
        
        /// <remarks/>
        public event ResolveMultipleUnresolvedVmfsVolumesCompletedEventHandler ResolveMultipleUnresolvedVmfsVolumesCompleted {
            add { sj += value; }
            remove { sj -= value; }
        }
        
        /// <remarks/>
        public event ResolveMultipleUnresolvedVmfsVolumesEx_TaskCompletedEventHandler ResolveMultipleUnresolvedVmfsVolumesEx_TaskCompleted {
            // The backing field names are only one or two letters and follow each other in
            // declaration order, so when adding an event, pair it with its own field rather than a
            // neighbouring one.
            add { sk += value; }
            remove { sk -= value; }
        }
        
        /// <remarks/>
        public event UnmountForceMountedVmfsVolumeCompletedEventHandler UnmountForceMountedVmfsVolumeCompleted {
            add { sl += value; }
            remove { sl -= value; }
        }
        
        /// <remarks/>
        public event RescanHbaCompletedEventHandler RescanHbaCompleted {
            add { sm += value; }
            remove { sm -= value; }
        }
        
        /// <remarks/>
        public event RescanAllHbaCompletedEventHandler RescanAllHbaCompleted {
            add { sn += value; }
            remove { sn -= value; }
        }
        
        /// <remarks/>
        public event UpdateSoftwareInternetScsiEnabledCompletedEventHandler UpdateSoftwareInternetScsiEnabledCompleted {
            // The iSCSI events from here to the static-target events each have a separate field,
            // so a handler on one operation is never called when a different operation completes.
            add { so += value; }
            remove { so -= value; }
        }
        
        /// <remarks/>
        public event UpdateInternetScsiDiscoveryPropertiesCompletedEventHandler UpdateInternetScsiDiscoveryPropertiesCompleted {
            add { sp += value; }
            remove { sp -= value; }
        }
        
        /// <remarks/>
        public event UpdateInternetScsiAuthenticationPropertiesCompletedEventHandler UpdateInternetScsiAuthenticationPropertiesCompleted {
            add { sq += value; }
            remove { sq -= value; }
        }
        
        /// <remarks/>
        public event UpdateInternetScsiDigestPropertiesCompletedEventHandler UpdateInternetScsiDigestPropertiesCompleted {
            add { sr += value; }
            remove { sr -= value; }
        }
        
        /// <remarks/>
        public event UpdateInternetScsiAdvancedOptionsCompletedEventHandler UpdateInternetScsiAdvancedOptionsCompleted {
            add { ss += value; }
            remove { ss -= value; }
        }
        
        /// <remarks/>
        public event UpdateInternetScsiIPPropertiesCompletedEventHandler UpdateInternetScsiIPPropertiesCompleted {
            add { st += value; }
            remove { st -= value; }
        }
        
        /// <remarks/>
        public event UpdateInternetScsiNameCompletedEventHandler UpdateInternetScsiNameCompleted {
            add { su += value; }
            remove { su -= value; }
        }
        
        /// <remarks/>
        public event UpdateInternetScsiAliasCompletedEventHandler UpdateInternetScsiAliasCompleted {
            add { sv += value; }
            remove { sv -= value; }
        }
        
        /// <remarks/>
        public event AddInternetScsiSendTargetsCompletedEventHandler AddInternetScsiSendTargetsCompleted {
            add { sw += value; }
            remove { sw -= value; }
        }
        
        /// <remarks/>
        public event RemoveInternetScsiSendTargetsCompletedEventHandler RemoveInternetScsiSendTargetsCompleted {
            add { sx += value; }
            remove { sx -= value; }
        }
        
        /// <remarks/>
        public event AddInternetScsiStaticTargetsCompletedEventHandler AddInternetScsiStaticTargetsCompleted {
            add { sy += value; }
            remove { sy -= value; }
        }
        
        /// <remarks/>
        public event RemoveInternetScsiStaticTargetsCompletedEventHandler RemoveInternetScsiStaticTargetsCompleted {
            add { sz += value; }
            remove { sz -= value; }
        }
        
        /// <remarks/>
        public event EnableMultipathPathCompletedEventHandler EnableMultipathPathCompleted {
            // The multipath enable and disable events use separate fields, so a caller that wants
            // both completions must subscribe to each event.
            add { ta += value; }
            remove { ta -= value; }
        }
        
        /// <remarks/>
        public event DisableMultipathPathCompletedEventHandler DisableMultipathPathCompleted {
            add { tb += value; }
            remove { tb -= value; }
        }
    }
}
