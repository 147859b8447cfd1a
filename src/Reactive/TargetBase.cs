/*
 * Holds a target's Targets tag, which subclasses set through the constructor. ToString defaults to
 * the tag's name.
 */
namespace Reactive
{
    public abstract class TargetBase
    {
        public readonly Targets targetType;

        protected TargetBase(Targets targetType)
        {
            this.targetType = targetType;
        }

        public override string ToString()
        {
            return targetType.ToString();
        }
    }
}
