using Pelteria;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// A change made before any callback exists is held and passed on when one is registered. So
    /// registering here counts one call straight away.
    /// </summary>
    [Collection("Program")] // SystemStatus is static: not beside the tests that start the program
    public class SystemStatusTests
    {
        [Fact]
        public void SetStatus_ReachesTheCallbackAndSetsTheGlobalLevel()
        {
            // a change before any callback is handed on as soon as one is given
            SystemStatus.SetStatus(StatusItem.Proxy, StatusLevel.Error, "no proxy answers");
            var received = new List<StatusInfo>();
            int calls = 0;
            SystemStatus.SetOnStatusChangeCallback(info => { calls++; received.Add(info); });
            Assert.Equal(1, calls);

            // an error shown in the main window only above its minimum level: Error is not above Error
            Assert.Equal(StatusLevel.Info, SystemStatus.GetGlobalSystemStatus());

            // The fourth argument is the minimum level at which the item counts in the main
            // window. Warning is above Info, so the licence item now sets the global level.
            SystemStatus.SetStatus(StatusItem.License, StatusLevel.Warning, "licence not activated", StatusLevel.Info);
            Assert.Equal(2, calls);
            Assert.Equal("licence not activated", received[^1].Message);
            Assert.Equal(StatusLevel.Warning, SystemStatus.GetGlobalSystemStatus());

            // the highest level of the items shown wins; an update replaces the item's entry
            SystemStatus.SetStatus(StatusItem.Proxy, StatusLevel.Error, "no proxy answers", StatusLevel.Warning);
            // Proxy's new entry replaces its earlier Error entry. Error is above Warning, so it
            // outranks the licence warning.
            Assert.Equal(StatusLevel.Error, SystemStatus.GetGlobalSystemStatus());
            // Info is not above Warning, so proxy drops out and the licence item's Warning is the
            // highest left.
            SystemStatus.SetStatus(StatusItem.Proxy, StatusLevel.Info, "proxies ok", StatusLevel.Warning);
            Assert.Equal(StatusLevel.Warning, SystemStatus.GetGlobalSystemStatus());
        }
    }
}
