/// <summary>
/// Numeric format specifiers for ToString: the N forms group thousands, "0.#" and "0.###" drop
/// trailing zeros, X2 gives two hex digits and "0000" pads to four digits.
/// </summary>
public class ValueFormat {
    public const string COMMON_N0 = "N0";
    public const string COMMON_N1 = "N1";
    public const string COMMON_N2 = "N2";
    public const string COMMON_F1 = "0.#";
    public const string COMMON_F3 = "0.###";
    public const string COMMON_X2 = "X2";

    public const string SCENE_NUMBER = "0000";
}
