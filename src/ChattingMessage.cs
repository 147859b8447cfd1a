/*
 * Holds one chat message's sender id, nickname, text and timestamp, all of which can be changed
 * after construction, and formats them as a single line ending in CRLF.
 */
using UnityEngine;

/// <summary>
/// 채팅 메세지
/// </summary>
public class ChattingMessage
{
    private string mUserId;
    private string mNickName;
    private string mMessage;
    private long mTimestamp;

    /// <summary>
    /// With this constructor the timestamp stays 0.
    /// </summary>
    public ChattingMessage(string userId, string nickName, string message)
    {
        mUserId = userId;
        mMessage = message;
        mNickName = nickName;
    }

    public ChattingMessage(string userId, string nickName, string message, long timestamp)
    {
        mUserId = userId;
        mMessage = message;
        mNickName = nickName;
        mTimestamp = timestamp;
    }

    public string UserId
    {
        get { return mUserId; }
        set { mUserId = value; }
    }

    public string NickName
    {
        get { return mNickName; }
        set { mNickName = value; }
    }

    public string Message
    {
        get { return mMessage; }
        set { mMessage = value; }
    }

    public long Timestamp
    {
        get { return mTimestamp; }
        set { mTimestamp = value; }
    }

    public override string ToString()
    {
        // Example: id a, nickname b and text hi give userId:a nickName:b message:hi timestamp:0
        // followed by CRLF, so joined results read one message per line.
        string result = "userId:" + mUserId
           + " nickName:" + mNickName
           + " message:" + mMessage
           + " timestamp:" + mTimestamp + "\r\n";

        return result;
    }
}
