/*
 * Checks that the static ServiceRegistry looks services up by type. A registered instance comes
 * back as the very same object, a second Register for that type throws and keeps the first, and
 * Get for a type never registered throws.
 */
using System;
using BribeRex.Common;
using Xunit;

namespace TalmeRen.Tests.BribeRex
{
    /// <summary>
    /// The designer finds its services (element manager, history, clipboard...) by type in
    /// ServiceRegistry.
    /// </summary>
    public class ServiceRegistryTests
    {
        /// <summary>
        /// The registry is static and outlives each test, so each test uses a private type that
        /// nothing else can have registered.
        /// </summary>
        private class RegisteredTwice { }

        private class NeverRegistered { }

        [Fact]
        public void ARegisteredServiceIsFoundAndASecondRegistrationIsRefused()
        {
            var service = new RegisteredTwice();
            ServiceRegistry.Register(service);

            Assert.Same(service, ServiceRegistry.Get<RegisteredTwice>());
            Assert.Throws<InvalidOperationException>(() => ServiceRegistry.Register(new RegisteredTwice()));
            // The refused second instance must not have replaced the first one.
            Assert.Same(service, ServiceRegistry.Get<RegisteredTwice>());
        }

        [Fact]
        public void AskingForAServiceNeverRegisteredIsRefused()
        {
            Assert.Throws<InvalidOperationException>(() => ServiceRegistry.Get<NeverRegistered>());
        }
    }
}
