/// <summary>
/// Extends NATTraversal message types with OtherTestMessage, numbered 48.
/// </summary>
internal class MsgType : NATTraversal.MsgType
{
    public static short OtherTestMessage = 48;
}
