namespace com.lanbenex.fps.AI.GamePlay
{
/// <summary>
/// Side an agent fights on: agents of one type, and any two that are not Enemy, are friends.
/// </summary>
public enum E_AgentType
{
    Player,
    Enemy
}
}
