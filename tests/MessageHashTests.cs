using Xunit;

public class MessageHashTests
{
    [Fact]
    public void ToIdIsTheDjb2HashOfTheFullTypeName()
    {
        // The server computes the same ids for the X-MessageId header, so they must not drift.
        Assert.Equal(-1701151574, MessageHash.ToId(typeof(FunnelReferrer)));
        Assert.Equal(896038639, MessageHash.ToId(typeof(string)));
    }
}
