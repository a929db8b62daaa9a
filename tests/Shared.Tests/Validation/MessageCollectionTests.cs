/*
 * Checks how MessageCollection values combine: as the error type of CSharpFunctionalExtensions
 * results, through the joining constructor, and through ICombine with a different kind of value.
 */
using System;
using System.Collections.Generic;
using CSharpFunctionalExtensions;
using Shared.Validation;
using Xunit;

namespace Shared.Tests.Validation
{
    public class MessageCollectionTests
    {
        /// <summary>
        /// An ICombine that is not a MessageCollection, used to show Combine refuses other types.
        /// </summary>
        private class Other : ICombine
        {
            public ICombine Combine(ICombine value) => this;
        }

        private static MessageCollection Of(params Message[] messages) => new MessageCollection((IEnumerable<Message>)messages);

        [Fact]
        public void FailedResultsCombineMessages()
        {
            var name = Result.Failure<int, MessageCollection>(new MessageCollection(new Message("Name", "REQ")));
            var age = Result.Failure<int, MessageCollection>(Of(new Message(null, "young"), new Message("Age", "MIN")));

            // Result.Combine merges the failures' errors in order; messages join with ". " and one
            // with a null property prints its text alone.
            Assert.Equal("Name : REQ. young. Age : MIN", Result.Combine(new[] { name, age }).Error.ToString());
        }

        [Fact]
        public void CollectionsJoinInOrder()
        {
            // The empty collection in the middle adds nothing, so only two messages are joined.
            var joined = new MessageCollection(Of(new Message("A", "1")), Of(), Of(new Message("B", "2")));

            Assert.Equal(("A : 1. B : 2", true, false), (joined.ToString(), joined.Any(), Of().Any()));
            Assert.Throws<InvalidOperationException>(() => joined.Combine(new Other()));
        }
    }
}
