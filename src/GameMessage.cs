using System;

/// <summary>
/// One line of the chat history.
/// </summary>
[Serializable]
public class GameMessage {
	public enum MessageType { chat = 0, death = 1, env = 2 }

	public string sender;
	public string message;
	public MessageType messageType;

	public GameMessage (string sender, string message, MessageType messageType) {
		this.sender = sender;
		this.message = message;
		this.messageType = messageType;
	}

	public override string ToString () {
		// The blank lines that fill the history show as empty.
		if (sender.Length == 0 && message.Length == 0) return string.Empty;
		return messageType == MessageType.chat ? sender + ": " + message : sender + " " + message;
	}
}
