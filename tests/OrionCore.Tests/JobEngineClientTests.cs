using System;
using ValteMex.JobEngine.Client;
using Xunit;

namespace OrionCore.Tests
{
    public class JobEngineClientTests
    {
        [Fact]
        public void RemoteSchedulerProxyNeedsAHostName()
        {
            var factory = new JobSchedulerProxyFactory();

            Assert.Throws<ArgumentNullException>(() => factory.CreateJobSchedulerProxy(" "));
            Assert.Throws<ArgumentNullException>(() => factory.CreateJobSchedulerWithAsyncProxy(null));
            Assert.Throws<ArgumentNullException>(() => factory.CreateJobSchedulerAsyncProxy(""));
        }
    }
}
