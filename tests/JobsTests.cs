/*
 * Checks that a money change pushed on the job queue is applied only when the queue runs it, and
 * before a job pushed after it.
 */
using System.Collections.Generic;
using QuavaRix;
using UnityEngine;
using Xunit;

public class JobsTests
{
    [Fact]
    public void AMoneyChangeIsAppliedInItsTurnOnTheQueue()
    {
        MyAvatarData avatar = ManagerBase<DataManager>.Instance.GetMyAvatar();
        avatar.Money.Coin = 10;
        int coinSeenAfter = -1;

        // The first entry carries no money change at all and must not stop the second entry from
        // applying.
        JobHelper.Push(Jobs.ApplyAvatarMoneyChange(new List<AvatarMoneyChangeBase>
        {
            new AvatarMoneyChangeBase(),
            new AvatarMoneyChangeBase { AvatarMoneyChangeMoney = new AvatarMoneyChangeMoney { NewCoin = 500, NewCrystal = 3, DeltaCoin = 490 } },
        }));
        JobHelper.Push(new Core.Action(() => coinSeenAfter = avatar.Money.Coin));
        // Push only queues the jobs; right after it the coin count is still 10.
        Assert.Equal(10, avatar.Money.Coin);

        Assert.True(EngineLoop.RunUntil(() => coinSeenAfter != -1, 100));
        Assert.Equal(500, coinSeenAfter);
        Assert.Equal(3, avatar.Money.Crystal);
    }
}
