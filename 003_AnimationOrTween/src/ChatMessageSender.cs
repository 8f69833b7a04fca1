/// <summary>
/// Outgoing chat: isSending is true while a message is being sent, so the reader does not poll at
/// the same time.
/// </summary>
public static class ChatMessageSender
{
	public static bool isSending;
}
