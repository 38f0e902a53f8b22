using System;
using System.ComponentModel;
using System.Threading;
using Vim25Api;
using Xunit;

namespace VALVINEX.Common.Tests.Vim25
{
    /// <summary>
    /// One stand-in vSphere endpoint on 127.0.0.1 for the Vim25 tests; each test gets its own client.
    /// </summary>
    public sealed class VimServerFixture : IDisposable
    {
        private readonly VimServer.VimServer _server = new VimServer.VimServer();

        public VimService NewClient() => new VimService { Url = _server.Url };

        public static ManagedObjectReference Ref(string type, string value) => new ManagedObjectReference { type = type, Value = value };

        /// <summary>Subscribes and starts a call through <paramref name="start"/>, then waits for its completion event.</summary>
        public static T Await<T>(Action<Action<T>> start) where T : AsyncCompletedEventArgs
        {
            T args = null;
            using (var done = new ManualResetEventSlim())
            {
                start(e => { args = e; done.Set(); });
                Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
            }
            return args;
        }

        public void Dispose() => _server.Dispose();
    }
}
