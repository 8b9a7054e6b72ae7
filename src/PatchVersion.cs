/// <summary>
/// Parses "Release.Major.Minor" strings into three integers and orders versions numerically,
/// comparing Release first, then Major, then Minor.
/// </summary>
public class PatchVersion
{
    public enum PatchVersionType
    {
        Release
        , Major
        , Minor
    }
    
    public int Release;
    public int Major;
    public int Minor;

    /// <summary>
    /// Any string without exactly three dot-separated parts leaves every field 0, so "1.2" acts as
    /// 0.0.0; int.Parse throws FormatException on a part such as "a".
    /// </summary>
    public PatchVersion(string version)
    {
        string[] versions = version.Split('.');
        if (versions.Length == 3)
        {
            Release = int.Parse(versions[0]);
            Major = int.Parse(versions[1]);
            Minor = int.Parse(versions[2]);
        }
    }

    public override string ToString()
    {
        return string.Format("{0}.{1}.{2}", Release, Major, Minor);
    }

    /// <summary>
    /// Each field is consulted only when the higher ones tie. For example, 1.10.0 &gt;= 1.9.5 is
    /// true because Release ties and 10 &gt;= 9, and Minor is never checked.
    /// </summary>
    public static bool operator >=(PatchVersion pv1, PatchVersion pv2)
    {
        if (pv1.Release == pv2.Release)
        {
            if (pv1.Major == pv2.Major)
            {
                if (pv1.Minor == pv2.Minor)
                {
                    return true;
                }
                else
                {
                    if (pv1.Minor >= pv2.Minor)
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (pv1.Major >= pv2.Major)
                {
                    return true;
                }
            }
        }
        else
        {
            if (pv1.Release >= pv2.Release)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Mirrors &gt;= with &lt;=, so equal versions satisfy both operators.
    /// </summary>
    public static bool operator <=(PatchVersion pv1, PatchVersion pv2)
    {
        if (pv1.Release == pv2.Release)
        {
            if (pv1.Major == pv2.Major)
            {
                if (pv1.Minor == pv2.Minor)
                {
                    return true;
                }
                else
                {
                    if (pv1.Minor <= pv2.Minor)
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (pv1.Major <= pv2.Major)
                {
                    return true;
                }
            }
        }
        else
        {
            if (pv1.Release <= pv2.Release)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The strict forms negate the opposite non-strict one: 1.2.3 &lt; 1.2.3 is false because 1.2.3
    /// &gt;= 1.2.3 is true.
    /// </summary>
    public static bool operator <(PatchVersion pv1, PatchVersion pv2)
    {
        return !(pv1 >= pv2);
    }

    public static bool operator >(PatchVersion pv1, PatchVersion pv2)
    {
        return !(pv1 <= pv2);
    }

    /// <summary>
    /// Two separately parsed "2.0.1" instances compare equal here, because only the three fields
    /// are compared.
    /// </summary>
    public static bool operator ==(PatchVersion pv1, PatchVersion pv2)
    {
        if (pv1.Release == pv2.Release && pv1.Major == pv2.Major && pv1.Minor == pv2.Minor)
        {
            return true;
        }

        return false;
    }

    public static bool operator !=(PatchVersion pv1, PatchVersion pv2)
    {
        return !(pv1 == pv2);
    }
}
