/// <summary>
/// Two-value flag; Yes is declared first, so its underlying value is 0.
/// </summary>
public enum AN_Bool {
	Yes,
	No
}
