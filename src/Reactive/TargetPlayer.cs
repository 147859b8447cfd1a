/*
 * The player target carries no data and prints as the bare tag name, Player.
 */
namespace Reactive
{
    public class TargetPlayer : TargetBase
    {
        public TargetPlayer() : base(Targets.Player)
        {
        }
    }
}
