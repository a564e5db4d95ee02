/// <summary>
/// Three purchase kinds: Consumable is 0, NonConsumable is 1, Subscription is 2.
/// </summary>
public enum AN_InAppType {
	Consumable,
	NonConsumable,
	Subscription
}
