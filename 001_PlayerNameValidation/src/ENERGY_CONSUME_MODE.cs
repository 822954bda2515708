/// <summary>
/// Two modes: Always is 0 and the default value, Losing is 1.
/// </summary>
public enum ENERGY_CONSUME_MODE {
    Always,
    Losing
}
