/*
 * Checks that PowerEventsGuard sets ShouldLock for its lifetime and clears it on Dispose, both on
 * a normal exit from the using block and when the block throws, because using disposes in a
 * finally.
 */
using System;
using Garlanix;
using Xunit;

namespace Garlanix.Tests
{
    public class PowerEventsTests
    {
        [Fact]
        public void GuardHoldsTheLockUntilDisposedAlsoWhenTheCodeThrows()
        {
            using (new PowerEventsGuard(OperationType.UPDATE))
            {
                Assert.True(PowerEvents.ShouldLock);
            }
            Assert.False(PowerEvents.ShouldLock);

            Assert.Throws<InvalidOperationException>((Action)(() =>
            {
                using (new PowerEventsGuard(OperationType.UPDATE))
                {
                    throw new InvalidOperationException();
                }
            }));
            Assert.False(PowerEvents.ShouldLock);
        }
    }
}
