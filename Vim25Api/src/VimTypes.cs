/*
 * Defines XML-serializable data classes that System.Xml.Serialization maps to types in the
 * urn:vim25 namespace, each declared partial with that namespace set through XmlType. Most classes
 * here declare no fields, so on their own they serialize as empty elements. ManagedObjectReference
 * carries its content as element text plus one attribute. IpPool uses the serializer's
 * Specified-flag convention to decide whether its integer id is written.
 */
namespace Vim25Api {
    using System.Xml.Serialization;

    [XmlType(Namespace="urn:vim25")]
    public partial class ManagedObjectReference {
        /// <summary>
        /// XmlAttribute makes the serializer read and write type as an attribute named type on the
        /// element rather than as a child element, so an element with a type attribute and text
        /// content fills both fields.
        /// </summary>
        [XmlAttribute]
        public string type;
        /// <summary>
        /// XmlText maps Value to the element's character content, so the reference serializes as
        /// simple content with the attribute above; the serializer accepts only one XmlText member
        /// per class.
        /// </summary>
        [XmlText]
        public string Value;
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class IpPool {
        /// <summary>
        /// Being an int, id has no null state, so whether it is emitted depends on idSpecified
        /// rather than its value; a zero id is still written when that flag is true.
        /// </summary>
        public int id;
        /// <summary>
        /// The serializer pairs a bool named after a member plus Specified with that member: when
        /// false, id is left out on serialization, and on deserialization the flag is set true when
        /// id is present. XmlIgnore stops the flag itself from being written as an element.
        /// </summary>
        [XmlIgnore]
        public bool idSpecified;
        /// <summary>
        /// As a reference type, name is omitted from output when null, and it is written after id
        /// because the serializer emits elements in declaration order.
        /// </summary>
        public string name;
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class ClusterConfigSpec {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class ClusterConfigSpecEx {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class ComputeResourceConfigSpec {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class ConfigTarget {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class DVPortgroupConfigSpec {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class DVSCreateSpec {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class DVSHealthCheckConfig {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class EntityBackupConfig {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class Extension {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class ExtensionManagerIpAllocationUsage {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class HostCapability {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class HostConnectInfo {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class HostConnectSpec {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class HostInternetScsiHbaAuthenticationProperties {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class HostInternetScsiHbaDigestProperties {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class HostInternetScsiHbaDiscoveryProperties {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class HostInternetScsiHbaIPProperties {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class HostInternetScsiHbaParamValue {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class HostInternetScsiHbaSendTarget {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class HostInternetScsiHbaStaticTarget {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class HostInternetScsiHbaTargetSet {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class HostMaintenanceSpec {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class HostScsiDiskPartition {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class HostServiceTicket {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class HostSystemReconnectSpec {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class HostTpmAttestationReport {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class HostUnresolvedVmfsResolutionResult {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class HostUnresolvedVmfsResolutionSpec {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class HostUnresolvedVmfsVolume {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class HttpNfcLeaseManifestEntry {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class IpPoolManagerIpAllocation {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class VirtualMachineConfigInfo {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class VirtualMachineConfigOption {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class VirtualMachineConfigOptionDescriptor {
    }

    [XmlType(Namespace="urn:vim25")]
    public partial class VirtualMachineConfigSpec {
    }
}
