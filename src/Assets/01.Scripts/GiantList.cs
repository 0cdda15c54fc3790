using System.Collections;
using System.Collections.Generic;

// 서버 응답의 [값, ...] 을 받는 목록
public class GiantList<T> : List<T>, IGiantCollection
{
	// 받은 목록으로 늘 통째로 바꾼다
	public void UpdateValues(object value, bool isClear)
	{
		IList list = value as IList;
		if (list == null)
		{
			return;
		}

		Clear();
		for (int i = 0; i < list.Count; i++)
		{
			Add((T)AL.Util.CastValue(typeof(T), list[i]));
		}
	}
}
