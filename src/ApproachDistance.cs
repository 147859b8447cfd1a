/// <summary>
/// Holds fixed approach distances per interaction: Walk, Talk and Tree share 1.5f, Run and
/// RunWithTool share 4f, and PickUp's 0.4f is the smallest apart from Epsilon.
/// </summary>
static public class ApproachDistance
{
    public const float Walk                 = 1.5f;
    public const float Run                  = 4f;
    public const float RunWithTool          = 4f;
    public const float Gather               = 1f;
    public const float PickUp               = 0.4f;
    public const float Talk                 = 1.5f;
    public const float Feed                 = 0.7f;
    public const float Tree                 = 1.5f;
    public const float AllowEmotion         = 3f;
    public const float Emotion              = 1f;
    public const float Epsilon              = 0.0001f;
}
