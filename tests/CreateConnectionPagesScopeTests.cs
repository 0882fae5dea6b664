/*
 * Checks that a CreateConnectionPagesScope finalized while a newer one is still open does not
 * clear IsCreatingPages; the flag drops only when the open scope itself is disposed.
 */
using System;
using System.Runtime.CompilerServices;
using Xunit;

namespace RvtSteelConnectionsUI.Tests
{
    public class CreateConnectionPagesScopeTests
    {
        [Fact]
        public void AnEarlierScopeFinalizedWhileANewerIsOpenLeavesTheFlagSet()
        {
            DisposeScopes();
            using (new CreateConnectionPagesScope())
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
                Assert.True(CreateConnectionPagesScope.IsCreatingPages);
            }
            Assert.False(CreateConnectionPagesScope.IsCreatingPages);
        }

        /// <summary>
        /// Without inlining, the hundred disposed scopes live only in this method's frame, so they
        /// are unreachable and can be finalized by the collection inside the using block.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void DisposeScopes()
        {
            for (int i = 0; i < 100; i++)
                new CreateConnectionPagesScope().Dispose();
        }
    }
}
