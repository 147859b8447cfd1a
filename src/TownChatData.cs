/*
 * Town chat store: a ConsoleBuffer sized by GameConfig.TownChatMaxCount, a lastUpdatedAt time and
 * a lock flag set through SetLock.
 */
using System;
using QuavaRix;

public class TownChatData
{
    public DateTime lastUpdatedAt;
    public ConsoleBuffer<ChatMessage> buffer = new ConsoleBuffer<ChatMessage>(GameConfig.TownChatMaxCount);
    public bool isLock;

    public TownChatData()
    {
    }

    public void Add( long senderID, string nickname, string message, short level, ChatType chatType, DateTime sendAt)
    {
        // The message is stamped with the network clock at the moment of adding, while
        // lastUpdatedAt follows the caller's sendAt and only moves forward, so an older sendAt
        // that arrives late leaves it unchanged.
        this.buffer.Add(
            new ChatMessage
            {
                senderID = senderID,
                nickname = nickname,
                message = message,
                level = level,
                chatType = chatType,
                chatAddAt = ManagerBase<NetworkManager>.Instance.Now
            }
        );

        if( this.lastUpdatedAt < sendAt )
        {
            this.lastUpdatedAt = sendAt;
        }
    }

    public void SetLock(bool isLock)
    {
        this.isLock = isLock;
    }
}
