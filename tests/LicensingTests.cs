using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using BXPPSCOM;
using Xunit;

namespace BXPPSCOM.Tests
{
    public class LicensingTests
    {
        [Fact]
        public void NothingIsLicensedAndTheHardwareKeyIsThisMachines()
        {
            BXPPSPDCCOM com = TestDatabase.Open();
            // Instance licensing members throw until LicensingInitialize runs; the Static variants
            // take a flag and work without it.
            Exception ex = Assert.Throws<Exception>(() => com.LicensingGetHardwareKeyForMachine());
            Assert.Equal("Licensing not initialized, call LicensingInitialize() first", ex.Message);
            String key = com.LicensingGetHardwareKeyForMachineStatic(true);
            Assert.NotEmpty(key);

            com.LicensingInitialize();
            // After initializing, the instance key equals the static one and stays stable between
            // calls.
            Assert.Equal(key, com.LicensingGetHardwareKeyForMachine());
            Assert.Equal(key, com.LicensingGetHardwareKeyForMachine());
            // The test database holds no licenses, allocations or terminals.
            Assert.Equal(0, com.LicensingGetActiveLicensesForServer().Size());
            Assert.Equal(0, com.LicensingGetAllocationsForServer().Size());
            Assert.Equal(0, com.LicensingGetTerminalList().Size());
            Assert.Equal(0, com.LicensingGetActiveLicensesForServerStatic(true).Size());
            Assert.Equal(0, com.LicensingGetAllocationsForServerStatic(true).Size());
            Assert.Equal(0, com.LicensingGetTerminalListStatic(true).Size());
        }

        [Fact]
        public void EachMemberHasItsOwnDispId()
        {
            // Late-bound COM callers reach members by DispId, so two members sharing one would
            // collide.
            var dispIds = typeof(IBXPPSPDCCOM).GetMethods().Select(m => m.GetCustomAttribute<DispIdAttribute>().Value).ToList();
            Assert.Equal(dispIds.Count, dispIds.Distinct().Count());
            // Callers that stored this DispId keep reaching LicensingInitialize only while it
            // stays at 70.
            Assert.Equal(70, typeof(IBXPPSPDCCOM).GetMethod("LicensingInitialize").GetCustomAttribute<DispIdAttribute>().Value);
        }
    }
}
