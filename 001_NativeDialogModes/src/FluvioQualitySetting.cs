/// <summary>
/// Four quality levels from Low to Ultra, with underlying values 0 to 3.
/// </summary>
public enum FluvioQualitySetting {
    Low,
    Medium,
    High,
    Ultra
}
