/// <summary>
/// Identity providers passed to Benzene.ValrarixLogin as the auth type. Procon is the platform's own
/// account (auth type 3; Benzene.IsValrarixLogin treats 3, 4 and 5 as IDP logins).
/// </summary>
public enum BenzeneSnsType
{
	Procon = 3,
}
