/*
 * One chat line held as plain public fields: sender ID, nickname, text, level, chat type and time
 * added.
 */
using System;

public class ChatMessage
{
    public long       senderID;
    public string     nickname;
    public string     message;
    public short      level;
    public ChatType   chatType;
    public DateTime   chatAddAt;

    public ChatMessage()
    {
    }
}
