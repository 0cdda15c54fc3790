// 필요한 아이템(하나)을 알려주는 항목
public interface INeedCheckItem
{
	bool OnNeedCheckItem(out int idItem, out int count);
}
