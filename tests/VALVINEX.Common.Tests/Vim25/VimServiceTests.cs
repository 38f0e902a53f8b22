/*
 * Drives the Vim25Api VimService client against the server behind VimServerFixture. The tests
 * cover the event-based async pattern (Completed events, user state, and faults delivered as the
 * event's Error) and a synchronous round trip from CreateDatacenter through CreateIpPool to
 * QueryIpPools. Each test object gets a new client from the shared fixture, so handlers attached
 * in one test do not fire in another.
 */
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Web.Services.Protocols;
using Vim25Api;
using Xunit;
using static VALVINEX.Common.Tests.Vim25.VimServerFixture;

namespace VALVINEX.Common.Tests.Vim25
{
    public class VimServiceTests : IClassFixture<VimServerFixture>
    {
        private readonly VimService _vim;

        public VimServiceTests(VimServerFixture fixture) => _vim = fixture.NewClient();

        [Fact]
        public void CreateFolderAsync_RaisesCompletedWithTheNewFolder()
        {
            var e = Await<CreateFolderCompletedEventArgs>(done =>
            {
                // The handler is attached before the async call starts, so the Completed event
                // cannot be raised before anyone listens.
                _vim.CreateFolderCompleted += (s, a) => done(a);
                _vim.CreateFolderAsync(Ref("Folder", "group-d1"), "Projects", "state");
            });
            Assert.Equal("Folder", e.Result.type);
            // The reference type and the group-v prefix are what the server hands out for a new
            // folder; the user state passed in comes back unchanged.
            Assert.StartsWith("group-v", e.Result.Value);
            Assert.Equal("state", e.UserState);
        }

        [Fact]
        public void RescanAllHbaAsync_RaisesItsCustomEvent()
        {
            var e = Await<AsyncCompletedEventArgs>(done =>
            {
                _vim.RescanAllHbaCompleted += (s, a) => done(a);
                _vim.RescanAllHbaAsync(Ref("HostStorageSystem", "storageSystem-1"));
            });
            // RescanAllHba returns no data, so only the absence of an error is checked.
            Assert.Null(e.Error);
        }

        [Fact]
        public void QueryIpPools_ReturnsEveryPoolOfTheDatacenter()
        {
            var manager = Ref("IpPoolManager", "IpPoolManager");
            // A new datacenter starts with no pools; the two pools created on it are expected back
            // in creation order.
            var dc = _vim.CreateDatacenter(Ref("Folder", "group-d1"), "Pools");
            _vim.CreateIpPool(manager, dc, new IpPool { name = "a" });
            _vim.CreateIpPool(manager, dc, new IpPool { name = "b" });
            Assert.Equal(new[] { "a", "b" }, _vim.QueryIpPools(manager, dc).Select(p => p.name));
        }

        [Fact]
        public void Fault_ArrivesAsTheEventsError()
        {
            var e = Await<CreateClusterCompletedEventArgs>(done =>
            {
                _vim.CreateClusterCompleted += (s, a) => done(a);
                // group-v404 is not in the server's inventory, so the call ends in a
                // ManagedObjectNotFound SOAP fault.
                _vim.CreateClusterAsync(Ref("Folder", "group-v404"), "Cluster", null);
            });
            Assert.IsAssignableFrom<SoapException>(e.Error);
            // Reading Result on failed AsyncCompletedEventArgs throws TargetInvocationException
            // wrapping Error, instead of returning a value.
            Assert.Throws<TargetInvocationException>(() => e.Result);
        }
    }
}
