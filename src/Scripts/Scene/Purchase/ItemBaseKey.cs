namespace DatatableKey
{
	// ItemBase 의 고정 ID
	public enum ItemBaseKey
	{
		URGENT_RELIC_BOX = 203,
	}
}
