/// <summary>
/// Base type whose TryReconnect override restarts one failed connection step.
/// </summary>
public abstract class TryReconnectHandler
{
    public abstract void TryReconnect();
}
