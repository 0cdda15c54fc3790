public static class SearchBuffTypeExtensions
{
	// The items that fill a search buff slot: elixirs and scrolls.
	public static ITEM_TYPE GetItemType(this SEARCH_BUFF_TYPE type)
	{
		switch (type)
		{
			case SEARCH_BUFF_TYPE.SB_ELIXIR_TYPE:
				return ITEM_TYPE.ELIXIR;
			case SEARCH_BUFF_TYPE.SB_SCROLL_TYPE:
				return ITEM_TYPE.SCROLL;
		}
		return ITEM_TYPE.ENDINDEX;
	}
}
