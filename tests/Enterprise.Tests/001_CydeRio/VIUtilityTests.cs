using System;
using System.Collections.Generic;
using CydeRio.Utilities;
using Xunit;

namespace Enterprise.Tests.CydeRio
{
    public class VIUtilityTests
    {
        [Fact]
        public void RuleAndCameraListsComeFromTheViServer()
        {
            // The fake server answers by path. "/api/v1/actions" returns the rules and any other
            // path returns the cameras.
            using (FakeCamera vi = new FakeCamera(url => Tuple.Create(200,
                url == "/api/v1/actions" ? "[{\"TaskID\":7,\"Name\":\"Entry\"},{\"TaskID\":9,\"Name\":\"Exit\"}]"
                : "[{\"IPAddress\":\"10.0.0.5\",\"ID\":12},{\"IPAddress\":\"10.0.0.5\",\"ID\":13},{\"IPAddress\":\"10.0.0.6\",\"ID\":14}]")))
            {
                // The numeric TaskID becomes the string key.
                Assert.Equal(new Dictionary<string, string> { { "7", "Entry" }, { "9", "Exit" } }, VIUtility.getRuleList("127.0.0.1", vi.Port));
                // A repeated camera address keeps its first id.
                Assert.Equal(new Dictionary<string, long> { { "10.0.0.5", 12 }, { "10.0.0.6", 14 } }, VIUtility.getCameraList("127.0.0.1", vi.Port));
            }
        }

        [Fact]
        public void BadAnswerOrNoServerGivesEmptyLists()
        {
            // A single object where an array is expected is read as no rules and does not throw.
            using (FakeCamera vi = new FakeCamera(url => Tuple.Create(200, "{\"TaskID\":7}")))
            {
                Assert.Empty(VIUtility.getRuleList("127.0.0.1", vi.Port));
            }
            // A free port has no listener, and that also gives an empty list rather than an
            // exception.
            Assert.Empty(VIUtility.getCameraList("127.0.0.1", FakeCamera.FreePort()));
        }
    }
}
