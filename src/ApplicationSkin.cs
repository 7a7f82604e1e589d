/// <summary>
/// Three app skin variants numbered 0 to 2. Zero is the default value.
/// </summary>
public enum ApplicationSkin
{
    E0_TapTapTrillionaire = 0,
    E1_TapTapTrillionaireJp = 1,
    E2_TapTapTrillionaireKo = 2,
}
