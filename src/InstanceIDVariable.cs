using BehaviorTree;

/// <summary>
/// Exposes an InstanceID to behaviour-tree scripts: its kind by name and its number.
/// </summary>
public class InstanceIDVariable : BlackboardVariableBase
{
	private InstanceID instanceID;

	public InstanceIDVariable(InstanceID instanceID) : base(BComplexType.InstanceID)
	{
		this.instanceID = instanceID;
	}

	public InstanceID InstanceID
	{
		get { return instanceID; }
	}

	public override IBValue GetProperty(string property)
	{
		switch(property)
		{
		case "IdType":
			return new StringValue(instanceID.idType.ToString());
		case "ID":
			return new IntValue((int)instanceID.id);
		default:
			return base.GetProperty(property);
		}
	}

	public override string ToString()
	{
		return instanceID.ToString();
	}
}
