// Stand-in for Naver's GLink SDK (Naver Cafe plug-in): there is no community to open off-device, so every call is accepted and does nothing.
public class GLink
{
    static readonly GLink s_instance = new GLink();

    public static GLink sharedInstance() => s_instance;
    public void setChannelCode(string code) { }
    public void setThemeColor(string color) { }
    public void setThemeColor(string color, string backgroundColor) { }
    public void setShowWidgetWhenUnloadSDK(bool show) { }
    public void syncGameUserId(string id) { }
    public void executeHome() { }
    public void executeEvent() { }
    public void executeArticle(int articleId) { }
}
