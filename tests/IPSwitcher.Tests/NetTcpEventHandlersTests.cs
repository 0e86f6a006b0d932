/*
 * Checks that each of the three handler delegate types passes the sender and its arguments object
 * through unchanged, by raising events of those types on itself.
 */
using ZENLEVIK.SelneVan.TcpSockePublic;
using Xunit;

namespace IPSwitcher.Tests
{
    public class NetTcpEventHandlersTests
    {
        event NetTcpClientEventHandler Client;
        event NetTcpClientSentEventHandler Sent;
        event NetTcpServerEventHandler Server;

        [Fact]
        public void EachHandlerReceivesTheSenderAndItsArguments()
        {
            var got = new System.Collections.Generic.List<object>();
            Client += (s, e) => got.AddRange(new[] { s, e });
            Sent += (s, e) => got.AddRange(new[] { s, e });
            Server += (s, e) => got.AddRange(new[] { s, e });
            var client = new NetTcpClientEventArgs();
            var sent = new NetTcpClientEventSentArgs();
            var server = new NetTcpServerEventArgs();

            // Field-like events can be invoked directly inside their class; each has one
            // subscriber here, so none is null.
            Client(this, client);
            Sent(this, sent);
            Server(this, server);

            Assert.Equal(new object[] { this, client, this, sent, this, server }, got);
        }
    }
}
