/*
 * Declares callback signatures for TCP client, client-sent and server events, each pairing a
 * sender with its event-args type.
 */
namespace ZENLEVIK.SelneVan.TcpSockePublic
{
    public delegate void NetTcpClientEventHandler(object sender, NetTcpClientEventArgs e);

    public delegate void NetTcpClientSentEventHandler(object sender, NetTcpClientEventSentArgs e);

    public delegate void NetTcpServerEventHandler(object sender, NetTcpServerEventArgs e);
}
