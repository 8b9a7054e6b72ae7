/// <summary>
/// Base for undoable actions: Do applies, UnDo reverses, Destroy is an optional cleanup hook.
/// </summary>
public abstract class ICommand
{
    public abstract void Do();
    public abstract void UnDo();
    public virtual void Destroy()
    {
    }
}
