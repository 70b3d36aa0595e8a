/*
 * Checks FixedJsonVersionConverter on three forms of a version: a JSON object, a dotted string,
 * and an object with unrelated and nested members mixed in. It also checks that
 * DeviceType.ProtocolsString joins protocol names with a comma and a space, and is empty by
 * default.
 */
using System;
using System.Collections.Generic;
using lorveZa.Model.Device;
using Newtonsoft.Json;
using Xunit;

namespace LorveZa.Tests
{
    public class DeviceModelTests
    {
        [Fact]
        public void VersionConverterReadsObjectAndTextForms()
        {
            var converter = new FixedJsonVersionConverter();

            // Build and Revision of -1 are expected to come out as 0, giving 3.11.0.0.
            Assert.Equal(new Version(3, 11, 0, 0), JsonConvert.DeserializeObject<Version>("{\"Major\":3,\"Minor\":11,\"Build\":-1,\"Revision\":-1}", converter));
            Assert.Equal(new Version(3, 11, 0, 1375), JsonConvert.DeserializeObject<Version>("\"3.11.0.1375\"", converter));
        }

        [Fact]
        public void VersionConverterReadsAnObjectThatAlsoHoldsTextAndNestedEntries()
        {
            // The members before Major, including the nested Comparer object, must be skipped so
            // that the version fields are still read.
            const string json = "{\"SourceAssembly\":\"Newtonsoft.Json\",\"Comparer\":{\"StaticProperty\":\"OrdinalIgnoreCase\"},\"Major\":3,\"Minor\":11,\"Build\":0,\"Revision\":1375}";

            Assert.Equal(new Version(3, 11, 0, 1375), JsonConvert.DeserializeObject<Version>(json, new FixedJsonVersionConverter()));
        }

        [Fact]
        public void ProtocolsStringListsProtocolNames()
        {
            var deviceType = new DeviceType();
            Assert.Equal(string.Empty, deviceType.ProtocolsString);

            deviceType.Protocols = new List<Protocol> { new Protocol { Name = "HART" }, new Protocol { Name = "Profibus DP/V1" } };
            Assert.Equal("HART, Profibus DP/V1", deviceType.ProtocolsString);
        }
    }
}
