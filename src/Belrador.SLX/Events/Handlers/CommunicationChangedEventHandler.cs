namespace Belrador.SLX.Events.Handlers {
    using System;

    /// <summary>
    /// Handler signature that passes the sender and a time stamp.
    /// </summary>
    public delegate void CommunicationChangedEventHandler(object sender, DateTime timeStamp);
}
