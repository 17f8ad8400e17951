/// <summary>
/// Analytics event categories; the member name is sent as the category.
/// </summary>
public enum EventCategory
{
	GameBehaviour,
	Monetisation
}
