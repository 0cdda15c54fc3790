using System;
using System.Collections;
using System.Collections.Generic;

// 서버 응답의 [값, ...] 을 받는 목록
public class GiantList<T> : List<T>, IGiantCollection
{
	public void UpdateValues(IList value, bool isClear)
	{
		if (value == null)
		{
			return;
		}

		Clear();
		for (int i = 0; i < value.Count; i++)
		{
			Add((T)AL.Util.CastValue(typeof(T), value[i]));
		}
	}

	void IGiantCollection.UpdateValues(object value, bool isClear)
	{
		UpdateValues(value as IList, isClear);
	}
}
