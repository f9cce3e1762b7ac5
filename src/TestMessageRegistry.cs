/*
 * Holds message-type strings for test messages, each prefixed with TestMessages# and named for
 * one-way or two-way, pass or fail.
 */
namespace DALNOVAN.Integration.Servicebus.Core
{
    public static class TestMessageRegistry
    {
        public const string OneWayFailTest = "TestMessages#OneWayFailTest";
        public const string OneWayPassTest = "TestMessages#OneWayPassTest";
        public const string TwoWayPassResponseTest = "TestMessages#TwoWayPassResponseTest";
        public const string TwoWayPassTest = "TestMessages#TwoWayPassTest";
    }
}
