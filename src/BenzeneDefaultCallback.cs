/// <summary>
/// Base for the callbacks: OnCallback first reports completion to BenzeneManager, adds one to
/// failCount on a failed result, then passes result and data to the subclass's OnBenzeneCallBack.
/// </summary>
public abstract class BenzeneDefaultCallback : Benzene.IBenzeneCallback
{
    public int failCount;

    public abstract void OnBenzeneCallBack(BenzeneResult result, string data);

    public void OnCallback(BenzeneResult result, string data)
    {
        Singleton<BenzeneManager>.Instance.CompleteBenzeneCallback(this);

        if (!result.IsSuccess())
        {
            failCount++;
        }

        OnBenzeneCallBack(result, data);
    }

    public virtual void OnUpdateBenzeneCallback()
    {
    }
}
