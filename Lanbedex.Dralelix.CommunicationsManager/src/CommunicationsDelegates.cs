namespace Lanbedex.Dralelix.CommunicationsManager
{
    /// <summary>
    /// Incoming transport packet from a transport layer; also the executor's send call.
    /// </summary>
    public delegate void ObjectArgDelegate(object obj);

    /// <summary>
    /// The executor's call for the next item to send (null when there is none).
    /// </summary>
    public delegate object ObjectReturnDelegate();

    /// <summary>
    /// The executor's question whether anything waits to be sent.
    /// </summary>
    public delegate bool BoolDelegate();

    /// <summary>
    /// The retry queue's question whether a timed-out packet goes back into the transmit queue.
    /// </summary>
    public delegate bool ObjectArgBoolReturnDelegate(object obj);
}
