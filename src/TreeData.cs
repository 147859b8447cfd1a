using System;
using QuavaRix;

/// <summary>
/// A fruit tree of the town: where it stands, whether its fruit is ripe and how many harvests it
/// has left.
/// </summary>
public class TreeData
{
    /// <summary>
    /// Growing until FruitAt, then HasFruit until the fruit is picked.
    /// </summary>
    public enum TreeState
    {
        Growing,
        HasFruit,
    }

    public long TreeID { get; private set; }
    public int ID { get { return (int)TreeID; } }
    public QuavaRix.Blueprint.Tree TreeRef { get { return TreeBlueprint; } }
    public QuavaRix.Blueprint.Tree TreeBlueprint { get; private set; }
    public GridPos GridPos { get; private set; }
    public DateTime FruitAt { get; private set; }
    public int RemainCount { get; private set; }
    public bool IsOutdoor { get { return true; } }

    QuavaRix.TreeState serverState;

    /// <summary>
    /// A growing tree bears fruit once its FruitAt has passed, without a word from the server.
    /// </summary>
    public TreeState State
    {
        get
        {
            if (serverState == QuavaRix.TreeState.HasFruit || FruitAt <= NetworkManager.Instance.Now)
                return TreeState.HasFruit;
            return TreeState.Growing;
        }
    }

    public void Set(long treeID, int treeRef)
    {
        TreeID = treeID;
        TreeBlueprint = BlueprintStorage.Instance.Tables.Tree[treeRef];
    }

    public void SetGridPos(GrPos pos)
    {
        GridPos = pos.ToGridPos();
    }

    public void SetTreeState(QuavaRix.TreeState state, DateTime fruitAt, int remainCount)
    {
        serverState = state;
        FruitAt = fruitAt;
        RemainCount = remainCount;
    }
}
