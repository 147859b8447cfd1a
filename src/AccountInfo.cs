using System;
using QuavaRix;

/// <summary>
/// Account data. The user ID packs the shard number into its lowest four digits.
/// </summary>
public class AccountInfo
{
	#region Fields

	private long userID;
	private long noShardUserID;
	private int shardID;
	private string deviceCountryCode = string.Empty;
	private string mccCountryCode = string.Empty;
	private string ipCountryCode = string.Empty;

	#endregion // Fields

	#region Properties

	/// <summary>
	/// 유저 ID( 19 자리 숫자 )로 표현, ( 샤드 번호는 프로퍼티 shardID 에서 설정 )
	/// </summary>
	public long UserID
	{
		// Values of 10^18 or more are returned as stored; smaller ones are multiplied by 10000.
		// For example, 100000000000123 is returned as 1000000000001230000.
		get { return userID >= 1000000000000000000 ? userID : userID * 10000; }
		// Negative input is made positive, and values below 10^14 are raised by 10^14. For
		// example, 123 becomes 100000000000123, giving NoShardUserID 10000000000 and ShardID 123.
		set
		{
			if( value < 0 )
			{
				value = -value;
			}

			if( value < 100000000000000 )
			{
				value += 100000000000000;
			}
			userID = value;

			noShardUserID = userID / 10000;
			shardID = (int) ( userID - ( ( userID / 10000 ) * 10000 ) );
		}
	}

	/// <summary>
	/// UserID에서 ShardID를 제외한 ID
	/// </summary>
	public long NoShardUserID
	{
		get { return noShardUserID; }
	}

	/// <summary>
	/// 소속 샤드 번호
	/// </summary>
	public int ShardID
	{
		get { return shardID; }
	}

	public bool NewShardID
	{
		get;
		set;
	}

	public long AvatarID
	{
		get { return UserID; }
	}
	public string Nickname
	{
		get;
		set;
	}

	public int Level
	{
		get;
		set;
	}

	public string ExternalID
	{
		get;
		set;
	}

	public long LastAccessTime
	{
		get;
		set;
	}

	/// <summary>
	/// 로그인 횟수
	/// </summary>
	public int LoginCount
	{
		get;
		set;
	}

	/// <summary>
	/// 디바이스 국가 코드
	/// </summary>
	public string DeviceCountryCode
	{
		// Country codes are always returned in lower case.
		get { return deviceCountryCode.ToLower(); }
		set { deviceCountryCode = value; }
	}

	/// <summary>
	/// SIM MCC 국가 코드
	/// </summary>
	public string MccCountryCode
	{
		get { return mccCountryCode.ToLower(); }
		set { mccCountryCode = value; }
	}

	/// <summary>
	/// IP 국가 코드
	/// </summary>
	public string IpCountryCode
	{
		get { return ipCountryCode.ToLower(); }
		set { ipCountryCode = value; }
	}

	/// <summary>
	/// 단말 언어 설정
	/// </summary>
	public string DeviceLanguage
	{
		// Keeps only the part before the first '-' or '_', in lower case. For example, "ko-KR"
		// becomes "ko".
		get { return CylarixHubPlugin.GetLanguage().Split( '-', '_' )[ 0 ].ToLower(); }
	}

	#endregion // Properties

	#region Methods

	/// <summary>
	/// Copies the backing ID fields directly, so the setter's adjustment is not applied twice.
	/// </summary>
	public void Set( AccountInfo info )
	{
		userID = info.userID;
		noShardUserID = info.noShardUserID;
		shardID = info.shardID;
		Nickname = info.Nickname;
		Level = info.Level;
		ExternalID = info.ExternalID;
		LastAccessTime = info.LastAccessTime;
	}

	public void Reset()
	{
		userID = 0;
		noShardUserID = 0;
		shardID = 0;
		ExternalID = string.Empty;
		Nickname = string.Empty;
		Level = 0;
	}
	#endregion // Methods
}
