using System.Collections;
using System.Reflection;

// 서버 데이터 요소의 기반: 응답의 값을 같은 이름의 public 필드로 옮긴다
public class GiantNetElement
{
	// GiantDictionary 에 새로 들어올 때 키를 알려준다
	public bool OnSetKey(object key)
	{
		return SetKey(key);
	}

	protected virtual bool SetKey(object key)
	{
		return true;
	}

	public virtual void OnUpdate()
	{
	}

	public virtual bool UpdateValues(IDictionary value, bool isClear = false)
	{
		if (value == null)
		{
			return false;
		}

		bool isUpdated = false;
		FieldInfo[] fields = GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);
		for (int i = 0; i < fields.Length; i++)
		{
			FieldInfo field = fields[i];
			if (!value.Contains(field.Name))
			{
				continue;
			}

			field.SetValue(this, AL.Util.UpdateValue(field.FieldType, field.GetValue(this), value[field.Name], isClear));
			isUpdated = true;
		}

		OnUpdate();

		return isUpdated;
	}
}
