/*
 * Exercises the helper library: Ssn parsing and validation, ordering an IQueryable by
 * property-path strings, ForEach with a ref break flag, XmlSerializer-based string and file
 * output, ServiceBusMessage equality, and OutputElapsed with reset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using DALNOVAN.Integration.Servicebus.Core;
using DALNOVAN.Integration.Servicebus.Core.Helpers;
using Xunit;

namespace DALNOVAN.Integration.Servicebus.Core.Tests
{
    public class HelperTests
    {
        [Theory]
        [InlineData("123-45-6789")]
        [InlineData("123456789")]
        public void SsnParsesIntoItsParts(string value)
        {
            // The dashed and undashed inputs must split into the same three parts.
            var ssn = new Ssn(value);

            Assert.Equal(new[] { "123", "45", "6789" }, new[] { ssn.AreaNumber, ssn.GroupNumber, ssn.SerialNumber });
            Assert.Equal("123456789", ssn.ToString(false));
            // ToGuid puts the nine digits first and pads the remaining 23 hex digits with f.
            Assert.Equal(new Guid("123456789fffffffffffffffffffffff"), ssn.ToGuid());
        }

        [Theory]
        [InlineData("000-12-3456")]
        [InlineData("666-12-3456")]
        [InlineData("912-12-3456")]
        [InlineData("123-00-4567")]
        [InlineData("123-45-0000")]
        public void SsnRejectsReservedNumbers(string value)
        {
            // Each case is reserved and must throw: area 000, 666 or 912, group 00, or serial
            // 0000.
            Assert.Throws<InvalidSsnException>(() => new Ssn(value));
        }

        public class Address
        {
            public string City { get; set; }
        }

        public class Person
        {
            public string Name { get; set; }
            public Address Address { get; set; }
        }

        [Fact]
        public void QueryIsOrderedByPropertyPath()
        {
            // Each string splits into a name and a city, giving a/Bergen, b/Oslo and c/Oslo.
            var people = new[] { "b Oslo", "a Bergen", "c Oslo" }
                .Select(text => new Person { Name = text.Split(' ')[0], Address = new Address { City = text.Split(' ')[1] } })
                .AsQueryable();

            // Ascending by city puts Bergen (a) first, then the two Oslo rows by name (b, c),
            // giving "abc". Descending reverses both keys, giving "cba".
            Assert.Equal("abc", string.Concat(people.OrderBy("Address.City").ThenBy("Name").Select(person => person.Name)));
            Assert.Equal("cba", string.Concat(people.OrderByDescending("Address.City").ThenByDescending("Name").Select(person => person.Name)));
        }

        [Fact]
        public void ForEachStopsAfterTheItemThatSetsDoBreak()
        {
            var seen = new List<int>();

            // The item that sets doBreak is still processed, so 2 is recorded and 3 never is.
            new[] { 1, 2, 3 }.ForEach((int item, ref bool doBreak) =>
            {
                seen.Add(item);
                doBreak = item == 2;
            });

            Assert.Equal(new[] { 1, 2 }, seen);
        }

        [Fact]
        public void ObjectIsSerializedInItsXmlSerializerForm()
        {
            var sender = new SenderConfiguration { Name = "Orders" };
            var file = Path.GetTempFileName();

            var text = sender.SerializeToString();
            sender.SerializeToFile(file);

            var read = (SenderConfiguration)new XmlSerializer(typeof(SenderConfiguration)).Deserialize(new StringReader(text));
            Assert.Equal("Orders", read.Name);
            // The string form and the file form must be the same text, and plain XmlSerializer
            // must read the string back.
            Assert.Equal(text, File.ReadAllText(file));
            File.Delete(file);
        }

        [Fact]
        public void ServiceBusMessagesAreEqualWhenTheirFourFieldsAre()
        {
            var left = new ServiceBusMessage { Name = "n", Identifier = 1, ExternalIdentifier = Guid.NewGuid() };
            // DateCreated is copied from left, so the two differ in no field until Identifier is
            // changed below.
            var right = new ServiceBusMessage { Name = "n", Identifier = 1, ExternalIdentifier = left.ExternalIdentifier, DateCreated = left.DateCreated };

            Assert.True(left == right);
            Assert.True(left.Equals((object)right));
            Assert.Equal(left.GetHashCode(), right.GetHashCode());

            right.Identifier = 2;
            Assert.True(left != right);
            // Null must compare unequal through Equals and through ==, without throwing.
            Assert.False(left.Equals(null));
            Assert.False(left == null);
        }

        [Fact]
        public void OutputElapsedWithResetMovesTheStartToNow()
        {
            var start = DateTime.Now.AddMinutes(-1);
            var before = DateTime.Now;

            // The start is a minute in the past; with reset true the ref start becomes the current
            // time, so it is at least before.
            DateTimeExtensions.OutputElapsed(ref start, "step", true);

            Assert.True(start >= before);
        }
    }
}
