using QuavaRix;
using QuavaRix.Blueprint;

public class AnimalData
{
	#region Constructor

	public AnimalData( QuavaRix.Animal animal )
	{
		this.InstanceID = new InstanceID( IdentifierType.Animal, animal.AnimalNo );
		AnimalRef = BlueprintStorage.Instance.Tables.Animal[ animal.AnimalRef ];
		CreatedAt = animal.CreatedAt;
	}

	#endregion // Constructor

	#region Types

	/** @brief 동물 상태 */
	public enum AnimalState
	{
		NotYet,			///< 구매했으나 배치되려면 아직 기다려야 함
		Normal,			///< 배치되어 보통 상태
	}

	#endregion // Types

	#region Properties

	public InstanceID InstanceID { get; private set; }

	public QuavaRix.Blueprint.Animal AnimalRef { get; private set; }

	/** @brief 농장 동물 슬롯 ID */
	public int SlotID { get; set; }

	public GridPos GridPos { get; set; }

	/** @brief 구매하여 획득한 시간 */
	public System.DateTime CreatedAt { get; set; }

	/** @brief 현재 자신의 상태 */
	public AnimalState State
	{
		// NotYet while the creation time is in the future or the resident's level is below the
		// animal's LevLimit; otherwise Normal.
		get
		{
			var now = ManagerBase<NetworkManager>.Instance.Now;
			if( CreatedAt > now || ManagerBase<DataManager>.Instance.GetResident().Level < AnimalRef.LevLimit )
			{
				return AnimalState.NotYet;
			}
			else
			{
				return AnimalState.Normal;
			}
		}
	}

	#endregion // Properties
}
