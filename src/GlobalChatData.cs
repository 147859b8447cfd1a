/*
 * Three chat stores. Each keeps ChatMessage objects in a ConsoleBuffer sized from GameConfig:
 * global chat uses GlobalChatMaxCount, and temporary and guild chat use TownChatMaxCount. Each
 * store also keeps a lastUpdatedAt time. GlobalChatData stamps each message with the network clock
 * and resets lastUpdatedAt from the local clock on every add. TempChatData and GuildChatData keep
 * the caller's sendAt on the message and only move lastUpdatedAt forward. isLock is only stored
 * through SetLock here.
 */
using System;
using QuavaRix;

public class GlobalChatData
{
    public DateTime lastUpdatedAt;
    public ConsoleBuffer<ChatMessage> buffer = new ConsoleBuffer<ChatMessage>(GameConfig.GlobalChatMaxCount);
    public bool isLock;

    public GlobalChatData()
    {
    }

    public void Add( long senderID, string nickname, string message, short level, ChatType chatType )
    {
        this.buffer.Add(
            new ChatMessage
            {
                senderID = senderID,
                nickname = nickname,
                message  = message,
                level    = level,
                chatType = chatType,
                chatAddAt = ManagerBase<NetworkManager>.Instance.Now
            }
        );
        // lastUpdatedAt uses local DateTime.Now, not the network time stored on the message, and
        // is overwritten on every add.
        this.lastUpdatedAt = DateTime.Now;
    }

    public void SetLock(bool isLock)
    {
        this.isLock = isLock;
    }
}

public class TempChatData
{
    public DateTime lastUpdatedAt;
    public ConsoleBuffer<ChatMessage> buffer = new ConsoleBuffer<ChatMessage>(GameConfig.TownChatMaxCount);

    public TempChatData()
    {
    }

    public void Add( long senderID, string nickname, string message, short level, ChatType chatType, DateTime sendAt)
    {
        this.buffer.Add(
                        new ChatMessage
                        {
                            senderID = senderID,
                            nickname = nickname,
                            message = message,
                            level = level,
                            chatType = chatType,
                            chatAddAt = sendAt
                        }
        );

        // Only a newer sendAt advances lastUpdatedAt. For example, after a 10:05 message, a late
        // 10:01 one is buffered but lastUpdatedAt stays at 10:05.
        if (this.lastUpdatedAt < sendAt)
        {
            this.lastUpdatedAt = sendAt;
        }
    }
}

public class GuildChatData
{
    public DateTime lastUpdatedAt;
    public bool isLock;
    public ConsoleBuffer<ChatMessage> buffer = new ConsoleBuffer<ChatMessage>(GameConfig.TownChatMaxCount);

    public GuildChatData()
    {
    }

    public void Add( long senderID, string nickname, string message, short level, ChatType chatType, DateTime sendAt)
    {
        this.buffer.Add(
            new ChatMessage
            {
                senderID = senderID,
                nickname = nickname,
                message = message,
                level = level,
                chatType = chatType,
                chatAddAt = sendAt
            }
        );

        // The same forward-only rule as in TempChatData keeps a late, older message from moving
        // lastUpdatedAt back.
        if( this.lastUpdatedAt < sendAt )
        {
            this.lastUpdatedAt = sendAt;
        }
    }

    public void SetLock(bool isLock)
    {
        this.isLock = isLock;
    }

    public void SetNew()
    {
    }
}
