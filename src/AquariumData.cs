using System;
using QuavaRix;
using QuavaRix.Blueprint;

/// <summary>
/// 수족관 정보
/// </summary>
public class AquariumData : BuildingData
{
	#region Fields

	#endregion // Fields

	#region Properties

	/// <summary>
	/// 수족관 테이블
	/// </summary>
	public QuavaRix.Blueprint.Aquarium AquariumRef
	{
		get;
		private set;
	}

	/// <summary>
	/// 다 지어지는 시간
	/// </summary>
	public DateTime BuildAt
	{
		get;
		private set;
	}

	/// <summary>
	/// 수족관 현재 상태
	/// </summary>
	public AquariumState BuildingState
	{
		get;
		private set;
	}

	/// <summary>
	/// 실내 정보
	/// </summary>
	public AquariumInteriorData InteriorData
	{
		get;
		private set;
	}
	#endregion // Properties

	#region Constructor

	public AquariumData()
	{
	}

	#endregion // Constructor

	#region Public Methods

	/// <summary>
	/// Waiting for build: no state yet and BuildAt still ahead of server time.
	/// </summary>
	public bool IsWaitForBuild()
	{
		return BuildingState == AquariumState.None && BuildAt > ManagerBase<NetworkManager>.Instance.Now;
	}

	/// <summary>
	/// Build time has passed but no state has been set yet.
	/// </summary>
	public bool IsWaitForBuildComplete()
	{
		return BuildingState == AquariumState.None && BuildAt <= ManagerBase<NetworkManager>.Instance.Now;
	}

	/// <summary>
	/// The group ID becomes the aquarium instance ID and the ref ID becomes the interior ID.
	/// Returns this so calls can be chained.
	/// </summary>
	public AquariumData Set( int buildingGroupID, int buildingRefID, GrPos pos, Direction direction )
	{
		// 기본 데이터 설정
		base.Set( new InstanceID( IdentifierType.Aquarium, buildingGroupID ), new InstanceID( IdentifierType.AquariumInterior, buildingRefID ), pos, direction );

		// 등록 수족관 레퍼런스 ID
		SetAquariumRefID( buildingRefID );

		return this;
	}

	public void SetAquariumRefID( int buildingRefID )
	{
		SetInteriorId( buildingRefID );
		this.AquariumRef = BlueprintStorage.Instance.Tables.Aquarium[ buildingRefID ];
		// BGM comes from the table row, so a missing row would throw here.
		this.BGM = this.AquariumRef.BGM;
	}

	/// <summary>
	/// 수족관 상태로 설정
	/// </summary>
	public void SetBuildingState( DateTime buildAt, AquariumState state )
	{
		BuildAt = buildAt;
		BuildingState = state;
	}

	/// <summary>
	/// 실내 정보로 설정
	/// </summary>
	public void SetInteriorData( AquariumInteriorData interiorData )
	{
		this.InteriorData = interiorData;
	}

	#endregion // Public Methods
}
