using System;

namespace ZENLEVIK.SelneVan.TcpSockePublic
{
    /// <summary>
    /// Arguments of a client socket event.
    /// </summary>
    public class NetTcpClientEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Arguments of a client-sent socket event.
    /// </summary>
    public class NetTcpClientEventSentArgs : EventArgs
    {
    }

    /// <summary>
    /// Arguments of a server socket event.
    /// </summary>
    public class NetTcpServerEventArgs : EventArgs
    {
    }
}
