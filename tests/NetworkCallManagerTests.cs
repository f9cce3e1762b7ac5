/*
 * xUnit builds a new instance for each test, so _Calls, _RetryCounts and the event subscription
 * start fresh. Execute retries a failing call and raises OnNetworkError after each failure, with a
 * zero-based RetryCount.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DALNOVAN.Integration.Servicebus.Core;
using Xunit;

namespace DALNOVAN.Integration.Servicebus.Core.Tests
{
    public class NetworkCallManagerTests
    {
        private readonly NetworkCallManager _Manager = new NetworkCallManager();
        private readonly List<int> _RetryCounts = new List<int>();
        private int _Calls;

        public NetworkCallManagerTests()
        {
            _Manager.OnNetworkError += (sender, args) => _RetryCounts.Add(args.RetryCount);
        }

        /// <summary>
        /// Calls 1 and 2 throw TimeoutException, and call 3 returns 42.
        /// </summary>
        private int FailTwiceThenAnswer()
        {
            if (++_Calls <= 2)
                throw new TimeoutException("call " + _Calls);
            return 42;
        }

        [Fact]
        public void FailedCallsAreRetriedUntilOneSucceeds()
        {
            Assert.Equal(42, _Manager.Execute(FailTwiceThenAnswer));
            // Two failures raise two events, with RetryCount 0 and then 1.
            Assert.Equal(new[] { 0, 1 }, _RetryCounts);
        }

        [Fact]
        public async Task AsyncFailedCallsAreRetriedUntilOneSucceeds()
        {
            Assert.Equal(42, await _Manager.Execute(() => Task.Run(FailTwiceThenAnswer)));
            Assert.Equal(new[] { 0, 1 }, _RetryCounts);
        }

        [Fact]
        public void CancelStopsTheRetriesAtOnce()
        {
            // This second handler runs after the recording one and sets Cancel, so Execute throws
            // after the first failure without retrying.
            _Manager.OnNetworkError += (sender, args) => args.Cancel = true;

            Assert.Throws<NetworkOperationCancelledException>(() => _Manager.Execute(FailTwiceThenAnswer));
            Assert.Equal(1, _Calls);
        }

        [Fact]
        public void TenFailuresEndInCancelledExceptionHoldingTheLast()
        {
            // Every call fails here, so Execute stops after 10 attempts and wraps the last
            // TimeoutException, "call 10".
            var ex = Assert.Throws<NetworkOperationCancelledException>(
                () => _Manager.Execute(new Func<int>(() => throw new TimeoutException("call " + ++_Calls))));

            Assert.Equal(10, _Calls);
            Assert.Equal("call 10", ex.InnerException.Message);
        }
    }
}
