/// <summary>
/// Holds a latest version string, defaulting to "0.0.0", and an empty version list.
/// </summary>
public class PatchVersionList
{
    public string latestVersion;
    public System.Collections.Generic.List<string> versionList;

    public PatchVersionList()
    {
        latestVersion = "0.0.0";
        versionList = new System.Collections.Generic.List<string>();
    }
}
