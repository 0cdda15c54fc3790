// 필요한 아이템(여럿)을 알려주는 항목
public interface INeedCheckItems
{
	/// <summary>
	/// Both out arrays are set on every return, as C# requires of out parameters.
	/// </summary>
	bool OnNeedCheckItems(out int[] idItems, out int[] count);
}
