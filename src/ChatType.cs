/// <summary>
/// Chat channel; the value 0 for GLOBAL is explicit, the rest follow in order.
/// </summary>
public enum ChatType
{
    GLOBAL = 0, // 전체 (개인 월드 방 지역)
    GROUP, // 파티그룹
    MEGAPHONE, // 옆 방 마을까지
    SPECIALMEGAPHONE, // 전체(??)
    GUILD, // 클랜
    TOWN_SYSTEM, // 마을 시스템 메시지
    GLOBAL_SYSTEM, // 글로벌 시스템 메시지
}
