/// <summary>
/// Game-flow actions reported to deltaDNA (DDNAManager.SendGameFlow).
/// </summary>
public enum GameFlowAction
{
    GAMEFLOW_PURCHASE
}
